/*
 * Represents one cell of the tutorial board. On Start it gathers its TaskItem components, may tint
 * itself with the server colour, subscribes to turn-change and drag-end events, and snaps its card
 * reference onto itself. When a drag ends inside its rect and a task matches the manager's current
 * target ID, it hands the drop to the field controller, destroys the dragged object and reports
 * the task. Colouring is a coroutine chain: the lights flash, then blend to the player colour
 * while the colour layer fades in, then a random flicker repeats until ResetField stops all
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tutorial_GameField : MonoBehaviour {

	#region References

	/// <summary>
	/// Moved onto this field's position one frame after setup, in MoveCardRefToField.
	/// </summary>
	public GameObject cardRef;
	public Button fieldButton;

	[Header("Scripts/Others")]

	public match_CardBattlefield battleCardReference;
	match_HiddenSkillCard hiddenSkillCardReference;
	public AreaType fieldType;

	/// <summary>
	/// Set by SetFieldColor. The alpha-0.8 copy is the colour the field settles on.
	/// </summary>
	Color _playerColor;
	Color _playerColorAlphaDown;
	#endregion

	#region Images&visuals
	[Header("Images&visuals")]
	public GameObject targetLayer;

	public Image fieldNormal;
	public Image crackImage;
	public Image changedStatusImage;
	public Image changedStatusAnimImage;
	public Image playerColorLayer;
	public Image fieldLights;

	#endregion

	#region Numeric Vars
	[Header("Numeric Vars")]
	public float flickTime = 0.5f;
	/// <summary>
	/// The random pause between flickers falls between 4 and 10 seconds.
	/// </summary>
	float minRandomTime = 4.0f;
	float maxRandomTime = 10.0f;
	Vector2 coordinates = Vector2.zero;

	#endregion

	public List<TaskItem> taskItems = new List<TaskItem>();

	void Start(){

		foreach (TaskItem taskItem in GetComponents<TaskItem>()){
			taskItems.Add(taskItem);
		}
		
		if(cardRef != null && all_PlayerController.PlayerController != null)
			SetFieldColor(all_PlayerController.PlayerController.serverColor);
	
		SetUpField();
	}

	void OnTurnChanged(all_Player currentActivePlayer){

		if(battleCardReference != null)
			battleCardReference.DisableSelectedLayer();
	}

	/// <summary>
	/// Every field subscribes to the same static drag-end event, so each one receives every drop
	/// and acts only when the drop lies inside its own rect.
	/// </summary>
	void OnDragEnd(GameObject objRayCastResult){
		if(all_TouchController.IsInsideOfArea(GetComponent<RectTransform>())){

			TaskItem task = TryToFindTask(Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID());

			Debug.Log("Found task? " + task);
			Debug.Log(" Allowed ID: " + Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID());
			
			if(task != null){
				Debug.Log("successfull task.targetID: " + task.targetID);
				// This runs before the dragged object is destroyed, while currentSelectObject
				// still refers to it; the controller's placing branches require it to be non-null.
				Tutorial_FieldController.fieldController.FieldButtonPressed(this);

				if(all_TouchController.currentSelectObject.GetComponent<Tutorial_CardHand>() != null)
					all_TouchController.currentSelectObject.GetComponent<Tutorial_CardHand>().UnregisterEventHandler();

				Destroy(all_TouchController.currentSelectObject);

				Tutorial_BattleManager.tutorialBattleManager.CheckAction(task);
			}
		}
	}

	/// <summary>
	/// A linear search that returns the first task with the given ID, or null if none match.
	/// </summary>
	public TaskItem TryToFindTask(int ID){
		for(int i = 0; i < taskItems.Count; i ++){
			Debug.Log("taskItem.targetID: " + taskItems[i].targetID);
			if(taskItems[i].targetID == ID)
				return taskItems[i];
		}
		return null;
	}


	public void SetCardReference(match_CardBattlefield card){
		battleCardReference = card;
		// Keeps the field's x and y but puts the card at z = 5.
		battleCardReference.transform.position = new Vector3(transform.position.x, transform.position.y, 5.0f);
	}
	
	public void DestroyPlacedCard(){
		if(battleCardReference != null)
			battleCardReference.DestroyCard();
	}


	
	public void AttackCard(int value, string attackerID, int direction, bool rangeAttack = false, bool preCalculate = false){
		if(battleCardReference != null){

		}
	}
	
	public void DealSkillDamageToCard(int value){
		
		if(battleCardReference != null){
		}
	}
	
	public void HealCard(int value){
		if(battleCardReference != null){
			battleCardReference.HealCard(value);
		}
	}
	
	public void StunCard(){
		if(battleCardReference != null){
		}
	}

	public void SetCoordinates(int x, int y)
	{
		coordinates = new Vector2(x,y);
	}

	public Vector2 GetCoordinates()
	{
		return coordinates;
	}


	UnityEngine.UI.ColorBlock startingColorBlock = new UnityEngine.UI.ColorBlock();
	Color whiteTransparent = new Color(255,255,255,0);

//field control part

	public void SetUpField(){
		// Each call adds another handler, so calling SetUpField twice makes a field react twice to
		// each event.
		match_GameStateMachine.OnTurnChanged += OnTurnChanged;
		all_TouchController.OnDragEndObj += OnDragEnd;

		if(crackImage != null)
			crackImage.CrossFadeAlpha(0,0,true);
		StartCoroutine(MoveCardRefToField());
	}



	public void SetFieldColor(Color playerColor)
	{
		_playerColor = playerColor;
		_playerColorAlphaDown = new Color(_playerColor.r, _playerColor.g,_playerColor.b,0.8f);
		StartCoroutine(IESetFieldColor());
	}

	/// <summary>
	/// Stops every coroutine on this field, including the endless flicker loop, any running crack
	/// fade and any colour chain in progress, then clears both layers.
	/// </summary>
	public void ResetField(){
		StopAllCoroutines();
		fieldLights.color = whiteTransparent;
		playerColorLayer.color = whiteTransparent;
	}

	/// <summary>
	/// The lights flash first. The blend to the player colour then runs alongside while, 0.1
	/// seconds later, the colour layer fades in over 0.5 seconds. It then fades again over 0.3
	/// seconds to the alpha-0.8 colour before the flicker loop starts.
	/// </summary>
	IEnumerator IESetFieldColor(){
		yield return StartCoroutine(IETurnLightOn());
		StartCoroutine(IELightToPlayerColor());
		yield return new WaitForSeconds (0.1f);
		yield return StartCoroutine(IEChangeFieldColor(_playerColor,0.5f));
		yield return  StartCoroutine(IEChangeFieldColor(_playerColorAlphaDown, 0.3f));
		
		StartCoroutine(RandomTimeColorFlickering());
	}

	IEnumerator IEChangeFieldColor(Color newColor, float timer){
		float elapsedTime = 0.0f;

		// Each fade starts from transparent, not from the current colour, so the second step of
		// IESetFieldColor fades in again from nothing.
		Color actualTransparentColor = new Color(255,255,255,0);


		while (elapsedTime <= timer){
			float fraction = (elapsedTime / timer);
			playerColorLayer.color = Color32.Lerp (actualTransparentColor, newColor, fraction);
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		// The last frame's fraction usually falls short of 1, so the exact target is set after the
		// loop.
		playerColorLayer.color = newColor;
		yield return null;
	}

	/// <summary>
	/// Each pass waits a random time, raises the light alpha to 0.9 over flickTime and back, then
	/// starts a fresh copy of itself. The chain therefore runs until StopAllCoroutines.
	/// </summary>
	IEnumerator RandomTimeColorFlickering(){
		float randomTime = Random.Range(minRandomTime, maxRandomTime);
		yield return new WaitForSeconds(randomTime);
		
		float elapsedTime = 0.0f;
		Color startingColor = fieldLights.color;
		Color flickedColor = new Color(startingColor.r,startingColor.g,startingColor.b,0.9f);
		
		while (elapsedTime <= flickTime){
			float fraction = (elapsedTime / flickTime);
			fieldLights.color = Color.Lerp (startingColor, flickedColor, fraction);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		fieldLights.color = flickedColor;
		
		elapsedTime = 0.0f;
		
		while (elapsedTime <= flickTime){
			float fraction = (elapsedTime / flickTime);
			fieldLights.color = Color.Lerp (flickedColor, startingColor, fraction);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		fieldLights.color = startingColor;
		
		StartCoroutine(RandomTimeColorFlickering());
		
	}

	/// <summary>
	/// Fades the lights to white over 0.4 seconds. It then switches them off, on, off, on, off with
	/// 0.07 seconds between steps (0.35 seconds in all), and finally fades from 0.4 alpha to white
	/// over 0.3 seconds.
	/// </summary>
	IEnumerator IETurnLightOn(){
		float waitBetweenFlashes = 0.07f;
		
		float elapsedTime = 0.0f;

		Color startingColor = fieldLights.color;
		Color objectiveColor = Color.white;
		
		flickTime = 0.4f;

		while (elapsedTime <= flickTime){
			float fraction = (elapsedTime / flickTime);
			fieldLights.color = Color.Lerp (startingColor, objectiveColor, fraction);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		fieldLights.color = objectiveColor;
		
		TurnLightOff();
		yield return new WaitForSeconds(waitBetweenFlashes);
		TurnLightOn();
		yield return new WaitForSeconds(waitBetweenFlashes);
		TurnLightOff();
		yield return new WaitForSeconds(waitBetweenFlashes);
		TurnLightOn();
		yield return new WaitForSeconds(waitBetweenFlashes);
		TurnLightOff();
		yield return new WaitForSeconds(waitBetweenFlashes);
		
		flickTime = 0.3f;
		startingColor = new Color(255,255,255,0.4f);
		elapsedTime = 0.0f;
		
		while (elapsedTime <= flickTime){
			float fraction = (elapsedTime / flickTime);
			fieldLights.color = Color.Lerp (startingColor, objectiveColor, fraction);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		fieldLights.color = objectiveColor;
		
	}

	void TurnLightOff(){ fieldLights.color = new Color(255,255,255,0);}
	void TurnLightOn(){ fieldLights.color = Color.white;}

	IEnumerator IELightToPlayerColor(){
		
		float elapsedTime = 0.0f;
		Color startingColor = fieldLights.color;
		float timer = 0.5f;

		while (elapsedTime <= timer){
			float fraction = (elapsedTime / flickTime);
			fieldLights.color = Color.Lerp (startingColor, _playerColorAlphaDown, fraction);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		fieldLights.color = _playerColorAlphaDown;
		yield return null;
	}

	public void ShowCracks(){
		StartCoroutine(Cracks());

	}
	
	/// <summary>
	/// The cracks fade in over 0.5 seconds, are held until 3.5 seconds after the start, then fade
	/// out over 1 second.
	/// </summary>
	IEnumerator Cracks(){
		crackImage.CrossFadeAlpha(1,0.5f, true);
		yield return new WaitForSeconds(3.5f);
		crackImage.CrossFadeAlpha(0,1f,true);
	}

	public void EnableTargetLayer(){
		targetLayer.SetActive(true);
		targetLayer.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
	}
	
	public void DisableTargetLayer(){
		targetLayer.GetComponent<Image>().CrossFadeAlpha(1,0,true);
		targetLayer.SetActive(false);
	}

	/// <summary>
	/// Waits for the end of the frame in which setup ran, then copies this field's world position
	/// to cardRef.
	/// </summary>
	IEnumerator MoveCardRefToField(){
		yield return new WaitForEndOfFrame();
		if(cardRef != null){
			Debug.Log("field transform pos: " + transform.position);
			cardRef.transform.position = transform.position;
		}

	}
}
