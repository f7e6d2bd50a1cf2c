/// <summary>
/// Visual effect kinds; Invalid is -1, so AttackSpark is the default 0.
/// </summary>
public enum Effects
{
	Invalid = -1,
	AttackSpark,
	AttackSparkBlue,
	AttackSparkViolet,
	AttackHit,
	UnstoppableHit
}
