/// <summary>
/// States an AI can be in; Invalid is -1, so Mulligan is the default 0.
/// </summary>
public enum AiState
{
	Invalid = -1,
	Mulligan,
	UseSpells,
	UseSkill,
	Attack,
	PlaceBattlefieldCard,
	Discard
}
