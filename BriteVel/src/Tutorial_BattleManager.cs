/*
 * Drives a scripted battle tutorial across two scenes as a queue of tasks, where each task is a
 * sequence of message steps with per-step allowed actions, target IDs, highlight IDs and highlight
 * flags. Start builds the queue for the active scene and pulls the first task. Screen taps
 * (NextMessage), matching actions reported through CheckAction, and EndTurn advance
 * currentTaskProgress, and every advance goes through ShowMessage. ShowMessage types the step's
 * text, raises or clears highlights, and calls CheckSpecialStuff, which keys on scene name, task
 * ID and step to place enemy cards, run AI attacks and fade the message box through coroutines.
 * Because the fade-in helper stops every coroutine on this component, the order of fades and
 * coroutine starts decides which scripted sequences keep running. When the queue runs empty, the
 * first scene loads the second, and the second records the tutorial flag and loads the map.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Tutorial_BattleManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the last instance to wake; the task ID 6 branch of
	/// CheckSpecialStuff goes through it.
	/// </summary>
	public static Tutorial_BattleManager tutorialBattleManager { get; private set; }

	public Tutorial_TurnController turnController;

	public Image enemyHP;
	public Text messageText;
	public GameObject messageBox;
	public Image messageBoxBg;

	public GameObject tutorialMask;
	public Image mask;

	public Animator animationController;

	bool rightReaction;

	/// <summary>
	/// Queue of tasks still to run; GetNextTask reads index 0 and removes it, so the list shrinks
	/// by one task each time.
	/// </summary>
	List<TutorialTask> tutorialTasks = new List<TutorialTask>();
	/// <summary>
	/// The task on screen; all of its per-step arrays are read at currentTaskProgress, so the step
	/// must stay below messages.Length.
	/// </summary>
	public TutorialTask currentTask;
	public int currentTaskProgress;

	public Image snipserSkillImage;

	/// <summary>
	/// Hidden from the Inspector, so its value is not set there; the steps that ready it need it
	/// assigned from code before they run.
	/// </summary>
	[HideInInspector]
	public Tutorial_CardBattle astroCard;
	public Tutorial_CardBattle nora1;
	public Tutorial_CardBattle nora2;
	public Tutorial_CardBattle longRangeCard;

	public Tutorial_CardSkill mortarSkill;
	public Tutorial_CardSkill freezeSkill;

	/// <summary>
	/// Latches on the first call to FinishedBattleTutorial, so a second empty-queue call can't
	/// start another scene load.
	/// </summary>
	private bool startedSceneChange = false;

	/// <summary>
	/// Seconds FadeOutMessageBox waits before its 1-second fade begins.
	/// </summary>
	public float timeTillFadeOutMessage = 2;

	/// <summary>
	/// False while the typewriter tween from ShowMessage runs; NextMessage uses it to choose
	/// between finishing the text and advancing.
	/// </summary>
	public bool textDone = true;

	/// <summary>
	/// Raised with the current step's highlight IDs; it is static, so listeners subscribe without a
	/// reference to this object.
	/// </summary>
	public delegate void onHighlight(int[] ID);
	public static event onHighlight OnHighlight;

	/// <summary>
	/// Raised when a task starts, or when a step has its highlight flag off, to clear any
	/// highlight.
	/// </summary>
	public delegate void onStopHighlight();
	public static event onStopHighlight OnStopHighlight;

	/// <summary>
	/// Unity runs every Awake before any Start, so the static instance is ready when other objects
	/// look it up in their Start.
	/// </summary>
	private void Awake()
	{
		tutorialBattleManager = this;
	}

	/// <summary>
	/// CreateTasks returns true on every path, so the first task is always fetched; in a scene with
	/// neither tutorial name the queue is empty and GetNextTask goes straight to
	/// FinishedBattleTutorial. Every click from the touch controller is routed to NextMessage.
	/// </summary>
	void Start()
	{
		if(CreateTasks(ref tutorialTasks))
		{
			GetNextTask();
		}
		all_TouchController.TouchController.dragAllowed = true;
		all_TouchController.OnMouseClick += NextMessage;
	}

	void Update()
	{
		// Pressing F8 shows the "Your turn!" panel without touching task state.
		if (Input.GetKeyDown(KeyCode.F8))
		{
			turnController.ShowPanel("Your turn!");
		}
	}


	/// <summary>
	/// Allowed actions for the current step; EndTurn checks them, and NextMessage reads the same
	/// array directly to test for Tap.
	/// </summary>
	public AllowedAction[] GetAllowedAction()
	{
		return currentTask.allowedActions[currentTaskProgress];
	}

	/// <summary>
	/// Target ID the current step expects, the same value CheckAction compares against.
	/// </summary>
	public int GetCurrentTargetID()
	{
		return currentTask.targetIDs[currentTaskProgress];
	}

	/// <summary>
	/// Cleared by the scripted coroutines while cards are placed or attacks play, so taps can't
	/// skip steps mid-sequence. PlaceLongRange leaves it cleared, and PlaceSniper, started
	/// alongside it, sets it again.
	/// </summary>
	private bool tapAllowed = true;

	/// <summary>
	/// Each tap has three outcomes. While text is still typing, the tap only completes the tween.
	/// On a step that is not the last, the tap advances if the step allows Tap. On the last step,
	/// it moves to the next task if Tap is allowed. Steps whose action is not Tap ignore taps and
	/// wait for CheckAction or EndTurn. Example: task ID 0 has two messages, so a tap at step 0
	/// goes to step 1 and a tap at step 1 calls GetNextTask.
	/// </summary>
	void NextMessage(GameObject hit)
	{
		if (tapAllowed)
		{
			Debug.Log("Tap| Progess: " + currentTaskProgress + " messages: " + currentTask.messages.Length + " (Task ID: " + currentTask.ID);
			if (!textDone)
			{
				// Completing with callbacks runs the OnComplete set in ShowMessage, so textDone
				// becomes true and the next tap advances.
				messageText.DOComplete(true);
			}
			else
			{
				Debug.Log("current taskID: "+ currentTask.ID + "current progress: " + currentTaskProgress);
				Debug.Log("currentTaskProgress < currentTask.messages.Length - 1: " + (currentTaskProgress < currentTask.messages.Length - 1));
				if (currentTaskProgress < currentTask.messages.Length - 1)
				{
					if (currentTask.allowedActions[currentTaskProgress].Contains(AllowedAction.Tap))
					{
						currentTaskProgress++;
						ShowMessage();

					}
					else if (currentTask.ID == 5 && currentTaskProgress == 4)
					{
                        ShowMessage();
					}
					else
					{
                        Debug.Log("There is something else to do");
					}
				}
				else
				{
					// Only a Tap step ends the task here; a last step that requires Attack or
					// EndTurn is closed by CheckAction or EndTurn.
					if (currentTask.allowedActions[currentTaskProgress].Contains(AllowedAction.Tap))
					{
						GetNextTask();
					}

				}
			}
		}
	}

	/// <summary>
	/// Compares only the target ID, not the action type. A match advances one step or, on the last
	/// step, starts the next task; a mismatch leaves state unchanged. Example: scene 1 task ID 4
	/// step 4 expects target 2, and since 4 equals messages.Length - 1, the match calls
	/// GetNextTask.
	/// </summary>
	public void CheckAction (TaskItem taskItem) // should be used by every other skript to check if the right action was made
	{
		Debug.Log("ManagerCheck | taskID: "+ taskItem.targetID + " currentTaskID: "+ currentTask.targetIDs[currentTaskProgress]);
		if (taskItem.targetID == currentTask.targetIDs[currentTaskProgress])
		{
			Debug.Log("Check");
			if (currentTaskProgress < currentTask.messages.Length - 1)
			{
				Debug.Log("next message");
				currentTaskProgress++;
				ShowMessage();
			}
			else
			{
				Debug.Log("next task");
				GetNextTask();
			}
		}
		else
		{
            Debug.Log("Butthead, that's not what I told you!...");
		}
	}

	/// <summary>
	/// Fades the box in and clears highlights before swapping tasks, resets the step to 0, takes
	/// the head of the queue and shows its first message. FadeInMessageBox stops every coroutine
	/// here, so any running placement or pending fade-out is cancelled at a task change. With an
	/// empty queue it starts the delayed fade-out and ends the tutorial.
	/// </summary>
	public void GetNextTask()
	{
        if (tutorialTasks.Count > 0)
		{
			FadeInMessageBox();
			if (OnStopHighlight != null)
				OnStopHighlight();
			currentTaskProgress = 0;
			currentTask = tutorialTasks[0];
			Debug.Log("Get next task: (ID)" + currentTask.ID);
			tutorialTasks.Remove(currentTask);
			ShowMessage();
		}
		else
		{
			StartCoroutine(FadeOutMessageBox());
			FinishedBattleTutorial();
		}
	}

	void Highlight()
	{
		// Passes the whole highlight ID array of the current step to every OnHighlight listener;
		// the null check covers the case with no subscribers.
		if (OnHighlight != null)
			OnHighlight(currentTask.highlightIDs[currentTaskProgress]);
	}

	/// <summary>
	/// Waits delay seconds, shows the current step, then reopens taps.
	/// </summary>
	IEnumerator ShowMessageDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);

		ShowMessage();
		tapAllowed = true;
	}
	
	/// <summary>
	/// FadeInMessageBox stops all coroutines before CheckSpecialStuff may start new ones, so a
	/// step's scripted sequence is not cancelled by its own fade-in. DOTween types the text at 45
	/// characters per second because of SetSpeedBased; for example, a 90-character message takes 2
	/// seconds. TextDone runs on completion.
	/// </summary>
	public void ShowMessage()
	{
		messageText.text = string.Empty;
		FadeInMessageBox();
		CheckSpecialStuff();
		Debug.Log("Show message #" + currentTaskProgress + ":" + currentTask.messages[currentTaskProgress]);
		// Activated only after CheckSpecialStuff has run, so that method sees the box's state from
		// before this step.
		messageBox.SetActive(true);
		textDone = false;
		messageText.text = string.Empty;
		messageText.DOText(currentTask.messages[currentTaskProgress], 45, true).SetSpeedBased().SetEase(Ease.Linear).OnComplete(TextDone);

		// Each step either raises its highlight or clears any earlier one, so a highlight from the
		// previous step does not stay on an unflagged step.
		if (currentTask.highlight[currentTaskProgress])
		{			
            Highlight();
		}
		else
		{
			if(OnStopHighlight != null)
				OnStopHighlight();
		}
	}

	/// <summary>
	/// Tween completion callback; it is also reached when NextMessage forces the tween to complete.
	/// </summary>
	public void TextDone()
	{
		textDone = true;
	}

	/// <summary>
	/// Blocks taps for about 3 seconds while an AI card is spawned on tutorial field 4, which is
	/// tinted with the client color. The card is stored both here and on the field controller, so
	/// both see the same card, and it starts disabled and not ready until a later step readies it.
	/// </summary>
	IEnumerator PlaceNora1()
	{
		tapAllowed = false;
		yield return new WaitForSeconds(2);
		all_SoundController.SoundController.PlayRandomPlaceCardSound();
		GameObject card = Instantiate(Tutorial_FieldController.fieldController.AiTutorialBattleCard, new Vector3(0, 0, 0), Quaternion.identity);
		Tutorial_FieldController.fieldController.tutorialGameFields[4].SetFieldColor(all_PlayerController.PlayerController.clientColor);

		card.transform.position = Tutorial_FieldController.fieldController.tutorialGameFields[4].gameObject.transform.position;
		nora1 = card.GetComponent<Tutorial_CardBattle>();
		Tutorial_FieldController.fieldController.nora1 = card.GetComponent<Tutorial_CardBattle>();
		nora1.SetIsDisable(true);
		nora1.SetAsNotReady();
		yield return new WaitForSeconds(1);
		tapAllowed = true;
	}

	/// <summary>
	/// Works like PlaceNora1, but the card goes to field 6 and the routine chains into AiAttack
	/// after 2 more seconds. Taps stay blocked for about 7 seconds in total: 2 + 2 here, then 2 + 1
	/// in AiAttack.
	/// </summary>
	IEnumerator PlaceNora2()
	{
		tapAllowed = false;
		yield return new WaitForSeconds(2);
		all_SoundController.SoundController.PlayRandomPlaceCardSound();
		GameObject card = Instantiate(Tutorial_FieldController.fieldController.AiTutorialBattleCard, new Vector3(0, 0, 0), Quaternion.identity);
		Tutorial_FieldController.fieldController.tutorialGameFields[4].SetFieldColor(all_PlayerController.PlayerController.clientColor);

		card.transform.position = Tutorial_FieldController.fieldController.tutorialGameFields[6].gameObject.transform.position;
		nora2 = card.GetComponent<Tutorial_CardBattle>();
		Tutorial_FieldController.fieldController.nora2 = card.GetComponent<Tutorial_CardBattle>();
		nora2.SetIsDisable(true);
		nora2.SetAsNotReady();
		yield return new WaitForSeconds(2);
		StartCoroutine(AiAttack());
	}

	/// <summary>
	/// Runs alongside PlaceLongRange. After 3 seconds it puts the enemy sniper skill on enemy skill
	/// field 0 and keeps its Image so SniperAnimIE can swap the sprite later. At 4 seconds it hands
	/// the turn to the player and readies longRangeCard, which PlaceLongRange assigned at the
	/// 2-second mark.
	/// </summary>
	IEnumerator PlaceSniper()
	{
		yield return new WaitForSeconds(3);
		all_SoundController.SoundController.PlaySfx(SFX.PlaceSkill, false);
		GameObject sniperSkill = Instantiate(Tutorial_FieldController.fieldController.SniperSkill, new Vector3(0, 0, 0), Quaternion.identity);
		snipserSkillImage = sniperSkill.GetComponentInChildren<Image>();
		sniperSkill.transform.position = Tutorial_FieldController.fieldController.listOfEnemySkillFields[0].gameObject.transform.position;

		yield return new WaitForSeconds(1f);
		turnController.ShowPanel("Your turn!");
		longRangeCard.SetIsDisable(false);
		longRangeCard.SetAsReady();
		tapAllowed = true;
	}

	/// <summary>
	/// Spawns the AI long-range card on field 8 after 2 seconds and leaves it disabled; taps stay
	/// blocked until PlaceSniper reopens them.
	/// </summary>
	IEnumerator PlaceLongRange()
	{
		tapAllowed = false;
        yield return new WaitForSeconds(2);
        all_SoundController.SoundController.PlayRandomPlaceCardSound();
        GameObject card = Instantiate(Tutorial_FieldController.fieldController.AiLongRangeBattleCard, new Vector3(0,0,0), Quaternion.identity);

        Tutorial_FieldController.fieldController.tutorialGameFields[1].SetFieldColor(all_PlayerController.PlayerController.clientColor);

        card.transform.position = Tutorial_FieldController.fieldController.tutorialGameFields[8].gameObject.transform.position;
        longRangeCard = card.GetComponent<Tutorial_CardBattle>();
        Tutorial_FieldController.fieldController.longRangeCard = card.GetComponent<Tutorial_CardBattle>();
        longRangeCard.SetIsDisable(true);

        longRangeCard.SetAsNotReady();
	}

    /// <summary>
    /// Spawns another AI card on field 5 and reassigns nora1 to it. After 1 second it gives the
    /// turn to the player and readies both astroCard and the new nora1; taps are blocked for about
    /// 3 seconds.
    /// </summary>
    IEnumerator PlaceNora3()
    {
		tapAllowed = false;
        yield return new WaitForSeconds(2);
        all_SoundController.SoundController.PlayRandomPlaceCardSound();
        GameObject card = Instantiate(Tutorial_FieldController.fieldController.AiTutorialBattleCard, new Vector3(0, 0, 0), Quaternion.identity);
        Tutorial_FieldController.fieldController.tutorialGameFields[5].SetFieldColor(all_PlayerController.PlayerController.clientColor);

        card.transform.position = Tutorial_FieldController.fieldController.tutorialGameFields[5].gameObject.transform.position;
        nora1 = card.GetComponent<Tutorial_CardBattle>();
        Tutorial_FieldController.fieldController.nora1 = card.GetComponent<Tutorial_CardBattle>();
        nora1.SetIsDisable(true);
        nora1.SetAsNotReady();
		yield return new WaitForSeconds(1f);
		turnController.ShowPanel("Your turn!");
		astroCard.SetIsDisable(false);
		astroCard.SetAsReady();

		nora1.SetIsDisable(false);
		nora1.SetAsReady();
        tapAllowed = true;
    }

    /// <summary>
    /// Ignored unless the current step lists EndTurn; otherwise it shows the enemy turn panel and
    /// advances the same way CheckAction does. Example: scene 1 task ID 5 step 0 allows EndTurn, so
    /// the call moves to step 1, whose CheckSpecialStuff branch starts AiAttack.
    /// </summary>
    public void EndTurn()
    {
        if (GetAllowedAction().Contains(AllowedAction.EndTurn))
        {
            turnController.ShowPanel("Enemy's turn!");
            if (currentTaskProgress < currentTask.messages.Length - 1)
            {
                currentTaskProgress++;
                ShowMessage();
            }
            else
            {
                GetNextTask();
            }

        }
    }

	/// <summary>
	/// Blocks taps for 3 seconds around the field controller's AI attack, which runs at the
	/// 2-second mark.
	/// </summary>
	IEnumerator AiAttack()
	{
		tapAllowed = false;
        yield return new WaitForSeconds(2f);
		Tutorial_FieldController.fieldController.AiAttack();
        yield return new WaitForSeconds(1f);
        tapAllowed = true;
	}

	/// <summary>
	/// Runs the scripted side effects for each step, chosen by scene name, task ID and step. The
	/// IDs are positions assigned in CreateTasks, so reordering or inserting tasks there changes
	/// which branch runs. It is called from ShowMessage after the fade-in has stopped all
	/// coroutines, so coroutines started here keep running. Branches that call StopAllCoroutines
	/// and then FadeOutMessageBox show the message and hide it timeTillFadeOutMessage seconds
	/// later, clearing the screen for the action the step asks for.
	/// </summary>
	public void CheckSpecialStuff()
	{
		Debug.Log("Check special stuff for taskID#" + currentTask.ID + " progress: " + currentTaskProgress);
		if(SceneManager.GetActiveScene().name == "Tutorial_GameScene")
        {
            // NORA:
            if (currentTask.ID == 1)
            {
                if (currentTaskProgress == 0)
                {
                    // Taps are blocked until Nora1 is placed, so the player can't leave this
                    // single-step task before the card exists.
                    StartCoroutine(PlaceNora1());
                } 

                else if (currentTaskProgress == 1)
                {
                    turnController.ShowPanel("Your turn!");
                    nora1.SetIsDisable(false);
                    nora1.SetAsReady();
                }
                else if (!messageBox.activeSelf)
                {
                    StopAllCoroutines();
                    FadeInMessageBox();
                }
            }
            // END NORA
            // ATTACK NORA:
            else if (currentTask.ID == 2)
            {
                if(currentTaskProgress == 0)
                {
                    // Stopping coroutines first drops any earlier pending fade-out, so only this
                    // timer counts.
                    StopAllCoroutines();
                    StartCoroutine(FadeOutMessageBox());
                }
            }
            // END ATTACK
            //PLACE ASTRO WANDERER
            else if (currentTask.ID == 3)
            {
                if (currentTaskProgress == 0)
                {
                    // Step 0 readies the player's cards and starts PlaceNora2, which ends in an AI
                    // attack; step 1 then readies both Nora cards.
                    astroCard.SetIsDisable(false);
                    astroCard.SetAsReady();
                    nora1.SetIsDisable(false);
                    nora1.SetAsReady();
                    StartCoroutine(PlaceNora2());
                }

                else if (currentTaskProgress == 1)
                {
                    turnController.ShowPanel("Your turn!");
                    nora1.SetAsReady();
                    nora1.SetIsDisable(false);
                    nora2.SetIsDisable(false);
                    nora2.SetAsReady();
                    
                }
            }
            // END ASTRO

            // END TURN 
            else if (currentTask.ID == 4)
            {
                if (currentTaskProgress == 4) // END TURN IS THE 5th STEP; DONE IN SCRIPT END_TURN
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeOutMessageBox());
                }
            }
            // END END TURN
            // PC TURN 
            else if (currentTask.ID == 5)
            {
                // Step 0 is the EndTurn step; step 1, reached through EndTurn, readies astroCard
                // and lets the AI attack.
                if (currentTaskProgress == 0)
                {
                    nora1.SetIsDisable(false);
                }
                else if(currentTaskProgress == 1)
                {
                    astroCard.SetIsDisable(false);
                    astroCard.SetAsReady();
                    StartCoroutine(AiAttack());
                }
                else if (!messageBox.activeSelf)
                {
                    StopAllCoroutines();
                    FadeInMessageBox();
                }
            }
            // END END TURN  
            // PC TURN 
            if (currentTask.ID == 6)
            {
                if (currentTaskProgress == 0)
                {
                    // Goes through the static instance, which is this object when only one manager
                    // exists.
                    tutorialBattleManager.turnController.ShowPanel("Your turn!");
                    tutorialBattleManager.nora2.SetIsDisable(false);
                    StartCoroutine(tutorialBattleManager.FadeOutMessageBox());
                }
                else if (!messageBox.activeSelf)
                {
                    StopAllCoroutines();
                    FadeInMessageBox();
                }
            }
        }

		if(SceneManager.GetActiveScene().name == "Tutorial_GameScene2")
		{
            // Scene 2 task ID 0 step 0 starts PlaceLongRange and PlaceSniper together; their 2-
            // and 3-second waits place the long-range card before the sniper skill.
            if (currentTask.ID == 0)
            {
                if (currentTaskProgress == 0)
                {
                    StartCoroutine(PlaceLongRange());
                    StartCoroutine(PlaceSniper());
                }
                else if (!messageBox.activeSelf)
                {
					StopAllCoroutines();
                    FadeInMessageBox();
				}
			}

            else if (currentTask.ID == 1)
            {
                // Steps 0, 3 and 4 are the place-card, place-skill and read-skill-info steps; the
                // box fades out to leave room for them.
                if (currentTaskProgress == 0)
                {
					StartCoroutine(FadeOutMessageBox());
                }
                else if (currentTaskProgress == 3)
                {
                    StartCoroutine(FadeOutMessageBox());
                }
                else if (currentTaskProgress == 4)
                {
                    StartCoroutine(FadeOutMessageBox());
                }
            }
			else if (currentTask.ID == 2)
			{
				if (currentTaskProgress == 0)
				{
				}
				// Closes taps until SniperAnimIE, which reopens them at its end, has played the
				// enemy sniper shot on astroCard.
				if (currentTaskProgress == 1)
				{
                    tapAllowed = false;
					astroCard.SetAsReady();
					astroCard.SetIsDisable(false);
                    StartCoroutine(SniperAnimIE());
				}
                else if (currentTaskProgress == 2)
				{
                    // Gives the player the turn and ends mortarSkill's cooldown before the attack
                    // and skill steps that follow.
                    turnController.ShowPanel("Your turn!");
					mortarSkill.FinishCooldown();
				}
                else if (currentTaskProgress == 3)
                {
					// Steps 3 and 4 (attack and skill use) hide the box after the delay.
					StartCoroutine(FadeOutMessageBox());
                }
                else if (currentTaskProgress == 4)
                {
                    StartCoroutine(FadeOutMessageBox());
                }
				else if (!messageBox.activeSelf)
				{
                    StopAllCoroutines();
                    FadeInMessageBox();
				}
			}


		}
	}

	/// <summary>
	/// Same 1-second fade as FadeOutMessageBox, but it begins at once, without the
	/// timeTillFadeOutMessage wait.
	/// </summary>
	void FadeOutMessageBoxInstant()
	{
		messageBoxBg.CrossFadeAlpha(0, 1, false);
		messageText.CrossFadeAlpha(0, 1, false);
	}
	/// <summary>
	/// Fades the background and text to transparent while the box stays active, so the activeSelf
	/// checks in CheckSpecialStuff do not see this fade. Any FadeInMessageBox during the wait
	/// cancels it; with the default 2 seconds, a new message 1.5 seconds later keeps the box
	/// visible.
	/// </summary>
	public IEnumerator FadeOutMessageBox()
	{
        yield return new WaitForSeconds(timeTillFadeOutMessage);
		messageBoxBg.CrossFadeAlpha(0, 1, false);
		messageText.CrossFadeAlpha(0, 1, false);
	}

	/// <summary>
	/// Stops every coroutine on this component, not only pending fade-outs, including placement,
	/// attack and animation coroutines; callers that need a coroutine must start it afterwards.
	/// </summary>
	void FadeInMessageBox()
	{
        StopAllCoroutines();
		messageBoxBg.CrossFadeAlpha(1, .5f, false);
		messageText.CrossFadeAlpha(1, .5f, false);

	}

	/// <summary>
	/// Scene 1 leads into scene 2; scene 2 records the BattleTutorial flag through the connection
	/// controller before loading the map. The latch is set in every case, even in a scene with
	/// neither name.
	/// </summary>
	public void FinishedBattleTutorial()
	{
		if (!startedSceneChange)
		{
			messageBoxBg.CrossFadeAlpha(0, 1, false);
			messageText.CrossFadeAlpha(0, 1, false);
			all_SoundController.SoundController.StopMusic();
            if (SceneManager.GetActiveScene().name == "Tutorial_GameScene")
			{
                all_SceneController.Scenecontroller.ChangeToScene("Tutorial_GameScene2");
			}
			else if (SceneManager.GetActiveScene().name == "Tutorial_GameScene2")
			{
                all_ConnectionController.Connectioncontroller.UpdateTutorialFlag(Tutorial.BattleTutorial);
                all_SceneController.Scenecontroller.ChangeToScene("Tutorial_Map");
			}
            startedSceneChange = true;
		}
	}

	/// <summary>
	/// Builds the task list for the active scene. Each task's per-step lists must all have the same
	/// length as its messages array.
	/// </summary>
	bool CreateTasks(ref List<TutorialTask> taskList)
	{
		// Each ID is taskList.Count at the moment the task is built, so IDs run 0, 1, 2 and so on
		// in insertion order, and CheckSpecialStuff matches on those positions. The task labels
		// below are offset from these IDs; for example, the block marked task 1 gets ID 2. Message
		// texts use localization indices 0 to 19 in this scene, one per step in order.
		if (SceneManager.GetActiveScene().name == "Tutorial_GameScene")
		{
			TutorialTask task;

			//task 0
			int ID0 = taskList.Count; // Klick bei Textbubble
			// Target 0 on Tap steps is never compared; taps advance through NextMessage, which
			// reads only allowedActions.
			List<int> targetID0 = new List<int>() { 0, 0 };
			List<AllowedAction[]> allowedAction0 = new List<AllowedAction[]>() { new AllowedAction[]{ AllowedAction.Tap }, new AllowedAction[] { AllowedAction.Tap } };
			List<int[]> highlight0 = new List<int[]>() { new int[] { 0 }, new int[] { 1 } };

			task = new TutorialTask(ID0, targetID0, allowedAction0, highlight0, new bool[] { true, true }, new string[] { all_LocalizationController.Localizationcontroller.GetText(0, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(1, TextType.BattleTutorial) });
			taskList.Add(task);// 0


			//task 1':
			int ID1 = taskList.Count; // Klick bei Textbubble
			List<int> targetID1 = new List<int>() { 0 };
			List<AllowedAction[]> allowedAction1 = new List<AllowedAction[]>() { new AllowedAction[] { AllowedAction.Tap } };
			List<int[]> highlight1 = new List<int[]>() { new int[] {} };

			task = new TutorialTask(ID1, targetID1, allowedAction1, highlight1, new bool[] { false }, new string[] { all_LocalizationController.Localizationcontroller.GetText(2, TextType.BattleTutorial) });
			taskList.Add(task);// 1

			//task 1:
			int ID2 = taskList.Count; // Setze Kanolli ins Feld
			List<int> targetID2 = new List<int>() { 1,0,0,0 };
			List<AllowedAction[]> allowedAction2 = new List<AllowedAction[]>() {
				new AllowedAction[] { AllowedAction.DragHandCard, AllowedAction.PlaceBattleCard },
				new AllowedAction[] { AllowedAction.Tap },
				new AllowedAction[] { AllowedAction.Tap },
				new AllowedAction[] { AllowedAction.EndTurn } 
			};
			List<int[]> highlight2 = new List<int[]>() {
				new int[] { 2 }, // kanolli karte
				new int[] { 3 }, // kanolli feld
				new int[] { 4 }, // angriffsbutton
				new int[] { 9 }  // end turn button
			};
			task = new TutorialTask(ID2, targetID2, allowedAction2, highlight2, new bool[] { true, true, true, true}, new string[] { all_LocalizationController.Localizationcontroller.GetText(3, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(4, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(5, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(6, TextType.BattleTutorial) });
			taskList.Add(task);

			//task 2:
			int ID3 = taskList.Count;
			List<int> targetID3 = new List<int>() { 0, 0, 0,0 };
			List<AllowedAction[]> allowedAction3 = new List<AllowedAction[]>() {
				new AllowedAction[] { AllowedAction.Tap},
				new AllowedAction[] { AllowedAction.Tap },
				new AllowedAction[] { AllowedAction.Tap },
				new AllowedAction[] { AllowedAction.Tap },
                };
			List<int[]> highlight3 = new List<int[]>() {
                new int[] { },
                new int[] { },
                new int[] { 5 },
                new int[] { 5 }
            };

			task = new TutorialTask(ID3, targetID3, allowedAction3, highlight3, new bool[] { false, false, true,true }, new string[] { all_LocalizationController.Localizationcontroller.GetText(7, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(8, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(9, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(10, TextType.BattleTutorial) });
			taskList.Add(task);
            //task 3:
            int ID4 = taskList.Count;
            List<int> targetID4 = new List<int>() { 0, 0, 0, 0 , 2 };
            List<AllowedAction[]> allowedAction4 = new List<AllowedAction[]>() {
                new AllowedAction[] { AllowedAction.Tap},
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Attack }
                };
            List<int[]> highlight4 = new List<int[]>() {
                new int[] { 6 },
                new int[] { 6 },
                new int[] { 7 },
                new int[] { 7 },
                new int[] { 8 }  // angriffsbutton
            };

            task = new TutorialTask(ID4, targetID4, allowedAction4, highlight4, new bool[] { true, true, true, true,true }, new string[] { all_LocalizationController.Localizationcontroller.GetText(11, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(12, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(13, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(14, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(15, TextType.BattleTutorial) });
            taskList.Add(task);


            //task 4:
            int ID5 = taskList.Count;
            List<int> targetID5 = new List<int>() { 0, 0};
            List<AllowedAction[]> allowedAction5 = new List<AllowedAction[]>() {
                new AllowedAction[] { AllowedAction.EndTurn}, // END TURN BU
                new AllowedAction[] { AllowedAction.Tap },
				};
            List<int[]> highlight5 = new List<int[]>() {
                new int[] { 9 },
                new int[] {}
            };

            task = new TutorialTask(ID5, targetID5, allowedAction5, highlight5, new bool[] { true, false }, new string[] { all_LocalizationController.Localizationcontroller.GetText(16, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(17, TextType.BattleTutorial)});
            taskList.Add(task);
            //task 5:
            int ID6 = taskList.Count;
            List<int> targetID6 = new List<int>() { 2, 0};
            List<AllowedAction[]> allowedAction6 = new List<AllowedAction[]>() {
                new AllowedAction[] { AllowedAction.Attack},
                new AllowedAction[] { AllowedAction.Tap },
                };
            List<int[]> highlight6 = new List<int[]>() {
                new int[] { 8 },
                new int[] {}
            };

            task = new TutorialTask(ID6, targetID6, allowedAction6, highlight6, new bool[] { true, false}, new string[] { all_LocalizationController.Localizationcontroller.GetText(18, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(19, TextType.BattleTutorial) });
            taskList.Add(task);
        }

        // IDs restart at 0 because this scene builds a new list; message indices continue from 20
        // to 33.
        if(SceneManager.GetActiveScene().name == "Tutorial_GameScene2")
        {
            TutorialTask task;
            Debug.Log("Creating first task of scene 2");
            //task 0
            int ID0 = taskList.Count;
            List<int> targetID0 = new List<int>() { 0, 0 };
            List<AllowedAction[]> allowedAction0 = new List<AllowedAction[]>() { new AllowedAction[] { AllowedAction.Tap }, new AllowedAction[] { AllowedAction.Tap } };
            List<int[]> highlight0 = new List<int[]>() { new int[] { }, new int[] { 0 } };
            task = new TutorialTask(ID0, targetID0, allowedAction0, highlight0, new bool[] { false, true }, new string[] { all_LocalizationController.Localizationcontroller.GetText(20, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(21, TextType.BattleTutorial) });
            taskList.Add(task);// 0
            //task 1
            int ID1 = taskList.Count;
            List<int> targetID1 = new List<int>() { 1,0,0,2,3 };
            List<AllowedAction[]> allowedAction1 = new List<AllowedAction[]>() {
                new AllowedAction[] { AllowedAction.DragHandCard, AllowedAction.PlaceBattleCard },
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.DragHandCard, AllowedAction.PlaceSkill},
                new AllowedAction[] { AllowedAction.ReadSkillInfo }
            };
            List<int[]> highlight1 = new List<int[]>() { new int[] { 1 }, new int[] { 2 }, new int[] { 2 }, new int[] { 3 }, new int[] { 4 } };
            task = new TutorialTask(ID1, targetID1, allowedAction1, highlight1, new bool[] { true, true, true, true, true }, new string[] { all_LocalizationController.Localizationcontroller.GetText(22, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(23, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(24, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(25, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(26, TextType.BattleTutorial) });
            taskList.Add(task);
            //task 2
            int ID2 = taskList.Count;
            List<int> targetID2 = new List<int>() { 0,0,0, 4,5,0,0};
            List<AllowedAction[]> allowedAction2 = new List<AllowedAction[]>() {
                new AllowedAction[] { AllowedAction.EndTurn},
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Attack },
                new AllowedAction[] { AllowedAction.DragSkill, AllowedAction.UseSkill},
                new AllowedAction[] { AllowedAction.Tap },
                new AllowedAction[] { AllowedAction.Tap }
                };
            List<int[]> highlight2 = new List<int[]>() {
                new int[] { 9 },
                new int[] { 0 },
                new int[] { 0 },
                new int[] { 5 },
                new int[] { 6 },
                new int[] {  },
                new int[] {  }
            };
            task = new TutorialTask(ID2, targetID2, allowedAction2, highlight2, new bool[] { true, true, true,true, true, false, false }, new string[] { all_LocalizationController.Localizationcontroller.GetText(27, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(28, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(29, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(30, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(31, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(32, TextType.BattleTutorial), all_LocalizationController.Localizationcontroller.GetText(33, TextType.BattleTutorial) });
            taskList.Add(task);
        }

		taskList.OrderBy(tT => tT.ID).ToList<TutorialTask>();
		return true;
	}

	/// <summary>
	/// Plays the enemy sniper shot. After 1 second, a bullet loaded from Resources flies from skill
	/// field 0 to field 6 at 20 units per second and is destroyed on arrival, and an explosion
	/// spawns there. 0.1 seconds later astroCard takes the hit and its health is set to 6. It needs
	/// snipserSkillImage from PlaceSniper for the icon swap.
	/// </summary>
	IEnumerator SniperAnimIE()
	{
		yield return new WaitForSeconds(1f);
		all_SoundController.SoundController.PlaySfx(SFX.UseSkill, false);
		Debug.Log("Sniper animation");
		Vector3 startPos;
		Vector3 objPos;


		startPos = Tutorial_FieldController.fieldController.listOfSkillFields[0].transform.position;
		objPos = Tutorial_FieldController.fieldController.tutorialGameFields[6].transform.position;
		GameObject ballGameObject;

		ballGameObject = Instantiate(Resources.Load("SkillAnimations/ball_Bullet", typeof(GameObject))) as GameObject;
		ballGameObject.transform.position = startPos;
		float speed = 20;
		float startTime = Time.time;
		float journeyLength = Vector3.Distance(startPos, objPos);

		// MoveTowards does not overshoot, so the loop ends once the bullet is within 0.1 units;
		// for example, a 10-unit path at 20 units per second takes about 0.5 seconds.
		while (Vector3.Distance(ballGameObject.transform.position, objPos) > 0.1f)
		{
			float step = speed * Time.deltaTime;

			ballGameObject.transform.position = Vector3.MoveTowards(ballGameObject.transform.position, objPos, step);
			// Waits one frame per move, so each step's length scales with Time.deltaTime.
			yield return new WaitForEndOfFrame();

		}
		Destroy(ballGameObject);

		GameObject explosion;
		explosion = Instantiate(Resources.Load("SkillAnimations/card_BulletExplosion", typeof(GameObject))) as GameObject;
		explosion.transform.position = objPos;


		yield return new WaitForSeconds(.1f);
		astroCard.AttackEffect();

		astroCard.currentCardHealth = 6;
        snipserSkillImage.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.skills, "SkillIcon_10");

		// Waits one more frame before reopening the taps that the task ID 2 step 1 branch closed.
		yield return null;
        
		tapAllowed = true;
	}
}
