// Second copies of types that stand, fuller, elsewhere in src: RotationDirection (IV_EnumManager.cs),
// Menus (Menus.cs) and RanklistUser (all_Classes.cs). Moved here from all_GameObjectUtils.cs,
// MenuEntry.cs and menu_RankingController.cs and kept out of the build (see README).

public enum RotationDirection
{
    Forward,
    Backward,
    Left,
    Right
}

public enum Menus {
	MainMenu,
	Settings,
	Profile,
	Deck,
    SinglePlayer,
    Arena,
    Match,
    PausePanel,
    Invalid
}

public struct RanklistUser
{
	private string user;
	private int rank;
	private int points;
	private int position;

	public RanklistUser(string _user, int _rank, int _points, int _position)
	{
		user = _user;
		rank = _rank;
		points = _points;
		position = _position;
	}

	public string getUser() { return this.user; }
	public int getRank() {return this.rank;}
	public int getPoints() {return this.points;}
	public int getPosition() {return this.position;}
}
