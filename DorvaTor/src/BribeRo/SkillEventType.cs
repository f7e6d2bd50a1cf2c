/*
 * Enumerates skill event kinds; Invalid is -1, so UnitDied is 0 and default(SkillEventType) is
 * UnitDied, not Invalid.
 */
namespace BribeRo
{
    [System.Serializable]
    public enum SkillEventType
    {
        Invalid = -1,

        UnitDied,
        CardDamaged,
        EndTurn,
        DrawCard,
        AttackAttacker,
        AttackSupporter,
        AttackPlayer,

        PlaceCard,
        Skill,
        Artefact,

        DestroyCard,
    }
}
