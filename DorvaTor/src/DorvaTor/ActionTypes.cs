/*
 * Enumerates action kinds; Invalid is 0, so default(ActionTypes) is Invalid.
 */
namespace DorvaTor
{
    [System.Serializable]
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

        /// <summary>
        /// Values follow declaration order, so inserting a member above here renumbers every later
        /// one.
        /// </summary>
        ReorderBfCards,
        UserActionTick,
    }
}
