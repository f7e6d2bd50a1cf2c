/// <summary>
/// Warning prefabs of the deck builder. Callers cast a member to int and use it as an index into
/// deck_UIController's WarnMssg array. MAX1 is the first entry, the "deck is full" warning.
/// </summary>
public enum deck_Messages
{
	MAX1 = 0
}
