/// <summary>
/// Card filter fields; All is 6 and Invalid is listed last at 7.
/// </summary>
public enum FilterType
{
	HP,
	Cost,
	Attack,
	LongAttack,
	Defence,
	Rarity,
	All,
	Invalid
}
