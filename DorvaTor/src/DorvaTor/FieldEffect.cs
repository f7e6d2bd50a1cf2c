/*
 * Lists field effects: None is -1, Burning 0, Frozen 1, so default(FieldEffect) is Burning.
 */
namespace DorvaTor
{
    [System.Serializable]
    public enum FieldEffect
    {
        None = -1,
        Burning,
        Frozen,
    }
}
