/// <summary>
/// Sort directions; Invalid is listed last with value 2, and Ascending is 0.
/// </summary>
public enum FilterOrder
{
	Ascending,
	Descending,
	Invalid
}
