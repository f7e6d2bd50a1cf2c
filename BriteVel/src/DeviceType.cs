/// <summary>
/// Device kinds; Invalid is -1, then Phone 0, Tablet 1 and PC 2.
/// </summary>
public enum DeviceType
{
	Invalid = -1,
	Phone,
	Tablet,
	PC
}
