/// <summary>
/// Menu screens numbered from MainMenu at 0 to Presents at 22; Invalid is listed last but is
/// explicitly -1.
/// </summary>
public enum Menus
{
	MainMenu,
	GameModes,
	Options,
	Shop,
	Deckbuilder,
	Profile,
	AvatarSelection,
	Login,
	Loading,
	Quit,
	CustomerSupport,
	SinglePlayer,
	Leaderboards,
	CoinShop,
	MessageList,
	FriendList,
	MenuList,
	NewsList,
	CardCollection,
	PvPArena,
	FriendMatches,
	TermsConditions,
	Presents,
	Invalid = -1
}
