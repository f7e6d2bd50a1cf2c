/// <summary>
/// Character identifiers with explicit values, so reordering the members keeps their numbers.
/// </summary>
public enum Characters
{
	Invalid = -99,
	Unknown = 99,
	PlayerName = 0,
	Atlas = 1,
	Atom = 2,
	OtherAtlas = 3,
	OtherAstro = 4,
	Astro = 10,
	Koichi = 11,
	DrOchanomizu = 12,
	Uran = 13
}
