/// <summary>
/// Card ticket rarities; Invalid is -1, then Uncommon 0 through SuperRare 2.
/// </summary>
public enum CardTicketRarity
{
	Invalid = -1,
	Uncommon,
	Rare,
	SuperRare
}
