/*
 * Enumerates target kinds; Invalid comes last with value 7, while default(TargetType) is Anywhere,
 * value 0.
 */
namespace BribeRo
{
    [System.Serializable]
    public enum TargetType
    {
        Anywhere,

        AnyCharacterOnPlay,
        AnyUnitOnPlay,

        OwnSoldierUnitOnPlay,

        AnyZone,    //  for AOE skill

        Himself,

        OwnZone,

        Invalid,
    }
}
