/// <summary>
/// Eight lowercase sprite bundle names, numbered implicitly from battlefield2 at 0.
/// </summary>
public enum SpriteBundleName
{
	battlefield2,
	cardframes,
	cardpictures,
	icons,
	numbers,
	skills,
	charactersprites,
	backgroundsprites
}
