/// <summary>
/// Box placement positions; Invalid is -1, so Above is the default 0.
/// </summary>
public enum BoxPosition
{
	Invalid = -1,
	Above,
	Below,
	Right,
	Left,
	UpperRight,
	LowerRight,
	UpperLeft,
	LowerLeft,
	Oddnumber,
	Evennumber
}
