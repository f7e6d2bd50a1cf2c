/*
 * Runs game actions from three queues so that only one action runs at a time. AddUserAction puts
 * user actions into mainActionList in batches, each starting with a UserActionTick marker.
 * MoveFromMainToCurrent moves one batch into currentActionList. GetNextAction then takes the front
 * action, passes it to the skill controller and raises OnActionStart. Listeners report back
 * through ActionDone or DestroyActionDone, and those calls start the next action, so the queue
 * only advances when each started action is reported. DestroyCard actions at the front are moved
 * to deathList and all started at once, unless a shatter action is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorriFen;
using UnityEngine;

[Serializable]
public class ActionController
{
	/// <summary>
	/// Set true only when GetNextAction starts an action and a listener is subscribed. ActionDone,
	/// DestroyActionDone, SwapWithLatest and CancelUserActions set it false.
	/// </summary>
	bool _isActionRunning;
	UserAction _currentAction;
	/// <summary>
	/// Holds the last action started by ExecuteDeathList. While it is non-null, GetNextAction
	/// starts nothing new, and only DestroyActionDone clears it.
	/// </summary>
	UserAction _currentDeathAction;

	/// <summary>
	/// DestroyCard actions that DoDestroyCards took off the front of currentActionList, waiting for
	/// ExecuteDeathList.
	/// </summary>
	public List<UserAction> deathList = new List<UserAction>();
    /// <summary>
    /// User actions, each preceded by a UserActionTick marker that MoveFromMainToCurrent uses as
    /// the batch boundary.
    /// </summary>
    public List<UserAction> mainActionList = new List<UserAction>();
	/// <summary>
	/// Actions ready to run; the front item is the next one GetNextAction starts. Generated actions
	/// are added here directly.
	/// </summary>
	public List<UserAction> currentActionList = new List<UserAction>();
	int _actionID;
	/// <summary>
	/// While true, GetNextAction skips DoDestroyCards, and DoDestroyCards does not run the death
	/// list itself.
	/// </summary>
	public bool shatterStart;
	private bool shatterRunning;
	/// <summary>
	/// Never changed in this class. When it is above zero, GetNextAction starts a queued action
	/// only if a DestroyCard is among two or more queued items or a shatter is pending; otherwise
	/// it calls DoDestroyCards.
	/// </summary>
	public int deathCount;

	public ActionController()
	{
		// The most recently constructed instance becomes the static controller. UserAction
		// constructors take their ids from it, so one must exist before any UserAction is created.
		controller = this;
	}

	public delegate void onActionDone (UserAction userActionDone);
	public delegate void onActionStart (UserAction userActionStarted);

	/// <summary>
	/// Static, so subscribers are shared by all instances. ActionDone raises it with the finished
	/// action; DestroyActionDone raises it with a fresh DestroyCard action.
	/// </summary>
	public static event onActionDone OnActionDone;
	/// <summary>
	/// Raised for each action GetNextAction starts and for each death action. Nothing else starts
	/// until the listener reports back through ActionDone or DestroyActionDone.
	/// </summary>
	public static event onActionStart OnActionStart;


	public static ActionController controller {
		get;
		private set;
	}
	/// <summary>
	/// Reports false whenever no current action is set, even if the raw flag is still true, so
	/// death actions alone never make this true.
	/// </summary>
	public bool isActionRunning
	{
		get
		{
			if (this._currentAction == null)
			{
				return false;
			}
            return this._isActionRunning;
		}
	}

	public UserAction currentAction
	{
		get
		{
			return _currentAction;
		}
	}

	public UserAction currentDeathAction
	{
		get
		{
			return _currentDeathAction;
		}
	}

	/// <summary>
	/// Post-increment: the first call returns 0, the next 1, and so on. Every UserAction
	/// constructor consumes one id.
	/// </summary>
	public int GetFreeActionID
	{
		get{
			int toReturn = _actionID;
			_actionID++;
			return toReturn;
		}
	}

	void CheckQueueForDefeat()
	{
		foreach( UserAction ua in currentActionList  )
		{
			if( ua.shatter  ) {
				
			}
		}
	}

	/// <summary>
	/// Walks the front of currentActionList. Shatter actions are appended again at the end and set
	/// shatterStart, DestroyCard actions move to deathList, and any other action stops the walk.
	/// Example: for [S shatter, D destroy, A], S is appended and D goes to deathList; the walk
	/// stops at A with i = 2 and countShatters = 1. Removing two items leaves [A, S], and the
	/// reorder is inserted at index 1, giving [A, reorder, S].
	/// </summary>
	public void DoDestroyCards()
	{
		int i = 0;
		int countShatters = 0;
		// Fixed before the loop, so the shatter copies appended during the walk are not visited
		// again.
		int destructCount = currentActionList.Count;

		while( i  < destructCount  ) {
			
			// Checked before the type, so a shatter-flagged DestroyCard is queued again rather
			// than sent to deathList.
			if( currentActionList[i].shatter ) {
				shatterStart=true;
				currentActionList.Add(currentActionList[i]);
				countShatters++;
				i++;
			} else 	if( currentActionList[i].actionType == ActionTypes.DestroyCard ) {
				deathList.Add(currentActionList[i]);
				i++;
			} else { 
				break;
			}
		}


		// Removes the walked originals; the shatter entries appended again stay at the end.
		currentActionList.RemoveRange(0,i);

		if( i > 0 ) {
			// The reorder has a null cardList, which is what DeleteNextReorderIfNeeded looks for
			// when dropping back-to-back duplicates.
			currentActionList.Insert( 0+countShatters , new UserAction(ActionTypes.ReorderBfCards, Vector3.zero,null,null,(all_PlayerController.localPlayer).GetUserID()));
		}
		// With a shatter pending, the collected DestroyCard actions wait in deathList.
		if( !shatterStart  ) {
			ExecuteDeathList();
		}
	
	}

	/// <summary>
	/// Starts every queued death action in one synchronous pass, oldest first, without waiting for
	/// any to finish. Each one goes to the skill controller and then to OnActionStart listeners,
	/// and only the last stays in _currentDeathAction. An empty deathList does nothing.
	/// </summary>
	public void ExecuteDeathList()
	{
		
		while( deathList.Count > 0 ) {
	
			Debug.Log("<b><color=#0000ff>tempDeathList debug START:</color></b>");

			foreach( var ua in deathList) {
				Debug.Log("Action: " + ua.actionType);
			}
			Debug.Log("tempDeathList.Count is "+deathList.Count);

			_currentDeathAction = deathList[0];

			Debug.Log("REMoving Action from deathList");
	
			deathList.RemoveAt(0);

			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log("Invoke skillcontroller listener now:");
			}
			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log("DestroyCard current actionType: " + _currentDeathAction.actionType);
			}

			// The result is ignored; listeners are told about the action either way.
			if (all_SkillController.Skillcontroller.InvokeOnEvent(_currentDeathAction))
			{

			}

			if (OnActionStart != null)
			{
				if (all_GameSettings.GameSettings.debugActionController)
				{
					Debug.Log("action controller invoke destroy");
				}
				OnActionStart(_currentDeathAction);
			}
		}
	}
	/// <summary>
	/// The from argument is not used.
	/// </summary>
	public void AddUserAction(UserAction action , string from )
	{
        UnityEngine.Debug.Log("User action added, type: " + action.actionType);


		// The tick goes in before the action so each user action opens its own batch. Two calls
		// give [tick, A, tick, B], and MoveFromMainToCurrent takes [tick, A] first.
		mainActionList.Add(new UserAction(ActionTypes.UserActionTick, "userTick"));
		mainActionList.Add(action);

        // Starts the queue only when no action is current; otherwise the batch waits until
        // ActionDone calls GetNextAction.
        if (_currentAction == null)
        {
            UnityEngine.Debug.Log("_currentAction null, call MoveFromMainToCurrent");
            GetNextAction("just after addUserAction and currentAction=null");
        }
    }

	public void AddGeneratedActionFirst(UserAction action , string from )
	{
        UnityEngine.Debug.Log( "added to currentActionList actionID: " + action.actionID + " of type: " + action.actionType );
		
		// Goes ahead of everything already queued, so it runs next. No tick marker is added.
		currentActionList.Insert(0,action);

		DebugQueues();

		if (_currentAction == null)
		{
			UnityEngine.Debug.Log("_currentAction null, call MoveFromMainToCurrent");
			GetNextAction("just after addUserAction and currentAction=null");
		}
    }

	public void AddGeneratedActionLast(UserAction action , string from )
	{
		// Runs after the current list but still before any batch in mainActionList.
		currentActionList.Add(action);

		if (_currentAction == null)
		{
			UnityEngine.Debug.Log("_currentAction null, call MoveFromMainToCurrent");
			GetNextAction("just after addUserAction and currentAction=null");
		}
	}

	public void AddDestroyAtCurrent(List<UserAction> destroyActions)
	{
		// Keeps the given order at the front. This method does not call GetNextAction, so nothing
		// starts until the queue next advances.
		currentActionList.InsertRange(0,destroyActions);
	}

	/// <summary>
	/// Needs a non-empty mainActionList; GetNextAction checks this. Example: main [tick, A, tick,
	/// B] moves tick and A, ends with i = 2, and leaves [tick, B]. The tick itself is then started
	/// like any action.
	/// </summary>
	void MoveFromMainToCurrent()
	{

        //Grab all items until the end of the user's tick into current

        int i = 1; //start after tick
        currentActionList.Add(mainActionList[0]);

        for (; i < mainActionList.Count; ++i)
        {
            if (mainActionList[i].actionType != ActionTypes.UserActionTick)
            {
                currentActionList.Add(mainActionList[i]);

            } else
            {
                break;
            }

        }

        mainActionList.RemoveRange(0, i);

        UnityEngine.Debug.Log("moved " + i + " items to currentList, now mainActionList count " + mainActionList.Count);

        // GetNextAction now finds a non-empty current list, so this call back into it does not
        // loop.
        GetNextAction("from MoveFromMainToCurrent");
	}

	/// <summary>
	/// Logs the skill queue size, deathCount, shatterStart and all three queues, only when the
	/// debug setting is on; it changes no state.
	/// </summary>
	public void DebugQueues()
	{
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("<b><color=#0000ff>SkillsQueue count: "+all_SkillController.Skillcontroller.skillQueue.Count+"</color></b>");
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("<b><color=#0000ff>Queue debug START:</color></b>");
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("going to check deathCOunt: "+deathCount);
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("going to check shatterStart: "+shatterStart);
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("---In death action list---");
		}

		foreach (UserAction action in deathList)
		{
			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log(action.actionType+ "and shatter: "+ action.shatter );
			}
		}
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("---In death action list END---");
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("---In current action list---");
		}
		foreach (UserAction action in currentActionList)
		{
			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log(action.actionType+ " action with id: "+ action.actionID + "and shatter: "+ action.shatter );
			}
		}
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("---In current action list END---");
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("---In main action list---");
		}
		foreach (UserAction action in mainActionList)
		{
			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log(action.actionType+ "and shatter: "+ action.shatter );
			}
		}
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("---In main action list END---");
		}

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("<b><color=#0000ff>Queue debug END:</color></b>");
		}
	}
	/// <summary>
	/// Refreshes shatterStart and moves leading DestroyCard actions out unless a shatter is
	/// pending. Then, only when nothing is running, it starts the front of currentActionList or
	/// refills that list from mainActionList. calledFrom only feeds the debug log.
	/// </summary>
	public void GetNextAction (string calledFrom )
	{
		DebugQueues();

		// Runs first because the next line depends on shatterStart.
		CheckForShatters();

		if( !shatterStart ) DoDestroyCards();

		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("_isActionRunning"+_isActionRunning);
		}
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("_currentAction: "+_currentAction);
		}
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("_currentDeathAction: "+_currentDeathAction);
		}
		// Nothing starts while an action is current or a death action is waiting for
		// DestroyActionDone.
		if( !_isActionRunning && _currentAction == null && _currentDeathAction==null ) {

			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log("pre if (deathCount == 0 || shatterStart)");
			}
			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log("deathCount: "+deathCount);
			}
			if (all_GameSettings.GameSettings.debugActionController)
			{
				Debug.Log("shatterStart: "+shatterStart);
			}
			// Example: with deathCount = 2, no shatter and a current list [A, B], this test fails
			// and DoDestroyCards runs; with [A, DestroyCard] it passes.
			if ( deathCount==0 || (deathCount > 0 && CheckForExistsDeadAfterFirstInCurrent()) || shatterStart ) {



				if (all_GameSettings.GameSettings.debugActionController)
				{
					Debug.Log("On GetNextAction called from: " + calledFrom);
				}

				if (all_GameSettings.GameSettings.debugActionController)
				{
					Debug.Log("before starting action, currentActionList.Count " + currentActionList.Count);
				}

				if (currentActionList.Count > 0)
	            {
					// Taken off the list before the skill call, so DeleteNextReorderIfNeeded
					// compares it with the new front.
					_currentAction = currentActionList[0];

					if (all_GameSettings.GameSettings.debugActionController)
					{
						Debug.Log("<b><color=#0000ff>REMOVING from current actionType: "+_currentAction.actionType+"</color></b>");
					}
					currentActionList.RemoveAt(0);

					if (all_SkillController.Skillcontroller.InvokeOnEvent(_currentAction))
					{

					}

					DeleteNextReorderIfNeeded();

					if (all_GameSettings.GameSettings.debugActionController)
					{
						Debug.Log ("Going to execute action: "+ _currentAction.actionType);
					}


					// Checked again after the external call above, since ActionDone,
					// SwapWithLatest and CancelUserActions each set it to null.
					if( _currentAction!=null ) {
						if (all_GameSettings.GameSettings.debugActionController)
						{
							Debug.Log("OnActionStart is: "+OnActionStart);
						}
						// With no listener, the action stays current without being marked running,
						// and no later call here starts another one.
						if (OnActionStart != null)
						{
							if (all_GameSettings.GameSettings.debugActionController)
							{
								Debug.Log("action invoked");
							}
							if( _currentAction.shatter ) shatterStart = false;
							
							this._isActionRunning = true;
							OnActionStart (this._currentAction);
						}
					} else {
						this._isActionRunning=false;
					}
	            }
				else
				{
					if (all_GameSettings.GameSettings.debugActionController)
					{
						Debug.Log(1);
					}
					// Only reached with an empty current list.
					if (mainActionList.Count > 0)
					{
						if (all_GameSettings.GameSettings.debugActionController)
						{
							Debug.Log(2);
						}
						MoveFromMainToCurrent();
					}
				}
			} else if( deathCount > 0  ) {
				// deathCount is above zero with no qualifying DestroyCard and no shatter, so the
				// front of the queue is handled for destruction instead of started.
				DoDestroyCards();
			}
		}
	}

	/// <summary>
	/// True only when the list holds at least two items and any of them, index 0 included, is a
	/// DestroyCard. [D] gives false; [A, D] gives true.
	/// </summary>
	bool CheckForExistsDeadAfterFirstInCurrent() {

		bool toReturn = false;
		if( currentActionList.Count>1 ) {
			for( int i=0; i<currentActionList.Count;++i  ) {
				if( currentActionList[i].actionType==ActionTypes.DestroyCard ) {
					toReturn = true;
					break;
				}
			}
		}

		return toReturn;
	} 

	/// <summary>
	/// Only the first queued action is inspected, because the break runs after the first pass
	/// whatever its shatter flag. An empty list leaves shatterStart false.
	/// </summary>
	void CheckForShatters()
	{
		shatterStart = false;
		foreach( UserAction ar in currentActionList ) {
			if( ar.shatter ) shatterStart=true;
			break;
		}
	}

	/// <summary>
	/// Drops the new front when it and the action just started are both card-less ReorderBfCards,
	/// so two such reorders never run back to back. Expects a current action to be set.
	/// </summary>
	void DeleteNextReorderIfNeeded()
	{
		if (currentActionList.Count > 0)
		{
			if (currentAction.actionType == ActionTypes.ReorderBfCards && currentAction.cardList == null) {
				if (currentActionList [0].actionType == ActionTypes.ReorderBfCards && currentActionList [0].cardList == null) {
					Debug.Log ("Removing REORDERBFCARDS as Repeated");
					currentActionList.RemoveAt (0);
				}
			}
		}
	}

    /// <summary>
    /// Does nothing once the session is done. The finished action is not matched against
    /// _currentAction; whatever is current is cleared. It then moves on to queued work, else to
    /// pending death actions, else to DoDestroyCards. userActionDone must be non-null, because the
    /// shatter check below reads it directly.
    /// </summary>
    public void ActionDone( UserAction userActionDone, string calledFrom)
    {
		if (!match_GameLogic.GameLogic.sessionDone)
		{
			if( userActionDone!=null) Debug.Log ("on ActionDone with shatter: "+   userActionDone.shatter);
            DebugQueues();


            if ( all_GameSettings.GameSettings.debugActionController )
            {
                UnityEngine.Debug.Log("<b>ActionDone id" + userActionDone.actionID + " type " + userActionDone.actionType + " called from: + " + calledFrom +"</b> " );
                if ( currentAction!=null )
                {
                    UnityEngine.Debug.Log("<b>currentAction.actionID:</b> " + currentAction.actionID + " <b>userActionDone.type:</b> " + userActionDone.actionType );
                }
            }

            if ( all_GameSettings.GameSettings.debugActionController )
            {
                Debug.Log("<b><color=#00ff00>Action done!</color></b> "+ DebugAction(this._currentAction) + " called from: "+calledFrom);
            }

            this._isActionRunning = false;
            this._currentAction = null;

            if( all_GameSettings.GameSettings.debugActionController ){
                Debug.Log( "Actions left:");
                Debug.Log( "dyintList: " + deathList.Count);
                Debug.Log( "currentList: " + currentActionList.Count);
                Debug.Log( "main: " + mainActionList.Count);
            }
            // Raised only when a listener is subscribed.
            if (ActionController.OnActionDone != null)
            {
                ActionController.OnActionDone(userActionDone);
            }


            // Uses the static controller rather than this instance.
            if (userActionDone.shatter) controller.shatterStart = false;

         
			
            UnityEngine.Debug.Log("Destroy stuff?>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> ");
			if (currentActionList.Count > 0 || mainActionList.Count > 0  )
			{
				GetNextAction("ActionController:538 + " + calledFrom);
			}
			else if (deathList.Count > 0  )
			{	
				ExecuteDeathList();
			}
			else
			{
				DoDestroyCards();
			}
        }
    }

	/// <summary>
	/// Clears the blocking death action and starts the next action before raising OnActionDone.
	/// Listeners therefore hear of the finished destruction after the next action may already have
	/// started. The event carries a new DestroyCard action with a fresh id, not the finished death
	/// action.
	/// </summary>
	public void DestroyActionDone()
	{
		if (all_GameSettings.GameSettings.debugActionController)
		{
			Debug.Log("<b><color=#00ff00>DestroyAction done!</color></b> ");
		}

		if( _currentDeathAction != null )
		{
			this._currentDeathAction = null;
			this._isActionRunning = false;
		}

		GetNextAction("from DestroyActionDone");
		UserAction destroyDoneAction = new UserAction (ActionTypes.DestroyCard,"asdasd");
		if (ActionController.OnActionDone != null)
		{
			ActionController.OnActionDone(destroyDoneAction);
		}
	}


    /// <summary>
    /// Puts the current action back at index 1 so the next queued action runs first: current X with
    /// [Y, Z] becomes [Y, X, Z], and Y starts. Needs a current action and a non-empty list, since
    /// Insert at index 1 on an empty list throws.
    /// </summary>
    public void SwapWithLatest( bool setChecked = true)
    {

        if (setChecked)
        {
            // Sets checkedAction on the action before it goes back into the queue.
            this._currentAction.Checked();
        }
        this.currentActionList.Insert(1, this._currentAction);
		this._currentAction = null;
		this._isActionRunning = false;

		GetNextAction("Swapped");

    }

    /// <summary>
    /// Undoes the side effects of the current action and of every queued action, by type. Placed
    /// cards go back to the owner's hand and attacking cards are set ready again; other types need
    /// nothing. deathList and the current death action are left alone, and OnActionDone is not
    /// raised.
    /// </summary>
    public void CancelUserActions()
    {
        if (all_GameSettings.GameSettings.debugActionController)
        {
            UnityEngine.Debug.Log("<b>Cancel all user actions!! Called from:</b> ");
        }

        if (_currentAction != null) {

			

			UnityEngine.Debug.Log ("Canceling _currentAction of type: " + _currentAction.actionType);

			switch (_currentAction.actionType) {
			case ActionTypes.PlaceCard:
				// Assumes PlaceCard actions carry a non-null cardList.
				if( _currentAction.cardList.Count > 0 ) {
				_currentAction.cardList[0].GetComponent<match_CardBattlefield>().ReturnToOwnersHand();
				}
				break;

		
			case ActionTypes.AttackCardAttacker:

				if (_currentAction.origin.cardObj != null)
				{
					_currentAction.origin.cardObj.SetAsReady(true);
				}
				break;
			case ActionTypes.AttackCardSupporter:
				if (_currentAction.origin.cardObj != null)
				{
					_currentAction.origin.cardObj.SetAsReady(true);
				}
				break;
			case ActionTypes.TryAttackPlayer:
				UnityEngine.Debug.Log ("cancel attack Player");
				if (_currentAction.origin.cardObj != null)
				{
					_currentAction.origin.cardObj.SetAsReady(true);
				}
				break;
			case ActionTypes.EndTurn:
				break;
			case ActionTypes.Skill:
				break;
			}
        }

        _currentAction = null;
        _isActionRunning = false;

        ClearCurrentActionList();
        ClearMainActionList();
        all_SkillController.Skillcontroller.ResetSkillInfo();
    }

    /// <summary>
    /// Rolls back each queued action the same way as the current one before emptying the list.
    /// </summary>
    void ClearCurrentActionList()
    {
        for (int i = 0; i < currentActionList.Count; ++i)
        {
            UserAction action = currentActionList[i];

            UnityEngine.Debug.Log("Canceling action of type: " + action.actionType);

            switch (action.actionType)
            {
                case ActionTypes.PlaceCard:
                    if (action.cardList.Count > 0)
                    {
                        action.cardList[0].GetComponent<match_CardBattlefield>().ReturnToOwnersHand();
                    }
                    break;

                case ActionTypes.AttackCardAttacker:

                    if (action.origin.cardObj != null)
                    {
                        action.origin.cardObj.SetAsReady(true);
                    }
                    break;
                case ActionTypes.AttackCardSupporter:
                    if (action.origin.cardObj != null)
                    {
                        action.origin.cardObj.SetAsReady(true);
                    }
                    break;
                case ActionTypes.TryAttackPlayer:
                    UnityEngine.Debug.Log("cancel attack Player");
                    if (action.origin.cardObj != null)
                    {
                        action.origin.cardObj.SetAsReady(true);
                    }
                    break;
                case ActionTypes.EndTurn:
                    break;
                case ActionTypes.Skill:
                    break;
            }
        }
        currentActionList.Clear();
    }

    /// <summary>
    /// Also visits the UserActionTick markers, which match no case and are simply dropped.
    /// </summary>
    void ClearMainActionList()
    {
        for (int i = 0; i < mainActionList.Count; ++i)
        {
            UserAction action = mainActionList[i];

            UnityEngine.Debug.Log("Canceling action of type: " + action.actionType);

            switch (action.actionType)
            {
                case ActionTypes.PlaceCard:
                    if (action.cardList.Count > 0)
                    {
                        action.cardList[0].GetComponent<match_CardBattlefield>().ReturnToOwnersHand();
                    }
                    break;

                case ActionTypes.AttackCardAttacker:

                    if (action.origin.cardObj != null)
                    {
                        action.origin.cardObj.SetAsReady(true);
                    }
                    break;
                case ActionTypes.AttackCardSupporter:
                    if (action.origin.cardObj != null)
                    {
                        action.origin.cardObj.SetAsReady(true);
                    }
                    break;
                case ActionTypes.TryAttackPlayer:
                    UnityEngine.Debug.Log("cancel attack Player");
                    if (action.origin.cardObj != null)
                    {
                        action.origin.cardObj.SetAsReady(true);
                    }
                    break;
                case ActionTypes.EndTurn:
                    break;
                case ActionTypes.Skill:
                    break;
            }
        }

        mainActionList.Clear();
    }

    /// <summary>
    /// The events are static, so this detaches listeners for every instance.
    /// </summary>
    public void ClearListener()
    {
        ActionController.OnActionDone = null;
        ActionController.OnActionStart = null;
    }

	/// <summary>
	/// A null action yields an empty string. For the target, the card is shown first, then the int
	/// callback, then the direct player.
	/// </summary>
	string DebugAction( UserAction action )
	{
		string toReturn = string.Empty;

		if( action != null ) {
            toReturn = "\n<b>Time:</b> " + Time.time + " <b>Action ID:</b> " + action.actionID + "\n<b>Action Name:</b> " + action.actionName + "\n<b>Action type:</b> " + action.actionType;
        }
		else
		{
			return toReturn;
		}

		if (action.origin != null && action.origin.cardObj != null)
		{
			toReturn += "\n<b>Action origin cardobj:</b> "  +	action.origin.cardObj +
				" \n<b>Action origin card type:</b> "  +	action.origin.cardType + 
				" \n<b>Action origin card name:</b> "  +	action.origin.cardObj.card.GetCardname();
		}
		else
		{
			toReturn += "\n<b>Action origin:</b> n.A.";
		}

		if (action.target != null && action.target.cardObj != null)
		{
			toReturn += "\n<b>Action target cardobj:</b> "  +	action.target.cardObj +
				" \n<b>Action target card type:</b> "  +	action.target.cardType + 
				" \n<b>Action target card name:</b> "  +	action.target.cardObj.card.GetCardname();
			if (action.target.callback != null)
			{
				toReturn += "\n<b>Action target callback:</b> " + action.target.callback; 
			}

		}
		else if (action.target != null && action.target.callback != null)
		{
			toReturn += "\n<b>Action target callback:</b> " + action.target.callback; 
		}
		else if (action.target != null && action.target.directTarget != null)
		{
			toReturn += "\n<b>Action target direct:</b> " + action.target.directTarget; 
		}
		else
		{

			toReturn += "\n<b>Action target:</b> n.A.";
		}


		toReturn += "\n\n<b>-------------------------------</b>";

		return toReturn;
	}
}
