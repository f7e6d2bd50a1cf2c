/*
 * Groups the game's shared enumerations as nested types of one class: directions, card rarity,
 * chat, event and skill kinds, message origin, card stats, the skill list, game-over reasons and
 * card states. The class holds nothing but these enums. Most of them reserve -1 for an invalid or
 * empty value and number the rest upward from 0. Protocol and ResponseData use EventOrigin from
 * here, and the GameOver request uses the GameOver enum.
 */
using NorriFen;

namespace TezukaProtocol.Common
{
    public class TezukaEvents
    {
        #region Direction - enum

        /// <summary>
        /// Disabled is -1, so MeleeAttack is 0, RangeAttack 1, Defend 2 and Heal 3.
        /// </summary>
        public enum directionTypes
        {
            Disabled = (-1),
            MeleeAttack,
            RangeAttack,
            Defend,
            Heal,
        }

        /// <summary>
        /// None is -1, and the four facings run 0 to 3 in the order Up, Right, Down, Left.
        /// </summary>
        public enum Directions
        {
            None = -1,
            Up,
            Right,
            Down,
            Left
        }

        #endregion

        #region cardRarityTypes - enum

        /// <summary>
        /// No explicit values, so Common is 0 and SuperRare is 3.
        /// </summary>
        public enum cardRarityTypes : int
        {
            Common,
            Uncommon,
            Rare,
            SuperRare
        }

        #endregion

        #region ChatType - enum

        public enum Chat
        {
            Invalid = -1,

        }

        #endregion
        #region EventType - enum

        public enum SkillType
        {
            None = -1,
            PlayerSkill,
            CardSkill
        }

        /// <summary>
        /// PlaceCardBattlefield is pinned to 0 and the rest follow in order, so Attack is 2 and
        /// GameOver is 7.
        /// </summary>
        public enum Events
        {
            Invalid = -1,

            PlaceCardBattlefield = 0,
            PlaceCardSkill,
            Attack,
            UseSkill,
            EndTurn,
            Chat,
            DrawCard,
            GameOver
        }

        /// <summary>
        /// Protocol.Serialize stores this as the first header entry of each message; Invalied is
        /// -1, Client 0 and Server 1.
        /// </summary>
        public enum EventOrigin : int
        {
            Invalied = -1,
            Client = 0,
            Server,

        }
        #endregion

        #region CardStats - enum

        /// <summary>
        /// Attack is pinned to 0, so Hp, the last member, is 6.
        /// </summary>
        public enum CardStats
        {
            Attack = 0,
            Defence,
            Heal,
            RangeAttack,
            MeleeAttack,
            Freeze,
            Hp
        }

        #endregion

        #region SkillType - enum

        /// <summary>
        /// Values are implicit, so each skill's number is its position: StrikePlatform is 0,
        /// LowerAttack 1 and SpearShatter, the 61st member, 60. Inserting a member renumbers every
        /// member after it.
        /// </summary>
        public enum Skills
        {
            StrikePlatform,
            LowerAttack,
            SituationalAwareness,
            CripplingBlow,
            Mortar,
            CryogenicStasis,
            StrikePackage,
            StructuralCollapse,
            TeslaShield,
            MaterialReplacement,
            Sniper,
            HealingNanobots,
            TissueRecombinator,
            MatterTeleportation,
            RotateLeft,
            RotateRight,
            GearBreak,
            DrawCard,
            PowerSurge,
            CarpetBomb,
            DroneStrike,
            CybortAssassin,
            HandChange,
            MagmaField,
            PowerBanke,
            EmergencySupply,
            HealingPond,
            WeaponGrip,
            EnergyTransmitter,
            ReversedMechanics,
            ColdBreeze,
            VenomField,
            LightningBold,
            BloodParasite,
            FieldBubble,
            StealthCamouflage,
            HiNoTorisTouch,
            InverseThePoles,
            ChangeParadigm,
            CallTheBots,
            Reinforce,
            OverloadedCannon,
            Recharge,
            RoboticMinion,
            PowerOfKnowledge,
            Summon,
            PerfectBrainstorm,
            Mindblow,
            Saber,
            BringUnder,
            HighPrecision,
            CollectiveConfusion,
            UncontrollableUrge,
            EvilPact,
            DefenRights,
            SuperRecovery,
            Corruption,
            Fulfilment,
            SmashAndRecycle,
            SurvivalOfTheFittest,
            SpearShatter

        }


        #endregion

        #region GameOver - enum
        
        /// <summary>
        /// Surrender is 0, ByDeath 1 and OutOfCards 2.
        /// </summary>
        public enum GameOver
        {
            Invalid = -1,
            Surrender,
            ByDeath,
            OutOfCards
        }

        #endregion

        #region Card - state

        /// <summary>
        /// Invalid is -1, Nothing 0, and Destroyed, the last member, 4.
        /// </summary>
        public enum CardState
        {
            Invalid = -1,
            Nothing,
            Attacked,
            RangeAttacked,
            Defended,
            Destroyed
        }

        #endregion

    }
}
