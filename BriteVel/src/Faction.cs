/// <summary>
/// Factions numbered 1 to 4; no member has the default value 0.
/// </summary>
public enum Faction
{
	Invalid = -1,
	KingsSyndicate9 = 1,
	OrderOfTheBurningFeather,
	MinistryOfScience,
	GearworkRevolution
}
