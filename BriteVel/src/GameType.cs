/// <summary>
/// Match kinds; Invalid is -1, so SinglePlayer is the default 0.
/// </summary>
public enum GameType
{
	Invalid = -1,
	SinglePlayer,
	Ranked,
	Unranked,
	Tournament,
	Event,
	Replay
}
