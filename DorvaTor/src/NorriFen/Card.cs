/*
 * Models one game card: its static data read from a string-keyed dictionary, its live stats as
 * origin and current pairs, its skills, and timed modifications that take effect at once and are
 * undone when a turn change reaches their end turn. SetupCard fills a card, then
 * RegisterEventHandler hooks it to the turn and field events of GameStateMachine and
 * FieldController. From then on each turn change readies the card for its owner, expires its mods
 * and feeds its gauge meter. Damage goes through DecreaseHealth. At zero health it removes the
 * card from the battlefield, builds shatter and destroy actions for OnDefeated listeners, sends
 * the card to the graveyard and unregisters its handlers. Stat changes and their reverts all pass
 * through the FilterTypes-based accessors, so a mod is undone by calling the opposite accessor
 * with the value it stored.
 */
using System.Collections.Generic;
using System;
using DorvaTor;
using RalriRa;
using BribeRo;
namespace NorriFen
{
    /// <summary>
    /// All card state is held in public fields, and the getter and setter methods below read and
    /// write those same fields, so a change made by either route is seen by both.
    /// </summary>
    [Serializable]
    public class Card
    {
        /// <summary>
        /// The values are fixed, so stored or sent ints map to the same members. Invalid (0) is
        /// what a card holds before SetupCard assigns a type.
        /// </summary>
        public enum CardType
        {
            Invalid = 0,
            HandCard = 1,
            Attacker = 2,
            Supporter = 3,
            Detailed = 4,
            SpellCard = 5,
            Battlefield = 6
        }

        /// <summary>
        /// Invalid is -1, so the int 0 maps to Summoned, not to an unset state.
        /// </summary>
        public enum PlacedType
        {
            Invalid = -1,
            Summoned = 0,
            Placed = 1,
            Moved = 2
        }

        /// <summary>
        /// Numbering starts at 1, so a 'faction' entry of 0 cast in SetupCard gives an unnamed
        /// Faction value, not Invalid.
        /// </summary>
        [Serializable]
        public enum Faction
        {
            Invalid = -1,
            KingsSyndicate9 = 1,
            OrderOfTheBurningFeather = 2,
            MinistryOfScience = 3,
            GearworkRevolution = 4
        }

        /// <summary>
        /// SetupCard matches these member names as text rather than casting numbers, so the numbers
        /// matter only to code that casts ints.
        /// </summary>
        [Serializable]
        public enum RaceType
        {
            None = -1,
            Soldier = 0,
            Machine = 1,
            Slug = 2,
            Beast = 3,
            Outlaw = 4,
            Demon = 5,
            BraveExplorer = 6
        }

        /// <summary>
        /// SetupCard casts the 'zone' entry straight to this enum. All (0) sits between None and
        /// the two concrete zones.
        /// </summary>
        [Serializable]
        public enum Zone
        {
            None = -1,
            All = 0,
            AttackZone = 1,
            SupportZone = 2
        }

        /// <summary>
        /// Held in cardOnlineState. That field has no initializer, so a new card holds Nothing (0),
        /// not Invalid.
        /// </summary>
        [Serializable]
        public enum CardState
        {
            Invalid = -1,
            Nothing = 0,
            Attacked = 1,
            RangeAttacked = 2,
            Defended = 3
        }
        /// <summary>
        /// Defaults to None. Every skill lookup below searches the cardSkills list, not this field.
        /// </summary>
        public CardSkillType cardSkill = CardSkillType.None;
        /// <summary>
        /// Summon, Defeat, Special and Support come from id entries carrying a real skill ID.
        /// Juggernaut, Halo, Camouflage, Flash, WorldChanger and Immortal come from '1' flags and
        /// are stored with skill ID 1.
        /// </summary>
        [Serializable]
        public enum CardSkillType
        {
            None = 0,
            Support = 1,
            Summon = 2,
            Defeat = 3,
            Special = 4,
            Construct = 5,
            Shatter = 6,
            Juggernaut = 7,
            Camouflage = 8,
            Flash = 9,
            Immortal = 10,
            WorldChanger = 11,
            Halo = 12,
        }
        
        /// <summary>
        /// No explicit values, so Common is 0 and Legend is 4, matching the int cast of the
        /// 'rarity' entry.
        /// </summary>
        [Serializable]
        public enum CardRarityTypes
        {
            Common,
            Uncommon,
            Rare,
            SuperRare,
            Legend
        }

        [Serializable]
        public enum CardSpecial
        {
            Invalid = -1
        }

        /// <summary>
        /// Only Invalid has a number; the rest count up from 0, so Greater is 0 and Equals is 4.
        /// </summary>
        [Serializable]
        public enum Equality
        {
            Invalid = -1,
            Greater,
            GreaterEquals,
            Less,
            LessEquals,
            Equals
        }

        /// <summary>
        /// Each stat has a current member and an 'origin' member. GetBaseValue maps both to the
        /// base value, and the write methods accept only the current ones.
        /// </summary>
        [Serializable]
        public enum FilterTypes
        {
            Invalid,
            HP,
            HPorigin,
            DMG,
            DMGorigin,
            COST,
            COSTorigin,
            GAUGEMETER,
            GAUGEMETERorigin,
            GAUGEMETERMAX,
            GAUGEMETERMAXorigin
        }

        /// <summary>
        /// Stored in CardMod entries. RevertMod maps each type to its undo step; None and
        /// CamouflageOnOff have no step there and are only removed.
        /// </summary>
        [Serializable]
        public enum CardModification
        {
            AttackUp = 0,
            AttackDown = 1,
            Stun = 2,
            HPtoOne = 3,
            NewOwner = 4,
            Cost = 5,
            Hp = 6,
            None = 7,
            CamouflageOnOff = 8
        }

