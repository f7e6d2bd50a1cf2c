/// <summary>
/// Card display groups; Invalid is -1, so CardCollection is the default 0.
/// </summary>
public enum CardGroups
{
	Invalid = -1,
	CardCollection,
	CardDeck,
	CardBuild,
	CardShop,
	CardZoom,
	CardPack
}
