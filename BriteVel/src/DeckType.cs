/// <summary>
/// Deck kinds; None is -1, so Juggernaut takes the default 0.
/// </summary>
public enum DeckType
{
	None = -1,
	Juggernaut,
	Strategem,
	Gear,
	Sabotage
}