        // Card info
        public string cardID;
        /// <summary>
        /// Set from 'sec_card_id' with its last six characters removed.
        /// </summary>
        public string cardSecID;
        /// <summary>
        /// Empty until SetupCard runs. OnTurnChanged compares it with the active player, and
        /// NewOwner mods change it and later restore it.
        /// </summary>
        public string cardOwnerID = string.Empty;
        /// <summary>
        /// -1 until SetCardObjectID is called. It serves as the target ID in reaction skill structs
        /// and as the key for lookups by object ID.
        /// </summary>
        public int cardObjectID = -1;
        public string cardname;
        public CardRarityTypes rarity = CardRarityTypes.Common;
        public RaceType race = RaceType.None;
        public CardSpecial special = CardSpecial.Invalid;
        public CardType cardType = CardType.Invalid;
        public PlacedType placedType = PlacedType.Invalid;

        public Faction faction = Faction.Invalid;
        public Zone allowedZone = Zone.None;

        /// <summary>
        /// Held as object; this class only stores it and hands it back through SetGameObjectRef and
        /// GetGameObject.
        /// </summary>
        public object gameObject;

        /// <summary>
        /// Online play state of the card.
        /// </summary>
        public CardState cardOnlineState;
        
        /// <summary>
        /// The active timed modifications. Each entry is reverted and dropped once a turn change
        /// reports a turn at or past its endTurn.
        /// </summary>
        public List<CardMod> cardModList = new List<CardMod>();
        /// <summary>
        /// Searched in order by skill type. Lookups return the first match, so when repeated setup
        /// adds a type twice, the earlier entry is the one found.
        /// </summary>
        public List<CardSkill> cardSkills = new List<CardSkill>();

        // List for event skills
        public List<EventSkill> eventSkills = new List<EventSkill>();

        /// <summary>
        /// The origin values hold the base stats from SetupCard, and the current values are what
        /// play reads and changes. currentMaxHealth starts equal to originHealth and nothing in
        /// this class changes it later.
        /// </summary>
        public int originHealth = 0;
        public int currentHealth = 0;
        public int currentMaxHealth = 0;

        public int originAttack = 0;
        public int currentAttack = 0;

        public int originCost = 0;
        public int currentCost = 0;

        /// <summary>
        /// The meter counts up toward currentGaugeMeterMax, and IsSkillReady compares the two.
        /// </summary>
        public int originGaugeMeterMax = 0;
        public int currentGaugeMeterMax = 0;
        public int currentGaugeMeter = 0;

        public int gameObjectInstanceID;

        public bool isArtefact = false;
        public bool doubleAttack = false;
        /// <summary>
        /// SetupCard sets this to true, and SetCardReady clears it whatever value it is given.
        /// </summary>
        public bool summonSickness = false;
        public bool readyToUse = false;
        public bool isReadyToDefend = false;
        /// <summary>
        /// Stun sets this, and it is cleared when the Stun mod is reverted.
        /// </summary>
        public bool stunned = false;
        public bool isInHand = false;
        public bool hasCost = false; // Cost of card can be reduced by some skill effect
        /// <summary>
        /// When true, OnCardDefeated makes no reaction for this card.
        /// </summary>
        public bool willBeDefeated = false; // Virtually deafeated card by shield skill etc.
        /// <summary>
        /// The health removed by SetHpToOne, which RevertSetHpToOne adds back. A later SetHpToOne
        /// call overwrites it.
        /// </summary>
        public int hpDifference;

        // Is card showing it's dead visuals during skill action. We need card to show value reducing etc. before it's gone from battlefield.
        public bool isCardDeadVisuals = false;

        /// <summary>
        /// Raised only from DecreaseHealth when health reaches zero. The list holds an optional
        /// shatter skill action followed by the destroy action.
        /// </summary>
        public delegate void onDefeated(List<UserAction> defeatActions, bool shatter);
        public event onDefeated OnDefeated;

        // Used for delegating information about defeated reactions. Used when card
        // has manual defeat reaction, like revive revenant.
        public delegate void onDefeatedReaction(List<UserAction> defeatReactions);
        // Event handler
        public event onDefeatedReaction OnDefeatedReaction;

        public SynetroVector3 position;

        #region EventHandlers

        /// <summary>
        /// Runs on every turn change, for either player, while the card is registered. Only the
        /// readying step depends on who is active.
        /// </summary>
        private void OnTurnChanged(string currentActivePlayer, int currentTurn)
        {
            // Check for active player, if the player is the card owner, set card ready to use

            if (currentActivePlayer == this.cardOwnerID)
            {
                // The card is readied only on its owner's turn; nothing here sets readyToUse back
                // to false on the other player's turn.
                SetCardReady(true);
            }

            // Check is there card mods to be erased at the start of owners turn
            CheckResetCardMod(currentTurn);

            // Check is card supporter with Support skill
            if ((this.cardType == CardType.Supporter) && HasCardSkill(CardSkillType.Support))
            {
                // This adds 1 on every turn change of both players. A Support supporter with gauge
                // max 3 and a meter at 0 is therefore ready after three turn changes.
                IncreaseValue(FilterTypes.GAUGEMETER, 1);
            }

            if (HasCardSkill(CardSkillType.Special))
            {
                // doubleAttack is set on each turn change while the Special skill ID is 24, and
                // this class never clears it.
                if (GetCardSkill(CardSkillType.Special).skillID == 24)
                {
                    doubleAttack = true;
                }
            }
        }

        private void OnCardPlaced(Card placedCard, BattlefieldZoneType zoneType)
        {
        }

        private void OnCardSummoned(Card placedCard, BattlefieldZoneType zoneType)
        {
        }

        private void OnStateChanged(GameStateMachine.GameStates gameState)
        {
        }

