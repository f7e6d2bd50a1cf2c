/// <summary>
/// Menu UI screens; Invalid is -1, so StartScreen is the default 0.
/// </summary>
public enum MenuUI
{
	Invalid = -1,
	StartScreen,
	RegistrationCanvas,
	OptionsMenu
}
