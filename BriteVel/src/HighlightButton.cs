/// <summary>
/// Which deck builder drop area to highlight, passed as an int to
/// deck_DeckBuilderController.TurnOnHighlight. Dragging a card out of the collection highlights
/// area 0 (adding to the deck), so Remove, the area for cards dragged out of the deck, is 1.
/// </summary>
public enum HighlightButton
{
	Remove = 1
}
