/// <summary>
/// Match phases; FactionPhase is -1, so Start is the default 0.
/// </summary>
public enum GameStates
{
	FactionPhase = -1,
	Start,
	FirstDrawPhase,
	Mulligan,
	EnergyPhase,
	DrawPhase,
	DiscardPhase,
	MainPhase,
	EndGame
}
