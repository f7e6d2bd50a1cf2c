/// <summary>
/// Number sprite sets, numbered by position from Red_S at 0.
/// </summary>
public enum NumbersSprite
{
	Red_S,
	Red_L,
	Blue_S,
	Blue_L,
	Purple_S,
	Purple_L,
	Green_S,
	Green_L,
	Pink_S,
	Pink_L,
	Black_S,
	Stage,
	Silver,
	DigitalNum,
	Cards,
	CardsF,
	DeckV,
	DeckB
}
