/*
 * Shows one deck-list entry with the card's name, a copy-count digit and four side values with
 * type icons. Setup only stores the data into stat and statType, indexed 0 left, 1 right, 2 down
 * and 3 up. Start then draws the icons and digits, so Setup has to run before Start. Awake scales
 * the two child views to the screen ratio. The count digit follows currentNum and the NumActive
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class deck_CardinDeck : MonoBehaviour {

	[SerializeField]
	Text CardText;
	[SerializeField]
	Image CardNum_img;
	[SerializeField]
	GameObject CardWithIcon;
	[SerializeField]
	GameObject CardWithName;
	[SerializeField]
	Image CardHighlight;
	[SerializeField]
	Image SkillIcon;
	[SerializeField]
	Image[] Parameter;
	[SerializeField]
	Image[] ParameterTypes;

	//Card Stat Values
	int CardDeckValue;
	//[0] = Left, [1] = Right, [2] = Down, [3] = Up
	int[] stat = new int[4];
	int[] statType = new int[4];

	int currentNum;
	int skillid;
	int CardID;
	string currentName;
	string CardOrigID;

	bool NumActive = false;

	Color tempAlpha;
	Image Card;

	RectTransform CardwIcon;
	RectTransform CardwName;

	/// <summary>
	/// Runs only when both child views are assigned. It sizes them to 312x312 and 448x112 times the
	/// screen ratio, hides the icon view and shows digit 1.
	/// </summary>
	void Awake(){
		NumActive = true;
		if (CardWithIcon && CardWithName) {

						CardwIcon = CardWithIcon.GetComponentInParent<RectTransform>();
						CardwIcon.sizeDelta = new Vector2 (deck_UIController.UIController.GetScreenRatio() * 312f, deck_UIController.UIController.GetScreenRatio() * 312f);
						CardwName = CardWithName.GetComponentInParent<RectTransform>();
						CardwName.sizeDelta = new Vector2 (deck_UIController.UIController.GetScreenRatio() * 448f, deck_UIController.UIController.GetScreenRatio() * 112f);
						CardWithIcon.SetActive (false);
						SetDefaultNumber ();
				}
	}

	/// <summary>
	/// Draws from the stat arrays. If Setup has not run yet, every side shows type 0 icons and a
	/// red "0".
	/// </summary>
	void Start(){
		SetInfofromCardMaster ();
		SetTypes ();
	}

	//Sets the default Number to prevent Zero in the Numbers
	public void SetDefaultNumber(){
		CardNum_img.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Black_S) + 1);
	}

	public void DestroyCard(){
		Destroy (this.gameObject);
	}

	public void AddCardNum(){
		Debug.Log ("ADDING CARD NUMBER!");
		currentNum++;
		UpdateNumber ();
	}
	public void SubtractCardNum(){
		currentNum--;
		UpdateNumber ();
	}
	public int GetCardNum(){
		return currentNum;
	}
	public int GetCardID(){
		return CardID;
	}
	public void SetCardID(int value){
		CardID = value;
	}
	public void SetCardID(string value){
		CardOrigID = value;
	}
	public string GetOrigCardID(){
		return CardOrigID;
	}
	public void SetCardNum(int value){
		currentNum = value;
		UpdateNumber ();
	}

	public void SetGameObjName(string name){
		this.gameObject.name = name;
	}

	public void SetNum(bool value){
		NumActive = value;
		UpdateNumber ();
	}

	//Updates the Numbers
	private void UpdateNumber(){
		if (NumActive && CardNum_img) {
			CardNum_img.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Black_S) + currentNum);
		} else if(CardNum_img){
			CardNum_img.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Black_S) + (currentNum - 1));
		}
	}

	private void SetInfofromCardMaster(){

	}
	public void RestoreCards(){

	}

	/// <summary>
	/// The two views are always set opposite to each other: true shows the name view, false shows
	/// the icon view.
	/// </summary>
	public void SwitchIcons(bool value){
		CardWithIcon.SetActive (!value);
		CardWithName.SetActive (value);
	}

	//Sets the respective Types to Sides
	private void SetTypes(){
		string type = all_GameConstants.GameConstants.GetIconPath (IconSprite.Status_Icon);

		for (int i = 0; i < 4; i++) {
			ParameterTypes [i].sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", type + statType [i]);
		}
		LoadNumber ();
	}

	//Loads appropriate Number Values reqrespective to the type given.
	private void LoadNumber(){
		string type = string.Empty;
		for(int i = 0; i < 4; i++){
			if(statType[i] == 0){
				type = all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Red_L);
			}else if(statType[i] == 1){
				type = all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Purple_L);
			}else if(statType[i] == 2){
				type = all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Blue_L);
				}
			Parameter[i].sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", type + stat[i]);
		}
	}

	//Sets up the respective stats to the Card
	public void Setup(Dictionary<string, object> cardinfo){
		object var = null;
		string cardIdString;
		string CardPath = all_GameConstants.GameConstants.GetNamePath ();

		if (cardinfo.TryGetValue ("card_id", out var)) {
			cardIdString = var.ToString();
			CardID = System.Convert.ToInt32 (cardIdString.Substring (2));
		}
		
		if (cardinfo.TryGetValue ("card_id", out var)) {
			var = cardinfo ["card_id"];
			CardOrigID = var.ToString ();
		}

		if (cardinfo.TryGetValue ("name", out var)) {
			var = cardinfo ["name"];
			currentName = var.ToString ();
			CardText.text = currentName;
		}
		if (cardinfo.TryGetValue ("skill_id", out var)) {
			var = cardinfo ["skill_id"];
			var = System.Convert.ToInt32 (var);
			skillid = (int)var;
		}

		if (cardinfo.TryGetValue ("top_value", out var)) {
			var = cardinfo ["top_value"];
			var = System.Convert.ToInt32 (var);
			stat [3] = (int)var;
		}
		if (cardinfo.TryGetValue ("left_value", out var)) {
			var = cardinfo ["left_value"];
			var = System.Convert.ToInt32 (var);
			stat [0] = (int)var;
		}
		if (cardinfo.TryGetValue ("right_value", out var)) {
			var = cardinfo ["right_value"];
			var = System.Convert.ToInt32 (var);
			stat [1] = (int)var;
		}
		if (cardinfo.TryGetValue ("down_value", out var)) {
			var = cardinfo ["down_value"];
			var = System.Convert.ToInt32 (var);
			stat [2] = (int)var;
		}

		if (cardinfo.TryGetValue ("top_type", out var)) {
			var = cardinfo ["top_type"];
			var = System.Convert.ToInt32 (var);
			statType [3] = (int)var;
		}
		if (cardinfo.TryGetValue ("left_type", out var)) {
			var = cardinfo ["left_type"];
			var = System.Convert.ToInt32 (var);
			statType [0] = (int)var;
		}
		if (cardinfo.TryGetValue ("right_type", out var)) {
			var = cardinfo ["right_type"];
			var = System.Convert.ToInt32 (var);
			statType [1] = (int)var;
		}
		if (cardinfo.TryGetValue ("down_type", out var)) {
			var = cardinfo ["down_type"];
			var = System.Convert.ToInt32 (var);
			statType [2] = (int)var;
		}
	}

	//Coroutine fades the card highlight in and out
	public void CardHighlightOn(){
		StartCoroutine (Highlight());
	}

	/// <summary>
	/// Four phases alternate between fading in and fading out, stepping alpha by 0.1 every 0.025
	/// seconds. counter carries over between phases, so each fade starts where the last one
	/// stopped. Overlapping calls share tempAlpha and the same image.
	/// </summary>
	IEnumerator Highlight(){
		float counter = 0f;
		tempAlpha = Color.white;
		tempAlpha.a = 0;

		for (int i = 0; i < 4; i++) {
						if (i % 2 == 0) {
								while (counter <= 1) {
										tempAlpha.a = counter;
										CardHighlight.color = tempAlpha;
										yield return new WaitForSeconds(0.025f);

										counter += 0.1f;
								}
						} else {
								while (counter >= 0) {
										tempAlpha.a = counter;
										CardHighlight.color = tempAlpha;
										yield return new WaitForSeconds(0.025f);
										counter -= 0.1f;
								}
						}
				}
	}
}
