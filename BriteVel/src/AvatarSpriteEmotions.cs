/// <summary>
/// Avatar sprite emotions; Invalid comes first, so it has the value 0.
/// </summary>
public enum AvatarSpriteEmotions
{
	Invalid,
	Default,
	Happy,
	Sad,
	Mad
}
