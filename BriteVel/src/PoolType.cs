/// <summary>
/// Pool keys used by the battlefield card. Callers cast a member to int and pass it to
/// ObjectPool.GetInstance, and the pool is keyed by the int value of ObjectType, so each member
/// carries the value of the ObjectType entry it stands for.
/// </summary>
public enum PoolType
{
	/// <summary>ObjectType.DescriptionBox.</summary>
	CardDesc = 11,
	/// <summary>ObjectType.SummonParticles.</summary>
	SummonPart = 12,
	/// <summary>ObjectType.DefeatParticles.</summary>
	DefeatPart = 13,
	/// <summary>ObjectType.DescriptionBox2, the box shown for a temporary skill.</summary>
	TempCardDesc = 14
}
