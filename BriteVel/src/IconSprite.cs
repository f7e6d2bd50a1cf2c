/// <summary>
/// Icon sprite kinds, numbered by position from Status_Icon at 0.
/// </summary>
public enum IconSprite
{
	Status_Icon,
	Rank_Icon,
	Cost,
	HP,
	Skill,
	Frame
}
