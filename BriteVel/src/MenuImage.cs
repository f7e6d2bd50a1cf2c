/// <summary>
/// Menu image slots, numbered by position from searchingbar at 0.
/// </summary>
public enum MenuImage
{
	searchingbar,
	RankImage,
	RankBar,
	StagePrizeHundreds,
	StagePrizeTens,
	StagePrizeOnes,
	StageBattles
}
