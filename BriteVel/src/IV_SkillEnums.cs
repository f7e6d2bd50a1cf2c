/// <summary>
/// Skill enums for what a skill does, which targets it may take and which game event triggers it,
/// each with an Invalid or None value of -1. Every member carries an explicit number, so reordering
/// lines keeps the values the same, while changing a number changes the value.
/// </summary>
public enum SkillType
{
    None = -1,
    SingleBuff = 0,
    GroupBuff = 1,
    SingleDebuff = 2,
    GroupDebuff = 3,
    SingleMixDeBuff = 4,
    GroupMixDeBuff = 5,
    DirectDamage = 6,
    DestroyCard = 7,
    ZoneDamage = 8,
    Stun = 9,
    Heal = 10,
    PlayerHeal = 11,
    DrawCard = 12,
    ChargeUp = 13,
    ChargeDown = 14,
    AttAgain = 15,
    SummmonMinion = 16,
    QuantumUp =17,
    QuantumDown = 18
}

public enum TargetType
{
    Anywhere = 0,
    AnyCharacterOnPlay = 1,
    AnyUnitOnPlay = 2,

    OwnSoldierUnitOnPlay = 3,

    AnyZone = 4,

    Himself = 5,
    OwnZone = 6,
    OwnUnit = 7,
    EnemyZone = 8,

    MachineUnit = 9,
    OwnMachineUnitOnPlay = 10,

    /// <summary>
    /// Invalid is declared last but still has -1 through its explicit value.
    /// </summary>
    Invalid = -1
}

[System.Serializable]
public enum SkillEventType
{
	Invalid = -1,
	UnitDied = 0,
	OwnNumberOfQuantum = 1,
	CardPlacedInOwnSupport = 2,
	OwnTurnEnd = 3,
	EndTurn = 4,
	DrawCard = 5,
	PlaceCard = 6,
	AttackAttacker = 7,
	AttackSupporter = 8,
	AttackPlayer = 9,
	DestroyCard = 10,
	Skill = 11,
	EndTurnDestroyCard = 12,
	PlayerUsesGear = 13,
	EnemyUnitSummonOrPlaced = 14,
	BioSerumUnit = 15,
	CardHealthChange = 16,
	UnitSummoned = 17,
	CardDoesDamage = 18,
	NumberOfUnitsInPlay = 19
}
