using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the leaderboard, taken from object pool 4 (ObjectType.Ranking). The menu sets
/// Position, 1 for the top row, and then calls LoadRank to fill the row from the ranking
/// controller.
/// </summary>
public class menu_LoadRank : MonoBehaviour
{
	public Text positionText;
	public Text userNameText;
	public Text pointsText;
	public Image rankImage;

	/// <summary>
	/// Place in the leaderboard, counted from 1.
	/// </summary>
	public int Position { get; set; }

	/// <summary>
	/// Reads entry Position - 1 of the ranking list. A position with no entry comes back with
	/// position 0, and the row is hidden; otherwise the row is shown with the entry's place, name,
	/// points and rank badge.
	/// </summary>
	public void LoadRank()
	{
		RanklistUser user = menu_RankingController.Rankingcontroller.GetRankList(Position - 1);

		if (user.getPosition() == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		positionText.text = user.getPosition().ToString();
		userNameText.text = user.getUser();
		pointsText.text = user.getPoints().ToString();
		rankImage.sprite = all_GameConstants.GameConstants.GetAiRank(user.getRank());
	}
}
