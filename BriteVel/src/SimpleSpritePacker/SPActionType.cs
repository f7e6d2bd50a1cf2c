/*
 * Serializable enum that lists two sprite actions, adding and removing.
 */
namespace SimpleSpritePacker
{
	[System.Serializable]
	public enum SPActionType
	{
		Sprite_Add,
		Sprite_Remove
	}
}
