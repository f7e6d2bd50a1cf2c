/// <summary>
/// Player actions that may be permitted; None is the default 0.
/// </summary>
public enum AllowedAction
{
	None,
	Tap,
	DragSkill,
	UseSkill,
	DragHandCard,
	Attack,
	PlaceBattleCard,
	PlaceSkill,
	ReadSkillInfo,
	EndTurn
}
