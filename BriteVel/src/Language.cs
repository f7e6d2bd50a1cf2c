/// <summary>
/// Supported languages; Invalid is listed last at 3, and English is the default 0.
/// </summary>
public enum Language
{
	English,
	Japanese,
	German,
	Invalid
}
