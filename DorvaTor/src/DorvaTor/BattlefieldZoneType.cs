/*
 * Names two battlefield zones, Attacker 0 and Supporter 1, with Invalid at -1.
 */
namespace DorvaTor
{
    [System.Serializable]
    public enum BattlefieldZoneType
    {
        Invalid = -1,
        Attacker,
        Supporter,
    }
}
