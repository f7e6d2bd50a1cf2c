
/*
 * Command codes from Invalid at -1 up to StartGame at 16, plus skill and chat enums that hold only
 * Invalid.
 */
namespace PhotonCommunication
{
	public enum Photon_Command
	{
		Invalid = -1,
		GetUserData,
		GetOpponentData,
		CreateRanked,
		CreateUnranked,
		CreateTournament,
		PrepareMatch,

		JoinRoom, // 6

		PlaceCardBattlefield, // 7
		PlaceCardSkill,

		Attack, // 9
		UseSkill,

		EndTurn,
		Chat,

		DrawCard,

		GameOver,

		Mulligan,
		StartGame
	}

	public enum Photon_Skill
	{
		Invalid = -1,
	}

	public enum Photon_Chat
	{
		Invalid = -1,
	}
}
