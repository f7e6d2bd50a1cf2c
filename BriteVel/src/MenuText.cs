/// <summary>
/// Menu text keys numbered by position; CurLang_Tablet and CurLang_Phone come last, at 13 and 14.
/// </summary>
public enum MenuText
{
	statusText,
	userNameText,
	hintText,
	StageName,
	StageDescription,
	timeLeft,
	enteredUsername,
	enteredPassword,
	enteredEmailAddress,
	enteredTitle,
	enteredDescription,
	enteredCategory,
	placeholderDescription,
	CurLang_Tablet,
	CurLang_Phone
}
