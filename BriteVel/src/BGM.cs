/// <summary>
/// Background music tracks, numbered by position from Battle at 0.
/// </summary>
public enum BGM
{
	Battle,
	Deckbuilder,
	MatchMaking,
	MainMenu,
	Shop,
	DeckSelection
}