        /// <summary>
        /// The reaction depends only on this card's own state, not on which card was defeated.
        /// </summary>
        private void OnCardDefeated(Card defeatedCard)
        {
            // Some cards have skills that trigger when card is is defeated.
            if (!willBeDefeated && currentHealth > 0)
            {
                Debug.Log(cardname + " on card defeated reaction. Current health: " + currentHealth);

                // The same Special skill test that RegisterEventHandler makes is repeated here,
                // because the skill list can change after registration through RemoveCardSkill or
                // AddSkillType.
                if (HasCardSkill(CardSkillType.Special) && GetCardSkill(CardSkillType.Special).skillID == 26)
                {
                    // If vengeance, send reaction
                    if (OnDefeatedReaction != null)
                    {
                        // The skill targets this card through its object ID; the struct's other
                        // fields keep their defaults.
                        SkillStruct skillStruct = new SkillStruct();
                        skillStruct.skillID = 26;
                        skillStruct.objectiveObjectID = this.cardObjectID;

                        UserAction revengeAction = new UserAction(ActionTypes.Skill, new ActionParticipant(skillStruct), this.cardOwnerID, false);
                        // The snapshot reads the players at index 0 and 1, so GetPlayerList must
                        // hold at least two players when this runs.
                        revengeAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);

                        List<UserAction> defeatReactions = new List<UserAction>();
                        defeatReactions.Add(revengeAction);

                        OnDefeatedReaction(defeatReactions);
                    }

                    Debug.Log(cardname + "(ID: " + GetCardObjectID() + ") _currentAttack: " + currentAttack + " > " + (currentAttack + 1));
                    // The attack bonus applies even when no reaction listener is attached, once
                    // for each defeat event that passes the checks above.
                    currentAttack++;
                }
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Acts only when a game state machine exists; without one, the subscriptions and outside
        /// listeners are left as they are.
        /// </summary>
        public void UnregisterEventHandler()
        {
            if (GameStateMachine.gameStateMachine != null)
            {
                GameStateMachine.OnTurnChanged -= OnTurnChanged;
                GameStateMachine.OnStateChanged -= OnStateChanged;
                // Removing the field defeat handler depends on this card ID text, while
                // RegisterEventHandler adds it based on skill and card type.
                if (cardID == "FE0026")
                {
                    FieldController.controller.OnCardDefeated -= OnCardDefeated;
                }
                FieldController.controller.OnCardPlaced -= OnCardPlaced;
                // Both empty handlers are attached to the OnCardPlaced event; OnCardSummoned is
                // tied to no summon event here.
                FieldController.controller.OnCardPlaced -= OnCardSummoned;

                // Setting both events to null drops every outside listener, so a card registered
                // again later needs its listeners added again.
                OnDefeated = null;
                OnDefeatedReaction = null;
            }
        }

        /// <summary>
        /// Each call adds another subscription. Calling it twice makes every handler run twice per
        /// event until UnregisterEventHandler has also been called twice.
        /// </summary>
        public void RegisterEventHandler()
        {
            if (GameStateMachine.gameStateMachine != null)
            {
                GameStateMachine.OnTurnChanged += OnTurnChanged;
                GameStateMachine.OnStateChanged += OnStateChanged;

                // Only cards of the Battlefield, Attacker or Supporter type whose Special skill ID
                // is 26 listen for other cards' defeats.
                if (HasCardSkill(CardSkillType.Special) && GetCardSkill(CardSkillType.Special).skillID == 26 && 
                    (cardType == CardType.Battlefield || cardType == CardType.Attacker || cardType == CardType.Supporter))
                {
                    FieldController.controller.OnCardDefeated += OnCardDefeated;
                }

                FieldController.controller.OnCardPlaced += OnCardPlaced;
                FieldController.controller.OnCardPlaced += OnCardSummoned;

            }
        }


        #endregion

        /// <summary>
        /// Adds the skill with ID 1 and does not check for an existing entry of the same type.
        /// </summary>
        public void SetCardSkill(CardSkillType skill)
        {
            cardSkills.Add(new CardSkill(skill, 1));
        }

        public void SetGameObjectInstanceID(int gameObjectInstanceID)
        {
            this.gameObjectInstanceID = gameObjectInstanceID;
        }

        /// <summary>
        /// Resets the play flags, then fills fields from whichever keys are present; a missing key
        /// leaves its field unchanged. The skill and event lists are only appended to, never
        /// cleared, so a second setup call duplicates their entries. Values are read through
        /// ToString or Convert.ToInt32, which throws on text that is not a number.
        /// </summary>
        public void SetupCard(string cardOwnerID, string cardID, CardType cardType, PlacedType placedType, Dictionary<string, object> cardInfo, bool hasCost = true)
        {
            this.cardType = cardType;
            this.cardOwnerID = cardOwnerID;
            this.placedType = placedType;
            readyToUse = false;
            // A freshly set up card is summon sick and not ready until SetCardReady runs on its
            // owner's turn.
            summonSickness = true;
            isCardDeadVisuals = false;
            isReadyToDefend = false;
            stunned = false;
            this.hasCost = hasCost;

            object value = null;

            #region card info
            
            if (cardInfo.TryGetValue("zone", out value))
            {
                // The text is parsed to an int and cast with no range check, so any number becomes
                // a Zone value.
                this.allowedZone = (Zone)Convert.ToInt32(value.ToString());
            }

            if (cardInfo.TryGetValue("sec_card_id", out value))
            {
               // Drops the last six characters: a 10-character value keeps its first 4. A value
               // shorter than six characters makes Substring throw.
               this.cardSecID = value.ToString().Substring(0, value.ToString().Length - 6);
            }

            if (cardInfo.TryGetValue("card_id", out value))
            {
                this.cardID = value.ToString();
            }

            if (cardInfo.TryGetValue("name", out value))
            {
                this.cardname = value.ToString();
            }

            if (cardInfo.TryGetValue("attack_value", out value))
            {
                // Origin and current start equal; later buffs change only the current value.
                originAttack = Convert.ToInt32(value);
                currentAttack = originAttack;
            }

            if (cardInfo.TryGetValue("hp_value", out value))
            {
                // All three health fields start equal: hp_value 5 gives 5 for origin, max and
                // current.
                this.originHealth = Convert.ToInt32(value);
                currentMaxHealth = originHealth;
                this.currentHealth = originHealth;
            }

            if (cardInfo.TryGetValue("gauge_meter", out value))
            {
                this.originGaugeMeterMax = Convert.ToInt32(value);
                this.currentGaugeMeterMax = originGaugeMeterMax;
                // The meter restarts at 0 whenever gauge_meter is present.
                this.currentGaugeMeter = 0;
            }

            if (cardInfo.TryGetValue("cost", out value))
            {
                this.originCost = Convert.ToInt32(value);
                this.currentCost = originCost;
            }

            if (cardInfo.TryGetValue("faction", out value))
            {
                faction = (Faction)Convert.ToInt32(value);
            }

            if (cardInfo.TryGetValue("race_type", out value))
            {
                // The value is matched against enum member names as text. A value that names no
                // member leaves race unchanged, which is None for a new card.
                if (value.ToString() == RaceType.Beast.ToString())
                    this.race = RaceType.Beast;

                if (value.ToString() == RaceType.Demon.ToString())
                    this.race = RaceType.Demon;

                if (value.ToString() == RaceType.Outlaw.ToString())
                    this.race = RaceType.Outlaw;

                if (value.ToString() == RaceType.Machine.ToString())
                    this.race = RaceType.Machine;

                if (value.ToString() == RaceType.None.ToString())
                    this.race = RaceType.None;

                if (value.ToString() == RaceType.Slug.ToString())
                    this.race = RaceType.Slug;

                if (value.ToString() == RaceType.Soldier.ToString())
                    this.race = RaceType.Soldier;

                if (value.ToString() == RaceType.BraveExplorer.ToString())
                    this.race = RaceType.BraveExplorer;
            }

            if (cardInfo.TryGetValue("rarity", out value))
            {
                this.rarity = (CardRarityTypes)Convert.ToInt32(value);
            }

            #endregion

            #region skill_ids

            if (cardInfo.TryGetValue("summon_id", out value))
            {
                // '-1' marks an absent skill; any other value is parsed as that skill's ID.
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Summon, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("defeat_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Defeat, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("special_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Special, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("support_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Support, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_juggernaught", out value))
            {
                // A flag entry counts only when it is exactly '1', and the parsed skill ID is then
                // always 1.
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Juggernaut, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_halo", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Halo, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_camouflage", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Camouflage, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_flash", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Flash, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_worldchanger", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.WorldChanger, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_immortal", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Immortal, Convert.ToInt32(value.ToString())));
                }
            }

            #endregion

            #region event_skills

            if (cardInfo.TryGetValue("skill_event_type", out value))
            {
                // The number is cast straight to SkillEventType with no range check.
                if (value.ToString() != "-1")
                {
                    // No chance
                    this.eventSkills.Add(new EventSkill((SkillEventType)Convert.ToInt32(value), 0));
                }
            }

            #endregion

            #region artefact

            if (cardInfo.TryGetValue("is_artefact", out value))
            {
                // Any value other than '0', including text such as 'false', marks the card as an
                // artefact.
                if (value.ToString() == "0")
                {
                    isArtefact = false;
                }
                else
                {
                    isArtefact = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Same as the other overload but with a different parameter order.
        /// </summary>
        public void SetupCard(Dictionary<string, object> cardInfo, string cardOwnerID, PlacedType placedType, CardType cardType, bool hasCost = true)
        {
            // Sets the same flags before parsing, so both overloads leave a card in the same
            // starting state for the same dictionary.
            this.cardType = cardType;
            this.cardOwnerID = cardOwnerID;
            this.placedType = placedType;
            readyToUse = false;
            summonSickness = true;
            isCardDeadVisuals = false;
            isReadyToDefend = false;
            stunned = false;
            this.hasCost = hasCost;

            object value = null;

            #region card variables

            if (cardInfo.TryGetValue("zone", out value))
            {
                this.allowedZone = (Zone)Convert.ToInt32(value.ToString());
            }

            if (cardInfo.TryGetValue("sec_card_id", out value))
            {
                // The same six-character trim as the other overload, with the same exception on
                // shorter values.
                this.cardSecID = value.ToString().Substring(0, value.ToString().Length - 6);
            }

            if (cardInfo.TryGetValue("card_id", out value))
            {
                this.cardID = value.ToString();
            }

            if (cardInfo.TryGetValue("name", out value))
            {
                this.cardname = value.ToString();
            }

            if (cardInfo.TryGetValue("attack_value", out value))
            {
                originAttack = Convert.ToInt32(value);
                currentAttack = originAttack;
            }

            if (cardInfo.TryGetValue("hp_value", out value))
            {
                this.originHealth = Convert.ToInt32(value);
                currentMaxHealth = originHealth;
                this.currentHealth = originHealth;
            }

            if (cardInfo.TryGetValue("gauge_meter", out value))
            {
                this.originGaugeMeterMax = Convert.ToInt32(value);
                this.currentGaugeMeterMax = originGaugeMeterMax;
                this.currentGaugeMeter = 0;
            }

            if (cardInfo.TryGetValue("cost", out value))
            {
                this.originCost = Convert.ToInt32(value);
                this.currentCost = originCost;
            }

            if (cardInfo.TryGetValue("faction", out value))
            {
                faction = (Faction)Convert.ToInt32(value);
            }

            if (cardInfo.TryGetValue("race_type", out value))
            {
                // The second lookup of the same key returns the same value, so matching runs
                // exactly as in the other overload.
                if (cardInfo.TryGetValue("race_type", out value))
                {
                    if (value.ToString() == RaceType.Beast.ToString())
                        this.race = RaceType.Beast;

                    if (value.ToString() == RaceType.Demon.ToString())
                        this.race = RaceType.Demon;

                    if (value.ToString() == RaceType.Outlaw.ToString())
                        this.race = RaceType.Outlaw;

                    if (value.ToString() == RaceType.Machine.ToString())
                        this.race = RaceType.Machine;

                    if (value.ToString() == RaceType.None.ToString())
                        this.race = RaceType.None;

                    if (value.ToString() == RaceType.Slug.ToString())
                        this.race = RaceType.Slug;

                    if (value.ToString() == RaceType.Soldier.ToString())
                        this.race = RaceType.Soldier;

                    if (value.ToString() == RaceType.BraveExplorer.ToString())
                        this.race = RaceType.BraveExplorer;
                }
            }

            if (cardInfo.TryGetValue("rarity", out value))
            {
                this.rarity = (CardRarityTypes)Convert.ToInt32(value);
            }

            #endregion

            #region skill_ids

            if (cardInfo.TryGetValue("summon_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    // The order of these checks fixes the order in cardSkills, and so decides
                    // which entry GetCardSkill returns for a duplicated type.
                    this.cardSkills.Add(new CardSkill(CardSkillType.Summon, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("defeat_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Defeat, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("special_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Special, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("support_id", out value))
            {
                if (value.ToString() != "-1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Support, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_juggernaught", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Juggernaut, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_halo", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Halo, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_camouflage", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Camouflage, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_flash", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Flash, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_worldchanger", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.WorldChanger, Convert.ToInt32(value.ToString())));
                }
            }

            if (cardInfo.TryGetValue("is_immortal", out value))
            {
                if (value.ToString() == "1")
                {
                    this.cardSkills.Add(new CardSkill(CardSkillType.Immortal, Convert.ToInt32(value.ToString())));
                }
            }

            #endregion

            #region event_skills

            if (cardInfo.TryGetValue("skill_event_type", out value))
            {
                // Only the single 'skill_event_type' entry is read, so each call adds at most one
                // event skill.
                if (value.ToString() != "-1")
                {
                    // No chance
                    this.eventSkills.Add(new EventSkill((SkillEventType)Convert.ToInt32(value), 0));
                }
            }

            #endregion

            #region artefact

            if (cardInfo.TryGetValue("is_artefact", out value))
            {
                if (value.ToString() == "0")
                {
                    isArtefact = false;
                }
                else
                {
                    isArtefact = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Subtracts first and checks for defeat only afterward, so a negative value raises health
        /// and never defeats. At zero or below, health is clamped to 0 and the card is removed from
        /// the battlefield before any listener is told.
        /// </summary>
        public void DecreaseHealth(int value)
        {
            this.currentHealth -= value;

            if (this.currentHealth <= 0)
            {
                Debug.Log(cardname + " defeated");
                this.currentHealth = 0;
                // Remove card from battlefield
                Debug.Log("Remove card from battlefield");
                FieldController.controller.RemoveCardFromBattlefield(this);

                if (OnDefeated != null)
                {
                    Debug.Log("On defeat listener exist");
                    List<UserAction> defeatActions = new List<UserAction>();

                    // Check do we have to shatter
                    bool shatter = false;
                    // Both action IDs are drawn from the pool on every defeat that has a listener,
                    // even when no shatter action is made, so the destroy action always gets the
                    // later ID.
                    int shatterActionID = ActionIdPool.actionIdPool.GetNextActionID();
                    int destroyActionID = ActionIdPool.actionIdPool.GetNextActionID();
                    SkillStruct defeatSkillStruct = null;

                    if (GetCardSkill(CardSkillType.Defeat) != null)
                    {
                        shatter = true;
                        Debug.Log("Start adding shatter");
                        defeatSkillStruct = new SkillStruct();
                        // This placeholder struct is replaced below once CreateSkillStruct has
                        // built the real one. Listeners see whatever is assigned to
                        // target.skillStruct on the action.
                        defeatSkillStruct.objectiveObjectID = -1;

                        UserAction shatterAction = new UserAction(
                            ActionTypes.Skill, new ActionParticipant(defeatSkillStruct), this.cardOwnerID, true)
                        {
                            actionID = shatterActionID
                        };

                        defeatActions.Add(shatterAction);

                        // The last two arguments both pass this card's object ID.
                        defeatSkillStruct = SkillController.skillController.CreateSkillStruct(GetCardSkill(Card.CardSkillType.Defeat).skillID, this.cardOwnerID, GetCardObjectID(), this.cardObjectID);
                        Debug.Log("Got skill struct origin ID: " + defeatSkillStruct.originObjectID + " objective ID: " + defeatSkillStruct.objectiveObjectID + " skillID: " + defeatSkillStruct.skillID);
                        // Skill action match state gets skill struct in pipeline and also destroyed card's turn in present
                        shatterAction.target.skillStruct = defeatSkillStruct;
                        Debug.Log("Created new skill action with actionID: " + shatterAction.actionID + " originID: " + shatterAction.target.skillStruct.originObjectID);
                        shatterAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                        Debug.Log("Got latest match state");
                        Debug.Log("Added shatter skill: " + defeatSkillStruct.skillID);
                    }

                    UserAction defeatAction = new UserAction(
                        ActionTypes.DestroyCard, new ActionParticipant(GetCardObjectID(), this), this.cardOwnerID, false)
                    {
                        actionID = destroyActionID
                    };
                    
                    Debug.Log("Create destroy action with actionID: " + defeatAction.actionID + " originID: " + defeatAction.target.cardObj.cardObjectID);
                    Debug.Log("Get match state");
                    defeatAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                    // Added after any shatter action, so listeners receive the shatter action
                    // first and the destroy action second.
                    defeatActions.Add(defeatAction);

                    Debug.Log("Invoke on defeated");
                    // Listeners run before the card goes to the graveyard and before its handlers
                    // are unregistered.
                    OnDefeated(defeatActions, shatter);
                    Debug.Log("Put card on graveyard");
                    // Needs a player entry for cardOwnerID; after a NewOwner mod, that is the
                    // current owner.
                    PlayerController.controller.GetPlayerByUserID(this.cardOwnerID).GetSession().PutToGraveyard(this);


                    // Check for healing, because now it checks before card reaches 0 hp, so doesn't support two +1 bonuses.
                    if (defeatSkillStruct != null && defeatSkillStruct.skillID == 8)
                    {
                        // objectiveObjectID stays -1 unless CreateSkillStruct set a target.
                        if (defeatSkillStruct.objectiveObjectID != -1)
                        {
                            // Card has a Shatter skill, so we heal the card that deafeated it with Shatter bonus
                            Skill shatterSkill = SkillController.skillController.GetSkill(defeatSkillStruct.skillID);
                            Card damagedCard = FieldController.controller.GetCardByObjID(defeatSkillStruct.objectiveObjectID);

                            // Adds skillValue and then passes the same amount to DecreaseHealth,
                            // so the target's health ends where it started: with skillValue 2,
                            // health 3 goes to 5 and back to 3. DecreaseHealth's defeat check
                            // still runs on the result.
                            damagedCard.currentHealth += shatterSkill.skillValue;
                            damagedCard.DecreaseHealth(shatterSkill.skillValue);
                        }
                    }

                }

                // Unregister event handlers
                Debug.Log("Unregister event handler");
                // Runs even when OnDefeated has no listeners, so a card at 0 health always stops
                // reacting to turn changes.
                UnregisterEventHandler();
            }
        }

        public string GetCardID()
        {
            return this.cardID;
        }

        public string GetCardSecID()
        {
            return this.cardSecID;
        }

        public string GetCardname()
        {
            return this.cardname;
        }

        public List<EventSkill> GetEventSkills()
        {
            return this.eventSkills;
        }

        /// <summary>
        /// Returns a new default EventSkill, not null, when nothing matches, so callers must check
        /// its fields.
        /// </summary>
        public EventSkill GetEventSkill(SkillEventType skillEventType)
        {
            for (int i = 0; i < eventSkills.Count; i++)
            {
                if (eventSkills[i].eventType == skillEventType)
                {
                    return eventSkills[i];
                }
            }

            return new EventSkill();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when eventSkills is empty; HasEventSkill() tells
        /// whether the call is safe.
        /// </summary>
        public EventSkill GetEventSkill()
        {
            return this.eventSkills[0];
        }

        public bool HasEventSkill(SkillEventType skillEventType)
        {
            for (int i = 0; i < eventSkills.Count; i++)
            {
                if (eventSkills[i].eventType == skillEventType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasEventSkill()
        {
            if (this.eventSkills.Count > 0)
            {
                return true;
            }
            return false;
        }

        public List<CardSkill> GetCardSkills()
        {
            return this.cardSkills;
        }

        /// <summary>
        /// Returns null when the type is absent, which is why callers such as OnTurnChanged test
        /// HasCardSkill first.
        /// </summary>
        public CardSkill GetCardSkill(CardSkillType effect)
        {
            for (int i = 0; i < cardSkills.Count; i++)
            {
                if (cardSkills[i].skillType == effect)
                {
                    return cardSkills[i];
                }
            }

            return null;
        }

        public bool HasCardSkill(CardSkillType effect)
        {
            for (int i = 0; i < cardSkills.Count; i++)
            {
                if (cardSkills[i].skillType == effect)
                {
                    return true;
                }
            }

            return false;
        }

        public int NumberOfCardSkills()
        {
            return cardSkills.Count;
        }

        public void SetGameObjectRef(object gameObject)
        {
            this.gameObject = gameObject;
        }

        public object GetGameObject()
        {
            return this.gameObject;
        }

        public void SetIsInHand(bool isInHand)
        {
            this.isInHand = isInHand;
        }

        public bool IsInHand()
        {
            return this.isInHand;
        }

        /// <summary>
        /// Appends without checking for duplicates.
        /// </summary>
        public void AddSkillType(CardSkill cardSkill)
        {
            this.cardSkills.Add(cardSkill);
        }

        public void SetCardObjectID(int ID)
        {
            this.cardObjectID = ID;
        }

        public int GetCardObjectID()
        {
            return this.cardObjectID;
        }

        /// <summary>
        /// Every gauge filter, including the current meter, returns the origin gauge max. Each
        /// current filter returns the same origin value as its 'origin' partner, and unknown
        /// filters give 0.
        /// </summary>
        public int GetBaseValue(FilterTypes filterType)
        {
            switch (filterType)
            {
                case FilterTypes.HP:
                case FilterTypes.HPorigin:
                    return originHealth;

                case FilterTypes.COST:
                case FilterTypes.COSTorigin:
                    return originCost;

                case FilterTypes.DMG:
                case FilterTypes.DMGorigin:
                    return originAttack;

                case FilterTypes.GAUGEMETER:
                case FilterTypes.GAUGEMETERorigin:
                case FilterTypes.GAUGEMETERMAX:
                case FilterTypes.GAUGEMETERMAXorigin:
                    return originGaugeMeterMax;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// GAUGEMETERMAXorigin is the only origin filter with a case here; HPorigin, DMGorigin,
        /// COSTorigin and GAUGEMETERorigin fall through to 0.
        /// </summary>
        public int GetCurrentValue(FilterTypes filterType)
        {
            switch (filterType)
            {
                case FilterTypes.HP:
                    return currentHealth;

                case FilterTypes.COST:
                    return currentCost;

                case FilterTypes.DMG:
                    return this.currentAttack;

                case FilterTypes.GAUGEMETER:
                    return this.currentGaugeMeter;

                case FilterTypes.GAUGEMETERMAX:
                    return this.currentGaugeMeterMax;

                case FilterTypes.GAUGEMETERMAXorigin:
                    return this.originGaugeMeterMax;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only HP, COST, DMG and GAUGEMETER are written; any other filter is silently ignored, and
        /// no value is clamped.
        /// </summary>
        public void SetValueTo(int value, FilterTypes filterType)
        {
            switch (filterType)
            {
                case FilterTypes.HP:
                    this.currentHealth = value;
                    break;

                case FilterTypes.COST:
                    this.currentCost = value;
                    break;

                case FilterTypes.DMG:
                    this.currentAttack = value;
                    break;

                case FilterTypes.GAUGEMETER:
                    this.currentGaugeMeter = value;
                    break;
            }
        }

        /// <summary>
        /// A negative value lowers the stat, which is how RevertMod restores attack after
        /// AttackDown.
        /// </summary>
        public void IncreaseValue(FilterTypes filterType, int value = 1)
        {
            switch (filterType)
            {
                case FilterTypes.HP:
                    this.currentHealth += value;
                    break;

                case FilterTypes.COST:
                    this.currentCost += value;
                    break;

                case FilterTypes.DMG:
                    this.currentAttack += value;
                    break;

                case FilterTypes.GAUGEMETER:
                    this.currentGaugeMeter += value;
                    break;
            }
        }

        /// <summary>
        /// HP changes here skip DecreaseHealth's defeat logic, so health can reach zero or less
        /// without the card being removed.
        /// </summary>
        public void DecreaseValue(FilterTypes filterType, int value = 1)
        {            
            switch (filterType)
            {
                case FilterTypes.HP:
                    this.currentHealth -= value;
                    break;

                case FilterTypes.COST:
                    this.currentCost -= value;
                    break;

                case FilterTypes.DMG:
                    this.currentAttack -= value;
                    break;

                case FilterTypes.GAUGEMETER:
                    this.currentGaugeMeter -= value;
                    break;
            }
        }

        /// <summary>
        /// endTurn is currentTurn plus duration: a mod added on turn 4 with duration 2 expires when
        /// a turn change reports turn 6. There is no duplicate check.
        /// </summary>
        public void AddCardModification(CardModification modification, int currentTurn, int duration, int value)
        {
            cardModList.Add(new CardMod(modification, currentTurn + duration, value));
        }

        /// <summary>
        /// Added extra validation for when reverting mods when temporary attack skill-counter comes forth. Problem: when mod skill is used to card that has
        /// temp atk upped, it reverts to card mod count + 1, which is wrong skill. This validation should cover current errors.
        /// </summary>
        /// <param name="cardMod"></param>
        public void AddCardModification(CardMod cardMod)
        {
            // Entries are compared by modID only; a mod whose ID is already listed is dropped, not
            // merged.
            bool exists = false;
            for (int i = 0; i < cardModList.Count; i++)
            {
                if (cardModList[i].modID == cardMod.modID)
                {
                    exists = true;
                }
            }

            if(!exists)
            {
                cardModList.Add(cardMod);
            }
        }

        /// <summary>
        /// Stores an owner ID to restore instead of a number; OwnerChange uses this form.
        /// </summary>
        public void AddCardModification(CardModification modification, int currentTurn, int duration, string ownerID)
        {
            cardModList.Add(new CardMod(modification, currentTurn + duration, ownerID));
        }

        public List<CardMod> GetCardMods()
        {
            return this.cardModList;
        }

        public bool HasCardMod(int modID)
        {
            for (int i = 0; i < cardModList.Count; i++)
            {
                if (cardModList[i].modID == modID)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasCardMods()
        {
            if (cardModList.Count > 0)
            {
                return true;
            }
            return false;
        }

        public int GetCardModCount()
        {
            return cardModList.Count;
        }

        /// <summary>
        /// Expired mods are gathered first and removed in a second loop, because removing entries
        /// while a foreach walks cardModList would throw. Returns one expired type per mod, or an
        /// empty list when the card holds no mods.
        /// </summary>
        public List<CardModification> CheckResetCardMod(int currentTurn)
        {
            if (HasCardMods())
            {
                // All card modifications that will expire
                List<CardModification> cardModificationsExpiring = new List<CardModification>();

                // Card modifications that will be removed
                List<CardMod> removeMods = new List<CardMod>();

                foreach (CardMod cm in GetCardMods())
                {
                    // A mod whose end turn is the current turn expires now: endTurn 6 is reverted
                    // when turn 6 is reported.
                    if (cm.endTurn <= currentTurn)
                    {
                        // Remove card mod
                        removeMods.Add(cm);
                        cardModificationsExpiring.Add(cm.modType);
                    }
                }

                foreach (CardMod cm in removeMods)
                {
                    // Each revert runs before its removal here, so reverting an Hp mod calls
                    // DecreaseHealth and can defeat the card inside this loop.
                    RevertMod(cm);
                    cardModList.Remove(cm);
                }

                return cardModificationsExpiring;
            }

            List<CardModification> emptyCardMods = new List<CardModification>(0);
            return emptyCardMods;
        }

        /// <summary>
        /// Returns a message either way; a modID not in the list only produces the not-found text.
        /// </summary>
        public string RevertMod(int modID)
        {
            for (int i = 0; i < cardModList.Count; i++)
            {
                if (cardModList[i].modID == modID)
                {
                    return RevertMod(cardModList[i]);
                }
            }

            return "Tried to revert modID: " + modID + " in " + this.cardname;
        }

        /// <summary>
        /// Applies the inverse of each mod type using the value the mod stored, then removes the
        /// mod; types with no branch are only removed.
        /// </summary>
        public string RevertMod(CardMod cardMod)
        {
            // Revert modification
            if (cardMod.modType == CardModification.AttackUp)
            {
                DecreaseValue(FilterTypes.DMG, cardMod.value);
            }
            else if (cardMod.modType == CardModification.AttackDown)
            {
                // AttackDebuff stores the negated amount, so negating it again restores the
                // attack: a debuff of 2 stores -2, and this adds 2 back.
                IncreaseValue(FilterTypes.DMG, cardMod.value * -1);
            }
            else if (cardMod.modType == CardModification.Stun)
            {
                RevertStunned();
            }
            else if (cardMod.modType == CardModification.HPtoOne)
            {
                // The amount restored comes from hpDifference, not from the value stored in the
                // mod.
                RevertSetHpToOne();
            }
            else if (cardMod.modType == CardModification.NewOwner)
            {
                this.cardOwnerID = cardMod.ownerID;
            }
            else if (cardMod.modType == CardModification.Cost)
            {
                // Changes the field directly, with no floor at zero.
                this.currentCost -= cardMod.value;
            }
            else if (cardMod.modType == CardModification.Hp)
            {
                // Undoing an Hp mod damages the card through DecreaseHealth, so the revert itself
                // can defeat it.
                this.DecreaseHealth(cardMod.value);
            }

            cardModList.Remove(cardMod);
            return "Revert " + cardMod.modType + " in " + this.cardname;
        }

        public void RemoveCardSkill(CardSkillType cardSkillType)
        {
            // Walks backward so that removing an entry does not shift entries still to be checked,
            // and every skill of the type is removed.
            for (int i = cardSkills.Count - 1; i > -1; i--)
            {
                if (cardSkills[i].skillType == cardSkillType)
                {
                    cardSkills.Remove(cardSkills[i]);
                }
            }
        }

        #region Helper methods

        public void AttackBuff(int value, int currentTurn, int duration)
        {
            // The mod records the amount so RevertMod can subtract it when the mod expires.
            AddCardModification(CardModification.AttackUp, currentTurn, duration, value);
            IncreaseValue(FilterTypes.DMG, value);
        }

        public void AttackBuffPermanent(int value)
        {
            // Skips the duplicate check and uses end turn 9999, so the buff expires only when a
            // turn change reports turn 9999 or later.
            cardModList.Add(new CardMod(CardModification.AttackUp, 9999, value));
            IncreaseValue(FilterTypes.DMG, value);
        }

        public void AttackDebuff(int value, int currentTurn, int duration)
        {
            // The amount is negated before it is stored, and the negated amount is added to the
            // attack.
            value *= -1;
            AddCardModification(CardModification.AttackDown, currentTurn, duration, value);
            IncreaseValue(FilterTypes.DMG, value);
        }

        public void OwnerChange(string newOwnerID, int currentTurn, int duration)
        {
            // The mod records the previous owner, so on expiry the card goes back to that owner
            // even if ownership changed again in the meantime.
            AddCardModification(CardModification.NewOwner, currentTurn, duration, this.cardOwnerID);
            this.cardOwnerID = newOwnerID;
        }

        public void Stun(int currentTurn)
        {
            this.stunned = true;
            // The end turn is two past the current turn: a stun applied on turn 5 ends when turn 7
            // is reported.
            AddCardModification(CardModification.Stun, currentTurn, 2, 0);
        }

        public void RevertStunned()
        {
            this.stunned = false;
        }

        public void SetHpToOne(int currentTurn)
        {
            // Health 5 gives hpDifference 4 and health 1. Reverting on the next turn adds the 4
            // back to whatever health the card has by then.
            this.hpDifference = currentHealth - 1;
            this.currentHealth = 1;
            AddCardModification(CardModification.HPtoOne, currentTurn, 1, -hpDifference);
        }

        public void RevertSetHpToOne()
        {
            this.currentHealth += hpDifference;
        }

        public void SetCardDeadVisuals(bool showing)
        {
            this.isCardDeadVisuals = showing;
        }

        public bool IsCardDeadVisualsShowing()
        {
            return isCardDeadVisuals;
        }

        /// <summary>
        /// summonSickness is cleared even when isReady is false.
        /// </summary>
        public void SetCardReady(bool isReady)
        {
            readyToUse = isReady;
            summonSickness = false;
        }

        public void SetCardReadyToDefend(bool isReady)
        {
            this.isReadyToDefend = isReady;
        }

        public bool IsReadyToUse()
        {
            return readyToUse;
        }

        public bool IsReadyToDefend()
        {
            return this.isReadyToDefend;
        }

        /// <summary>
        /// There is no upper limit, so the meter can pass currentGaugeMeterMax.
        /// </summary>
        public void IncreaseGaugeMeter(int value)
        {
            currentGaugeMeter += value;
        }

        public void DecreaseGaugeMeter(int value)
        {
            this.currentGaugeMeter -= value;
        }

        public void IncreaseGaugeMax(int value = 1)
        {
            this.currentGaugeMeterMax += value;
        }

        public void DecreaseGaugeMax(int value = 1)
        {
            this.currentGaugeMeterMax -= value;
        }

        /// <summary>
        /// True when one more point fills the meter, matching the +1 per turn change from Support:
        /// max 3 with the meter at 2 gives true.
        /// </summary>
        public bool IsSkillReadyNextTurn()
        {
            if (currentGaugeMeter + 1 >= currentGaugeMeterMax)
            {
                return true;
            }
            return false;
        }

        public bool IsSkillReady()
        {
            // A max of 0 makes the skill ready at once, since the meter starts at 0.
            if (currentGaugeMeter >= currentGaugeMeterMax)
            {
                return true;
            }
            return false;
        }

        public void ResetSkillMeter()
        {
            currentGaugeMeter = 0;
        }

        public bool IsStunned()
        {
            return this.stunned;
        }

        /// <summary>
        /// True when a Stun mod ends on or before the next turn. A stun from turn 5 ends at turn 7,
        /// so this returns true for currentTurn 6 and false for 5.
        /// </summary>
        public bool IsStunnedNextTurn(int currentTurn)
        {
            // Check all card modifications, only check ones that are coming from card controller
            for (int i = this.GetCardMods().Count - 1; i > -1; i--)
            {
                if (this.GetCardMods()[i].endTurn <= currentTurn + 1 && this.GetCardMods()[i].modType == CardModification.Stun)
                {
                    // Card is stunned at the start of next turn
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
