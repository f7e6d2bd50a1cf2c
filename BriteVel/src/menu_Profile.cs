/*
 * Shows the name, match record, win percentage and rank sprite of the local or the opponent
 * player, chosen by the Player flag, and tints the panel through SetColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_Profile : MonoBehaviour
{
	public bool Player;
	public Image ProfileImage;
	public Image ProfileBG;
	public Text Username;
	public Text WinLoseStats;
	public Text WinLoseRatio;
	public Text[] DeckTypeRatio;
	public Image Friend;
	public Image Rank;
	public Image Frame;

	all_Player Targetplayer;
	private Color TempColor;

	void Start ()
	{
		SetupProfile();
	}

	void OnEnable ()
	{
		SetupProfile();
	}

	/// <summary>
	/// Called from both OnEnable and Start, so the first activation fills the panel twice, and each
	/// later re-enable refreshes it.
	/// </summary>
	void SetupProfile()
	{
		if(Player)
		Targetplayer = all_PlayerController.localPlayer;
		else Targetplayer = all_PlayerController.opponentPlayer;

		Username.text = Targetplayer.GetUsername();
		// With 7 wins and 3 losses this reads "10M 7W 3L".
		WinLoseStats.text = (Targetplayer.GetUserTotalWins() + Targetplayer.GetUserTotalLooses()) + "M " + Targetplayer.GetUserTotalWins() + "W "+Targetplayer.GetUserTotalLooses() + "L";
		WinLoseRatio.text = Targetplayer.GetWinLoseRatio() + "%";
		Rank.sprite = all_GameConstants.GameConstants.GetAiRank(Targetplayer.GetUserRank());


	}


	public void FriendMatch()
	{
		Friend.gameObject.SetActive(false);
	}


    public void SetColor(Color value)
    {
    	ProfileBG.color 		= value;
    	ProfileImage.color 		= value;
		// Text stays black but takes the alpha of value, so a fade dims the text without tinting
		// it.
		TempColor 				= Color.black ;
		TempColor.a             = value.a;
		Username.color 			= TempColor;
		WinLoseStats.color 		= TempColor;
		Rank.color 				= value;
		Frame.color 			= value;

    }

}
