namespace TezukaEffects
{
	/// <summary>
	/// Fixed objects a skill can aim at instead of a card. Callers cast a member to int and store
	/// it as the skill struct's objectiveObjectID, so each value is the id that
	/// match_FieldController.GetObjectByObjectID maps to that object: -100 and -101 are the two
	/// avatars, -200 to -203 the four rows. PLAYER is the local player's side and ENEMY the
	/// opponent's (the AI's own side, when the AI picks the target).
	/// </summary>
	public enum SkillObjective
	{
		CENTER_CARD_HERO = -100,
		CENTER_CARD_HERO_ENEMY = -101,
		TARGETLINE_ATTACKERPLAYER = -200,
		TARGETLINE_SUPPORTERPLAYER = -201,
		TARGETLINE_ATTACKERENEMY = -202,
		TARGETLINE_SUPPORTERENEMY = -203
	}
}
