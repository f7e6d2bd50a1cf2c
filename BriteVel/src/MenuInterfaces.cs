/// <summary>
/// Menu UI element keys numbered by position from 0; names shared with MenuText and MenuImage carry
/// different values here, so casting between these enums yields different members.
/// </summary>
public enum MenuInterfaces
{
	enteredUsername,
	enteredPassword,
	enteredEmailAddress,
	musicVolumeSlider,
	soundVolumeSlider,
	musicMuteToggle,
	soundMuteToggle,
	enteredTitle,
	enteredDescription,
	enteredCategory,
	placeholderDescription,
	statusText,
	userNameText,
	stopServerBtn,
	statusTextObject,
	waitingPanel,
	searchingbar,
	hintText,
	RankImage,
	RankBar,
	MenuGameobjectCanvas,
	EnemyProfile,
	StageName,
	StageDescription,
	StageCleared,
	StageSelection,
	cardIcon,
	timeLeft,
	MenuOpenButton,
	MenuCloseButton
}
