/// <summary>
/// Button layout of a deck builder message panel. Callers cast it to int and pass it to
/// deck_DeckBuilderController.ShowMessage, which uses it as the index of the warning prefab, so OK
/// is 0: the plain notice with a single confirm button.
/// </summary>
public enum BasicButton
{
	OK = 0
}
