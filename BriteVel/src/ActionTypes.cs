/*
 * Kinds of battle action; Invalid is 0, the others are numbered by position.
 */
using System;

[Serializable]
public enum ActionTypes
{
	Invalid,
	DestroyCard,
	DestroyCards,
	AttackCardAttacker,
	AttackCardSupporter,
	TryAttackPlayer,
	AttackPlayer,
	Skill,
	PlaceCard,
	DrawCard,
	PreEndTurn,
	EndTurn,
	ReorderBfCards,
	UserActionTick
}
