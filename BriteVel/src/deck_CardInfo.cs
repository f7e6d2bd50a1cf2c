/*
 * Drives one card's UI. Setup reads a card's data from a dictionary, sums its four side values
 * into short-range, long-range and defense totals, and then draws every image through
 * all_SpriteLoader, using sprite paths from all_GameConstants. CardType selects the display mode:
 * CardZoom uses large digits and fills the detail panel, and CardBuild and CardDeck show copy
 * counts. In the deck builder, AddCard and ResetCard run on a deck-list card and look up the
 * builder card for the same CardOrigID. Per-card deck counts are kept by
 * deck_DeckBuilderController.controller and read back through GetCardCountDeck.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class deck_CardInfo : MonoBehaviour {		//Card GameObject that is attached to the "Card" prefab

	//Card Stat Values
	int hp;
	int cost;
	int atk;
	int def;
	int heal;

	int rarity;

	//Card Strings
	string name;
	string expansionid;
	string descriptionString;
	string skillString;
	string firstappearanceString;

	Image img;
	Text Numberofcards;

	[SerializeField][Header("CARD GAMEOBJECTS")]
	GameObject CardNumber;
	[Header("CARD DESCRIPTION")]
	[SerializeField]
	Text CardName;
	[SerializeField]
	Text CardNameZoom;
	[SerializeField]
	Text SkillText;
	[SerializeField]
	Text DescriptionText;
	[SerializeField]
	Text IllustratorText;
	[SerializeField][Header("CARD DETAILS")]
	Text NumberofCardsText;
	//Card Components
	[SerializeField]
	Image SkillIcon;
	[SerializeField]
	Image Icon;
	[SerializeField]
	Image TopType;
	[SerializeField]
	Image BottomType;
	[SerializeField]
	Image LeftType;
	[SerializeField]
	Image RightType;
	[SerializeField]
	Image TopValue;
	[SerializeField]
	Image BottomValue;
	[SerializeField]
	Image RightValue;
	[SerializeField]
	Image LeftValue;
	[SerializeField]
	Image CostValue;
	[SerializeField]
	Image LifeValue;
	[SerializeField]
	Image skillTypeIcon;
	[SerializeField]
	Image RarityFrame;
	[SerializeField]
	Image HPFrame;
	[SerializeField]
	Image CostFrame;
	[SerializeField]
	Image SkillFrame;
	[SerializeField]
	Image Rarity;
	[SerializeField]
	Image Rarity2;
	[SerializeField]
	Image RarityZoom;
	[SerializeField]
	Image NumberSelected;
	[SerializeField]
	Image CardSelectBlack;
	[SerializeField]
	Image NumberofCardsOnes;
	[SerializeField]
	Image NumberofCardsTens;
	[SerializeField]
	Image NumberofCardsX;

	//Card Details Comps (Attack, Defense, Life, Cost
	[SerializeField][Header("CARD SUBDETAILS")]
	Image StAttk;
	[SerializeField]
	Image LgAttk;
	[SerializeField]
	Image Def;
	[SerializeField]
	Image CardHP;
	[SerializeField]
	Image UserHP;
	[SerializeField]
	Image skillCD;
	[SerializeField]
	GameObject[] subDetailOFF;
	[SerializeField]
	GameObject Cardlock;

	[SerializeField]
	CardGroups CardType;
	//Order of Sides
	int topvalue;
	int leftvalue;
	int rightvalue;
	int btmvalue;

	int toptype;
	int lefttype;
	int rightype;
	int btmtype;

	//##############################################
	public deck_CardInfo cardinfo{
		get;
		set;
	}

	/// <summary>
	/// Stays -1 until Setup parses a card_id. While it is -1, UpdateCardNumber and SetIcon skip the
	/// CardBuild count display.
	/// </summary>
	int CardID = -1;
	int skillid = -1;
	/// <summary>
	/// Copies of this card currently placed in the deck. AddCardtoDeck stops adding at 4.
	/// </summary>
	int cardInUse = 0;

	int totalStAttk = 0;
	int totalLgAttk = 0;
	int totalDef = 0;

	bool NumberCards = false;
	bool hasNumber = false;

	Color tempAlpha;

	RectTransform CardwIcon;
	RectTransform CardwName;

	Image Card;
	/// <summary>
	/// String id taken whole from card_id. Every controller and sprite lookup uses it as the key.
	/// </summary>
	string CardOrigID = "ST0001";

	public void DestroyCard(){
		Destroy(this.gameObject);
	}

	/// <summary>
	/// For CardBuild, both branches refresh the count from the controller. With copies in use, the
	/// dark overlay and the selected number are shown. At zero, with a parsed id, both are hidden.
	/// CardDeck shows currentnum. CardZoom and CardPack change nothing here.
	/// </summary>
	public void UpdateCardNumber(){
		if (cardInUse > 0 && CardType == CardGroups.CardBuild) {
			CardSelectBlack.gameObject.SetActive(true);
			SetCardsLeft(deck_DeckBuilderController.controller.GetCardCountDeck(CardOrigID));
			SetCardsSelected (cardInUse);
		} else if (cardInUse == 0 && CardType == CardGroups.CardBuild && CardID != -1)	//Resets the Numbers if no cards are in the deck
		{
			CardSelectBlack.gameObject.SetActive(false);
			SetCardsLeft(deck_DeckBuilderController.controller.GetCardCountDeck(CardOrigID));
			SetCardsSelected (0);
		}
		if (CardType == CardGroups.CardDeck) {
			SetCardinDeck (currentnum);
		}
	}

	//Deck Builder List Adding/Removing controls
	int currentnum = 0;
	/// <summary>
	/// Proceeds only while the builder card holds fewer than 4 copies. currentnum is raised before
	/// the builder call, using the same availability check that AddCardtoDeck makes. If nothing is
	/// left, the builder call takes its removal branch instead.
	/// </summary>
	public void AddCard()
	{
		deck_CardInfo builderCard = deck_DeckBuilderController.controller.GetCardReference (CardOrigID).GetComponent<deck_CardInfo> ();
		if (builderCard.GetCardCount () < 4) {
			if (deck_DeckBuilderController.controller.GetCardCountDeck (CardOrigID) > 0) {
				currentnum++;
			}
			builderCard.AddCardtoDeck ();
		}
		UpdateCardNumber ();
	}
	/// <summary>
	/// Leaves the deck list at a single copy. ResetCardDeck runs first so the availability check
	/// sees the reset count. AddCardtoDeck(true) then sets the builder card to exactly one copy.
	/// </summary>
	public void ResetCard()
	{
		currentnum = 0;
		deck_DeckBuilderController.controller.ResetCardDeck (CardOrigID);
		if (deck_DeckBuilderController.controller.GetCardCountDeck (CardOrigID) > 0) {
			currentnum++;
		}
		deck_DeckBuilderController.controller.GetCardReference (CardOrigID).GetComponent<deck_CardInfo> ().AddCardtoDeck (true);
		UpdateCardNumber ();
	}

	/// <summary>
	/// Forces cardInUse to exactly 1 when copies are available, whatever it held before. When none
	/// are available, cardInUse is left as it was.
	/// </summary>
	public void AddCardtoDeck(bool reset)
	{
		if (deck_DeckBuilderController.controller.GetCardCountDeck (CardOrigID) > 0) {
			SetCardCount (0);
			AddCardCount ();
			deck_DeckBuilderController.controller.SubtractCardCountDeck (CardOrigID);
			deck_DeckBuilderController.controller.CardAdded (CardOrigID);
		}
		UpdateCardNumber ();
	}
	/// <summary>
	/// Each click adds one copy while copies remain and fewer than 4 are used. Otherwise every copy
	/// is cleared: at cardInUse 4, CardRemoved receives 4, cardInUse becomes 0 and the controller
	/// count is reset.
	/// </summary>
	public void AddCardtoDeck()
	{
		if ((deck_DeckBuilderController.controller.GetCardCountDeck (CardOrigID) > 0) && cardInUse < 4) {
			AddCardCount ();
			deck_DeckBuilderController.controller.SubtractCardCountDeck (CardOrigID);
			deck_DeckBuilderController.controller.CardAdded (CardOrigID);
		} else {
			// The count goes to CardRemoved before SetCardCount zeroes it, so the controller
			// learns how many copies were taken out.
			deck_DeckBuilderController.controller.CardRemoved (CardOrigID,cardInUse);
			SetCardCount (0);
			deck_DeckBuilderController.controller.ResetCardDeck (CardOrigID);
		}
		UpdateCardNumber();
	}

	//Getters and Setters

	public int GetCardID(){
		return CardID;
	}
	public string GetOrigCardID(){
		return CardOrigID;
	}
	public int GetHP(){
		return hp;
	}
	public int GetCost(){
		return cost;
	}
	public int GetTotalAtk(){
		return totalStAttk;
	}
	public int GetTotalLgAtk(){
		return totalLgAttk;
	}
	public int GetTotalDef(){
		return totalDef;
	}
	public int GetRarity(){
		return rarity;
	}
	public string GetCardName(){
		return name;
	}
	public void SetCardID(int num){
		CardID = num;
	}
	/// <summary>
	/// This string overload sets CardOrigID, not the numeric CardID.
	/// </summary>
	public void SetCardID(string text){
		CardOrigID = text;
	}
	public void SetExpansionID(string text){
		expansionid = text;
	}
	public void SetNumberCards(bool value){
		NumberCards = value;
	}
	public void SetCardNumber(bool value){
		CardNumber.SetActive (value);
	}
	public void AddCardCount(){
		cardInUse++;
	}
	public void SubtractCardCount(){
		cardInUse--;
	}
	public void SetCardCount(int value){
		cardInUse = value;
	}
	public int GetCardCount(){
		return cardInUse;
	}

	/// <summary>
	/// Returns 10 sprites in a fixed order. The four side type icons come first (top, right,
	/// bottom, left), then the four value sprites in the same order, then the skill type icon and
	/// the rank icon. Callers must index by this position.
	/// </summary>
	public List<Sprite> GetCardSprites()
	{
		List<Sprite> CardDetailSprites = new List<Sprite> ();
		CardDetailSprites.Add (TopType.sprite);
		CardDetailSprites.Add (RightType.sprite);
		CardDetailSprites.Add (BottomType.sprite);
		CardDetailSprites.Add (LeftType.sprite);
		CardDetailSprites.Add (TopValue.sprite);
		CardDetailSprites.Add (RightValue.sprite);
		CardDetailSprites.Add (BottomValue.sprite);
		CardDetailSprites.Add (LeftValue.sprite);
		CardDetailSprites.Add (skillTypeIcon.sprite);
		CardDetailSprites.Add (Rarity2.sprite);


		return CardDetailSprites;
	}
	public void PaintNumbers(Color change)
	{
		NumberSelected.color = change;
	}

	/// <summary>
	/// Returns the name first and the skill text second. skillid stays -1 until Setup reads
	/// skill_id, and it is passed to GetSkill unchanged.
	/// </summary>
	public List<string> GetCardText()
	{
		List<string> CardDetailText = new List<string> ();
		CardDetailText.Add (name);
		CardDetailText.Add (all_SkillController.Skillcontroller.GetSkill (skillid).GetSkillText ());
		return CardDetailText;
	}

	public void ShowCardDetails(){
		deck_UIControllerN.UIController.ShowCardDetails (this);
	}
	/// <summary>
	/// The picture is looked up by CardOrigID. The frame and badge names are a path plus the rarity
	/// number: rarity 3 yields path + "3". The NumberofCardsText test uses Unity's object truth
	/// check, so it is false when the field is unassigned.
	/// </summary>
	private void SetIcon(){
		Icon.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("cardpictures", CardOrigID);
		if (NumberofCardsText) {
			Numberofcards = NumberofCardsText;
			NumberCards = true;
			hasNumber = true;
		}
		UpdateCardNumber ();
		RarityFrame.sprite = all_SpriteLoader.SpriteLoader.GetSprite("cardframes", all_GameConstants.GameConstants.GetIconPath (IconSprite.Frame) + rarity);
		HPFrame.sprite = all_SpriteLoader.SpriteLoader.GetSprite("icons", all_GameConstants.GameConstants.GetIconPath (IconSprite.HP) + rarity);
		CostFrame.sprite = all_SpriteLoader.SpriteLoader.GetSprite("icons", all_GameConstants.GameConstants.GetIconPath (IconSprite.Cost) + rarity);
		SkillFrame.sprite = all_SpriteLoader.SpriteLoader.GetSprite("icons", all_GameConstants.GameConstants.GetIconPath (IconSprite.Skill) + rarity);
		Rarity2.sprite = all_SpriteLoader.SpriteLoader.GetSprite("icons", all_GameConstants.GameConstants.GetIconPath (IconSprite.Rank_Icon) + rarity);
		if (CardType == CardGroups.CardDeck) {
			// Appends the multiplication sign to the DeckV path to get the "×" sprite placed
			// before the count.
			NumberofCardsX.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.DeckV) + "×");
		} else if (CardType == CardGroups.CardBuild && CardID != -1) {
			NumberofCardsX.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.DeckV) + "×");
			SetCardsLeft (deck_DeckBuilderController.controller.GetCardCountDeck (CardOrigID));
		}
	}

	//Deck and Build Functions
	void SetCardsSelected(int num){
		if (num > 0) {
			NumberSelected.gameObject.SetActive(true);
			NumberSelected.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.DeckB) + num);
		}
		else
		{
			NumberSelected.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Writes num into the ones image only. The tens image is neither set nor toggled here.
	/// </summary>
	void SetCardinDeck(int num)
	{
		NumberofCardsOnes.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.DeckV) + num);
	}
	/// <summary>
	/// Splits a count above 9 into two digit sprites: 23 gives ones "3" and tens "2". For 0 to 9
	/// the tens image is hidden.
	/// </summary>
	void SetCardsLeft(int num)
	{
		if (num > 9) {
			NumberofCardsTens.gameObject.SetActive (true);
			NumberofCardsOnes.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.CardsF) + num % 10);
			NumberofCardsTens.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.CardsF) + num / 10);
		} else {
			NumberofCardsTens.gameObject.SetActive (false);
			NumberofCardsOnes.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.CardsF) + num);
		}
	}

	//Assigns the Card Stat Values to the Correct Side
	private void SetTypes(){
		string type = all_GameConstants.GameConstants.GetIconPath (IconSprite.Status_Icon);

		TopType.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", type + toptype);
		BottomType.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", type + btmtype);
		LeftType.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", type + lefttype);
		RightType.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", type + rightype);

		TopValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", CheckTypeValue(toptype) + topvalue);
		BottomValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", CheckTypeValue(btmtype) + btmvalue);
		LeftValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", CheckTypeValue(lefttype) + leftvalue);
		RightValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", CheckTypeValue(rightype) + rightvalue);

		if (CardType == CardGroups.CardZoom) {
			LifeValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Green_L) + hp);
			CostValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Pink_L) + cost);
		} else {
			LifeValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Green_S) + hp);
			CostValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Pink_S) + cost);
		}
	}

	//Sets the Details when the Card is being Zoomed In
	private void SetSubDetails(){
		CardName.text = name;
		if (SkillIcon != null) {
			SkillText.text = all_SkillController.Skillcontroller.GetSkill (skillid).GetSkillText ();
		}
		if (totalStAttk == 0) {
						subDetailOFF [0].SetActive (true);
				} else {
						subDetailOFF [0].SetActive (false);
				}
				if (totalLgAttk == 0) {
						subDetailOFF [1].SetActive (true);
				} else {
						subDetailOFF [1].SetActive (false);
				}
				if (totalDef == 0) {
						subDetailOFF [2].SetActive (true);
				} else {
						subDetailOFF [2].SetActive (false);
				}
				
				StAttk.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Red_S) + totalStAttk);
				LgAttk.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Purple_S) + totalLgAttk);
				Def.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Blue_S) + totalDef);
				CardHP.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Green_S) + hp);
				UserHP.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Pink_S) + cost);
		if (Rarity != null) {
			Rarity.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", all_GameConstants.GameConstants.GetIconPath (IconSprite.Rank_Icon) + rarity);
			RarityZoom.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("icons", all_GameConstants.GameConstants.GetIconPath (IconSprite.Rank_Icon) + rarity);
			CardNameZoom.text = name;
			// Concatenation turns a missing description or a missing first appearance into empty
			// text, leaving only the blank-line separator.
			DescriptionText.text = descriptionString + "\n\n" + firstappearanceString;
		}
	}

	//Used for Value Checking of the Cards
	private int SetTypeValue(int num)
	{
		switch(num)
		{
		case -1: return -1;
		case 0: return atk;
		case 1: return atk;
		case 2: return def;
		case 3: return heal;
		}
		return 0;
	}
	//Check to see which Number Sprite will be called
	private string CheckTypeValue(int type)
	{
		string returnstr = string.Empty;

		if (CardType == CardGroups.CardZoom  || CardType == CardGroups.CardPack) {
			switch (type) {
			case 0:
				return all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Red_L);
			case 1:
				return all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Purple_L);
			case 2:
				return all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Blue_L);
			}
		} else {
			switch (type) {
			case 0:
				return all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Red_S);
			case 1:
				return all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Purple_S);
			case 2:
				return all_GameConstants.GameConstants.GetNumberPath (NumbersSprite.Blue_S);
			}
		}
		return returnstr;
	}

	/// <summary>
	/// Adds a side's value to the total for its type. Top type 0 with value 3 and left type 0 with
	/// value 2 give totalStAttk 5. Types other than 0, 1 and 2 add nothing.
	/// </summary>
	private void SetTotalValues(int type, int value){
		switch (type) {
		case 0: //Short Range
			totalStAttk += value;
			break;
		case 1://Long Range
			totalLgAttk += value;
			break;
		case 2://Defense
			totalDef += value;
			break;
		}
	}

	//Checks the Values and makes sure its not a -1 on the real value
	private int CheckNumValue(int num){
		if (num == 0) {
			return -1;
		}else
			return num;
	}

	/// <summary>
	/// Types -1 and unknown values give white, 0 and 1 give a light red, and 2 gives a light blue.
	/// </summary>
	private Color SetColor(int num){
		Color shortRange = new Color (1f, 0.5f, 0.5f, 1f);
		Color longRange = new Color (0.5f, 0.5f, 1f, 1f);
		switch (num) {
		case -1:
			return Color.white;
		case 0:
			return shortRange;
		case 1:
			return shortRange;
		case 2:
			return longRange;
		}
		return Color.white;
	}

	/// <summary>
	/// A missing key leaves its field as it was. card_id is parsed by dropping its first two
	/// characters: "AB0012" gives CardID 12. Substring throws on an id shorter than 2, and Convert
	/// throws if the rest is not numeric. Numeric fields go through Convert.ToInt32, so boxed
	/// longs, doubles or numeric strings are all accepted.
	/// </summary>
	public void Setup(Dictionary<string,object> cardinfo)
	{
		object var = null;
		string cardIdString;
		string CardPath = all_GameConstants.GameConstants.GetNamePath ();
		string DescriptionPath = all_GameConstants.GameConstants.GetDescriptionPath ();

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
			name = var.ToString ();
		}
		if (cardinfo.TryGetValue ("hp_value", out var)) {
			var = cardinfo ["hp_value"];
			var = System.Convert.ToInt32 (var);
			hp = (int)var;
		}
		if (cardinfo.TryGetValue ("cost", out var)) {
			var = cardinfo ["cost"];
			var = System.Convert.ToInt32 (var);
			cost = (int)var;
		}
		if (cardinfo.TryGetValue ("rarity", out var)) {
			var = cardinfo ["rarity"];
			var = System.Convert.ToInt32 (var);
			rarity = (int)var;
		}
		if (cardinfo.TryGetValue ("skill_id", out var)) {
			var = cardinfo ["skill_id"];
			var = System.Convert.ToInt32 (var);
			skillid = (int)var;
		}
		
		if (cardinfo.TryGetValue ("top_value", out var)) {
			var = cardinfo["top_value"];
			topvalue = System.Convert.ToInt32(var);
		}
		if (cardinfo.TryGetValue ("left_value", out var)) {
			var = cardinfo["left_value"];
			leftvalue = System.Convert.ToInt32(var);
		}
		if (cardinfo.TryGetValue ("right_value", out var)) {
			var = cardinfo["right_value"];
			rightvalue = System.Convert.ToInt32(var);
		}
		if (cardinfo.TryGetValue ("down_value", out var)) {
			var = cardinfo["down_value"];
			btmvalue = System.Convert.ToInt32(var);
		}
		
		if (cardinfo.TryGetValue ("top_type", out var)) {
			var = cardinfo["top_type"];
			toptype = System.Convert.ToInt32(var);
		}	
		if (cardinfo.TryGetValue ("left_type", out var)) {
			var = cardinfo["left_type"];
			lefttype = System.Convert.ToInt32(var);
		}
		if (cardinfo.TryGetValue ("right_type", out var)) {
			var = cardinfo["right_type"];
			rightype = System.Convert.ToInt32(var);
		}
		if (cardinfo.TryGetValue ("down_type", out var)) {
			var = cardinfo["down_type"];
			btmtype = System.Convert.ToInt32(var);
		}
		
		if (cardinfo.TryGetValue("card_desc", out var)) {
			var = cardinfo["card_desc"];
			descriptionString = var.ToString();
		}
		if (cardinfo.TryGetValue("first_appearance", out var)) {
			var = cardinfo["first_appearance"];
			// The prefix is added only when first_appearance exists. Otherwise the field keeps its
			// earlier value.
			firstappearanceString = "1st Appeared: ";
			firstappearanceString += var.ToString();
		}
		// The totals are cleared first so that calling Setup again does not add onto the previous
		// card's sums.
		totalStAttk = 0;
		totalDef = 0;
		totalLgAttk = 0;
		SetTotalValues (toptype, topvalue);
		SetTotalValues (btmtype, btmvalue);
		SetTotalValues (lefttype, leftvalue);
		SetTotalValues (rightype, rightvalue);
		
		// cardInUse must be zeroed before SetIcon, because SetIcon calls UpdateCardNumber, which
		// reads it.
		SetCardCount (0);
		SetIcon ();
		SetTypes ();
		if (CardType == CardGroups.CardZoom) {
			SetSubDetails ();
		}
	}

}
