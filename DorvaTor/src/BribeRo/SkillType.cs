/*
 * Enumerates skill kinds, marked serializable; None is -1 and the rest count up from 0 in
 * declaration order.
 */
namespace BribeRo
{
    [System.Serializable]
    public enum SkillType
    {
        None = -1,

        /// <summary>
        /// SingleBuff is 0, so a zero-initialized SkillType reads as SingleBuff rather than None.
        /// </summary>
        SingleBuff,
        GroupBuff,

        SingleDebuff,
        GroupDebuff,

        SingleMixDeBuff,
        GroupMixDeBuff,

        DirectDamage,
        DestroyCard,

        ZoneDamage,

        Stun,

        Heal,
        PlayerHeal,

        DrawCard,

        ChargeUp,
        ChargeDown,

        AttAgain,

        SummmonMinion,

        QuantumUp,
        QuantumDown,
    }
}
