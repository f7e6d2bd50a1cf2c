/// <summary>
/// Battlefield area kinds; None is 0, the default for unset values.
/// </summary>
public enum AreaType
{
	None,
	AttackerArea,
	SupporterArea
}
