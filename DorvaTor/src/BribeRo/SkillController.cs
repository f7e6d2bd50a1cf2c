/*
 * Turns skill definitions into effects in play. AddSkillToLibrary builds Skill objects from
 * key/value maps into a list, and GetSkill finds them by ID. CreateSkillStruct applies a skill to
 * the shared field and players through the FieldController, PlayerController and GameStateMachine
 * singletons, then packs the outcome into a SkillStruct. Some skills damage cards only long enough
 * to capture a LatestMatchState snapshot and then put their health back, while others change the
 * field for good. The library must be filled before CreateSkillStruct runs, and the static
 * skillController points at the most recently constructed instance.
 */
using System.Collections.Generic;
using DorvaTor;
using NorriFen;

namespace BribeRo
{
    [System.Serializable]
    public class SkillController
    {
        /// <summary>
        /// Assigned in the constructor, so every new SkillController replaces the previous one
        /// here. The private setter means only construction changes it.
        /// </summary>
        public static SkillController skillController { get; private set; }

        /// <summary>
        /// Filled only by AddSkillToLibrary and searched in insertion order by GetSkill, so when
        /// IDs repeat the earliest entry wins.
        /// </summary>
        List<Skill> skillLibrary = new List<Skill>();
        
        //--------------------------------
        // CONSTRUCTORS
        //--------------------------------
        public SkillController()
        {
            skillController = this;
        }

        //--------------------------------
        // METHODS
        //--------------------------------
        public void AddSkillToLibrary(Dictionary<string, object> skillInfo)
        {
            // Each call appends a new Skill even when its ID is already in the library. Keys
            // missing from the map leave that skill's defaults.
            Skill skill = new Skill();
            skill.SetupSkill(skillInfo);
            skillLibrary.Add(skill);
        }

        /// <summary>
        /// objectiveObjectID carries either a card object ID or a negative code. In the skill 0, 1,
        /// 2 and 31 branch, -100 and -101 select a player, and for skill 21, -200 to -203 select a
        /// zone. playerID is compared with players[0]'s user ID to decide which side counts as the
        /// caller's. The default -1 matches none of these codes.
        /// </summary>
        public SkillStruct CreateSkillStruct(int skillID, string playerID, int objectiveObjectID = -1, int originObjectID = -1)
        {
            RalriRa.Debug.Log("(CreateSkillStruct)");

            // Found by the same ID that selects the switch case. The branches for skills 0, 1, 2,
            // 31, 8 and 21 read skill.skillValue as the damage amount.
            Skill skill = GetSkill(skillID);
           

            SkillStruct _skillStruct = new SkillStruct();
            BattlefieldZone targetZone = null;
            Card targetCard = null;
            Player targetPlayer = null;

            // Only IDs 0, 1, 2, 3, 8, 21, 23 and 31 have a case. Any other ID goes straight to the
            // return with the struct as newly constructed.
            switch (skillID)
            {
                case 23:

                // Skill 23 is valid only when the objective card is found. Otherwise nothing on
                // the field changes and the struct is returned unfilled.
                targetCard = FieldController.controller.GetCardByObjID(objectiveObjectID);

                if(targetCard != null)
                {
                    //Every card on the field takes 5 damage, the health after the hit is kept to restore it later
                    Dictionary<int, int> damagedHealth = new Dictionary<int, int>();

                    // Walks the attacker and supporter lists of both players, so every card in
                    // these four lists takes the hit, the target included.
                    foreach(var fieldCards in new[] { FieldController.controller.GetPlayerOneAttacker(), FieldController.controller.GetPlayerOneSupporter(), FieldController.controller.GetPlayerTwoAttacker(), FieldController.controller.GetPlayerTwoSupporter() })
                    {
                        foreach(Card card in fieldCards)
                        {
                            card.currentHealth -= 5;
                            // The value is recorded before clamping, so it can be negative, and
                            // adding 5 back later gives the exact starting health. For example, 3
                            // health becomes -2, is stored as -2, shows as 0 in the snapshot and
                            // is restored to 3. Add throws if two listed cards share an object ID.
                            damagedHealth.Add(card.GetCardObjectID(), card.currentHealth);
                            if(card.currentHealth < 0)
                            {
                                card.currentHealth = 0;
                            }
                            // The flag is set for any card left at zero, and the restore loop
                            // below only rewrites currentHealth.
                            if(card.currentHealth == 0)
                            {
                                card.willBeDefeated = true;
                            }
                        }
                    }

                    // Applied after the area damage, so the snapshot below reflects both hits.
                    targetCard.DecreaseHealth(99);

                    RalriRa.Debug.Log("Get latest match state for skill struct");
                    // The snapshot must be built while the temporary damage is in place, before
                    // the restore loop, or it would show undamaged cards. The two players are
                    // passed as entries 0 and 1 of the player list.
                    _skillStruct.latestMatchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);

                    foreach(var fieldCards in new[] { FieldController.controller.GetPlayerOneAttacker(), FieldController.controller.GetPlayerOneSupporter(), FieldController.controller.GetPlayerTwoAttacker(), FieldController.controller.GetPlayerTwoSupporter() })
                    {
                        foreach(Card card in fieldCards)
                        {
                            // Every card in the four lists gets its recorded value plus 5, which
                            // is its health from before this case. The assignment also covers the
                            // target card, replacing its currentHealth whatever DecreaseHealth(99)
                            // did to it.
                            card.currentHealth = damagedHealth[card.GetCardObjectID()] + 5;
                        }
                    }

                    _skillStruct.skillID = skillID;
                    _skillStruct.originObjectID = originObjectID;
                    // This branch records objectiveObjectID as the objective, like the other
                    // branches.
                    _skillStruct.objectiveObjectID = objectiveObjectID;
                    _skillStruct.valid = true;
                }
                        
                break;

                case 0:
                case 1:
                case 2:
                case 31:

                RalriRa.Debug.Log("case 0/31 (Yamanote), 1 or 2");

                FieldController.controller.PrintBattlefieldState();

                _skillStruct.skillID =  skillID;
                _skillStruct.originObjectID = originObjectID;
                _skillStruct.objectiveObjectID = objectiveObjectID;
                
                // -100 resolves to the caller's own player: players[0] when playerID matches that
                // player's user ID, otherwise players[1].
                if(_skillStruct.objectiveObjectID == -100)
                {
                    //Target is player one
                    if(playerID == PlayerController.players[0].GetUserID())
                    {
                        RalriRa.Debug.Log("Target is player one for player one.");
                        targetPlayer = PlayerController.players[0];
                    }
                    else
                    {
                        RalriRa.Debug.Log("Target is player two for player two.");
                        targetPlayer = PlayerController.players[1];
                    }
                }

                // -101 resolves to the other player from the caller's view, so a caller who is not
                // players[0] gets players[0].
                if(_skillStruct.objectiveObjectID == -101)
                {
                    //Target is player two
                    if(playerID == PlayerController.players[0].GetUserID())
                    {
                        RalriRa.Debug.Log("Target is player two for player one.");
                        targetPlayer = PlayerController.players[1];
                    }
                    else
                    {
                        RalriRa.Debug.Log("Target is player one for player two.");
                        targetPlayer = PlayerController.players[0];
                    }
                }

                // A player target skips the card lookup and leaves targetCard null. A player hit
                // therefore makes no damage and no snapshot in this method.
                if(targetPlayer == null)
                {
                    //Target is card
                    targetCard = FieldController.controller.GetCardByObjID(objectiveObjectID);
                }

                if(targetCard != null)
                {
                    // This damage is temporary and exists only for the snapshot. prevHealth keeps
                    // the unclamped result so the restore below returns the card to its starting
                    // health. For example, 4 health with skillValue 6 gives -2, shows 0 in the
                    // snapshot and goes back to 4.
                    targetCard.currentHealth -= skill.skillValue;
                    int prevHealth = targetCard.currentHealth;
                    if(targetCard.currentHealth < 0)
                    {
                        targetCard.currentHealth = 0;
                    }
                    
                    RalriRa.Debug.Log("Get latest match state for skill struct");
                    _skillStruct.latestMatchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                    
                    // Restores the live card after the snapshot, so this branch reports the damage
                    // without leaving it on the field.
                    targetCard.currentHealth = prevHealth + skill.skillValue;
                }

               

                // Valid when either a player or a card was resolved. A card ID that the lookup
                // does not find gives false.
                if(targetPlayer != null || targetCard != null)
                {    
                    _skillStruct.valid = true;
                }
                else
                {
                    _skillStruct.valid = false;
                }

                break;

                case 3:

                _skillStruct.skillID =  skillID;
                _skillStruct.originObjectID = originObjectID;
                _skillStruct.objectiveObjectID = objectiveObjectID;

                // Skill 3 reads the objective as a card ID only. When the card is found, the
                // changes below stay on the field and no snapshot is taken.
                targetCard = FieldController.controller.GetCardByObjID(objectiveObjectID);

                if(targetCard == null)
                {
                    _skillStruct.valid = false;
                }
                else
                {
                    // Runs only after the target check, so a missing target leaves the origin
                    // card's skill meter untouched. The stun records the current turn number.
                    FieldController.controller.GetCardByObjID(originObjectID).ResetSkillMeter();
                    targetCard.Stun(GameStateMachine.gameStateMachine.currentTurn);
                    _skillStruct.valid = true;
                }

                break;
                    
                
                case 8:

                    RalriRa.Debug.Log("case 8 (Spearman)");

                    FieldController.controller.PrintBattlefieldState();

                    _skillStruct.skillID =  skillID;
                    _skillStruct.originObjectID = originObjectID;

                    // Skill 8 strikes the opposing side. A caller who is not players[0] hits
                    // player one's cards, and players[0] hits player two's.
                    if(playerID != PlayerController.players[0].GetUserID())
                    {
                        // These filtered lists are used only for their counts, to choose which
                        // zones are eligible. The card itself comes from the GetRandom methods.
                        var posAttacker =  FieldController.controller.FilterListForDefeatedCards(FieldController.controller.GetPlayerOneAttacker());
                        var posSupporter = FieldController.controller.FilterListForDefeatedCards(FieldController.controller.GetPlayerOneSupporter());

                        RalriRa.Debug.Log("Player one attacker count: "+posAttacker.Count + " Player one supporter count: " + posSupporter.Count);
                        
                        if(posAttacker.Count > 0 && posSupporter.Count > 0)
                        {
                            // GetInRange(0, 2) returns 0 or 1, so each zone has an even chance: 1
                            // picks the attacker zone and 0 picks the supporter zone.
                            int randRange = SynetroRandom.GetInRange(0, 2);
                            if(randRange > 0)
                            {
                                RalriRa.Debug.Log("RandomRange goes player one attacker zone");
                                
                                targetCard = FieldController.controller.GetRandomPlayerOneAttacker();
                                // Unlike the temporary hits in skills 0 to 2 and 31, this damage
                                // is kept. It is clamped at zero and no snapshot is taken.
                                targetCard.currentHealth -= skill.skillValue;
                                if(targetCard.currentHealth < 0)
                                {
                                    targetCard.currentHealth = 0;
                                }
                                
                                // The struct reports the randomly chosen card, so the
                                // objectiveObjectID passed in is not used by this case.
                                _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                            }
                            else
                            {
                                RalriRa.Debug.Log("Goes player one supporter zone");
                                
                                targetCard = FieldController.controller.GetRandomPlayerOneSupporter();
                                targetCard.currentHealth -= skill.skillValue;
                                if(targetCard.currentHealth < 0)
                                {
                                    targetCard.currentHealth = 0;
                                }
                                
                                _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                            }
                        }
                        else if(posAttacker.Count > 0)
                        {
                            RalriRa.Debug.Log("Goes player one attacker zone");

                            targetCard = FieldController.controller.GetRandomPlayerOneAttacker();
                            targetCard.currentHealth -= skill.skillValue;
                            if(targetCard.currentHealth < 0)
                            {
                                targetCard.currentHealth = 0;
                            }

                            _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                        }
                        else if(posSupporter.Count > 0)
                        {
                            RalriRa.Debug.Log("RandomRange goes player one supporter zone");

                            targetCard = FieldController.controller.GetRandomPlayerOneSupporter();
                            targetCard.currentHealth -= skill.skillValue;
                            if(targetCard.currentHealth < 0)
                            {
                                targetCard.currentHealth = 0;
                            }

                            _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                        }                       
                    }   
                    else
                    {
                        // Mirrors the branch above for player two's zones, with the same random
                        // choice and clamping.
                        var posAttacker = FieldController.controller.FilterListForDefeatedCards(FieldController.controller.GetPlayerTwoAttacker());
                        var posSupporter = FieldController.controller.FilterListForDefeatedCards(FieldController.controller.GetPlayerTwoSupporter());
                        RalriRa.Debug.Log("Player two attacker count: "+posAttacker.Count + " Player two supporter count: " + posSupporter.Count);
                        
                        if(posAttacker.Count > 0 && posSupporter.Count > 0)
                        {
                            int randRange = SynetroRandom.GetInRange(0, 2);
                            if(randRange > 0)
                            {
                                RalriRa.Debug.Log("RandomRange goes player two attacker zone");

                                targetCard = FieldController.controller.GetRandomPlayerTwoAttacker();
                                targetCard.currentHealth -= skill.skillValue;
                                if(targetCard.currentHealth < 0)
                                {
                                    targetCard.currentHealth = 0;
                                }

                                _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                            }
                            else
                            {
                                RalriRa.Debug.Log("RandomRange goes player two supporter zone");

                                targetCard = FieldController.controller.GetRandomPlayerTwoSupporter();
                                targetCard.currentHealth -= skill.skillValue;
                                if(targetCard.currentHealth < 0)
                                {
                                    targetCard.currentHealth = 0;
                                }

                                _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                            }
                        }
                        else if(posAttacker.Count > 0)
                        {
                            RalriRa.Debug.Log("Goes player two attacker zone");

                            targetCard = FieldController.controller.GetRandomPlayerTwoAttacker();
                            targetCard.currentHealth -= skill.skillValue;
                            if(targetCard.currentHealth < 0)
                            {
                                targetCard.currentHealth = 0;
                            }

                            _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                        }
                        else if(posSupporter.Count > 0)
                        {
                            RalriRa.Debug.Log("Goes player two supporter zone");

                            targetCard = FieldController.controller.GetRandomPlayerTwoSupporter();
                            targetCard.currentHealth -= skill.skillValue;
                            if(targetCard.currentHealth < 0)
                            {
                                targetCard.currentHealth = 0;
                            }

                            _skillStruct.objectiveObjectID = targetCard.GetCardObjectID();
                        } 
                    }

                    // When neither zone has cards, targetCard stays null, and neither valid nor
                    // objectiveObjectID is assigned.
                    if(targetCard != null)
                    {
                        _skillStruct.valid = true;
                    }

                    break;

                case 21:

                    _skillStruct.skillID =  skillID;
                    _skillStruct.originObjectID = originObjectID;
                    // Skill 21 takes a zone code rather than a card ID. -200 and -201 are the
                    // caller's own attacker and supporter zones, and -202 and -203 are the
                    // opponent's, each resolved against players[0]'s user ID.
                    _skillStruct.objectiveObjectID = objectiveObjectID;

                    //Field ID for objective is -200, next is -201
                    if(_skillStruct.objectiveObjectID == -200)
                    {
                        //Player One Attacker Zone
                        if(playerID == PlayerController.players[0].GetUserID())
                        {
                            RalriRa.Debug.Log("Target is player one attack zone for player one.");
                            targetZone = FieldController.controller.GetPlayerOneAttackerZone();
                        }
                        else
                        {
                            RalriRa.Debug.Log("Target is player two attack zone for player two.");
                            targetZone = FieldController.controller.GetPlayerTwoAttackerZone();
                        }  
                    }

                    // For a caller who is not players[0], -201 yields player two's supporter zone.
                    if(_skillStruct.objectiveObjectID == -201)
                    {
                        //Player One Supporter Zone
                        if(playerID == PlayerController.players[0].GetUserID())
                        {
                            RalriRa.Debug.Log("Target is player one support zone for player one.");
                            targetZone = FieldController.controller.GetPlayerOneSupporterZone();
                        }
                        else
                        {
                            RalriRa.Debug.Log("Target is player two support zone for player two.");
                            targetZone = FieldController.controller.GetPlayerTwoSupporterZone();
                        }  
                    }

                    // The opponent codes flip sides, so player one calling -202 gets player two's
                    // attacker zone.
                    if(_skillStruct.objectiveObjectID == -202)
                    {
                        //Opponent Attacker Zone
                        if(playerID == PlayerController.players[0].GetUserID())
                        {
                            RalriRa.Debug.Log("Target is player two attack zone for player one.");
                            targetZone = FieldController.controller.GetPlayerTwoAttackerZone();
                        }
                        else
                        {
                            RalriRa.Debug.Log("Target is player one attack zone for player two.");
                            targetZone = FieldController.controller.GetPlayerOneAttackerZone();
                        }  
                    }

                    if(_skillStruct.objectiveObjectID == -203)
                    {
                        //Opponent Supporter Zone
                        if(playerID == PlayerController.players[0].GetUserID())
                        {
                            RalriRa.Debug.Log("Target is player two support zone for player one.");
                            targetZone = FieldController.controller.GetPlayerTwoSupporterZone();
                        }
                        else
                        {
                            RalriRa.Debug.Log("Target is player one support zone for player two.");
                            targetZone = FieldController.controller.GetPlayerOneSupporterZone();
                        }  
                    }

                    // Any other objective, including a real card ID, leaves targetZone null and
                    // the struct invalid.
                    if(targetZone != null)
                    {
                        _skillStruct.valid = true;

                        // Every card in the zone is damaged through DecreaseHealth, and the damage
                        // is not reverted. No snapshot is set in this case.
                        foreach(Card card in targetZone.cards)
                        {
                            card.DecreaseHealth(skill.skillValue);
                        }
                    }
                    else
                    {
                        _skillStruct.valid = false;
                    }

                break;
            }

            RalriRa.Debug.Log("return skill struct");
            // latestMatchState is set only on the skill 23 path and on the 0, 1, 2 and 31 path
            // when a card is hit.
            return _skillStruct;
        }

        /// <summary>
        /// Subtracts without clamping, so health can drop below zero, unlike the clamped paths in
        /// CreateSkillStruct.
        /// </summary>
        void DealDamageToObjective(Card target, Skill skill)
        {
            target.currentHealth -= skill.skillValue;
        }

        /// <summary>
        /// Player damage goes through the player's session rather than a field on Player.
        /// </summary>
        void DealDamageToObjective(Player target, Skill skill)
        {
            target.GetSession().DecreasePlayerHealth(skill.skillValue);
        }

        /// <summary>
        /// A linear scan in insertion order that returns the first skill with a matching ID, or
        /// null when there is none.
        /// </summary>
        public Skill GetSkill(int skillID)
        {
            for(int i=0 ; i < skillLibrary.Count ; i++)
            {
                if(skillLibrary[i].skillID == skillID)
                {
                    return skillLibrary[i];
                }
            }
            return null;
        }
        
        //Deal X Damage to Card
        public void Skill_0(Card target)
        {     
            // Takes its amount from library entry 0, so that entry must exist before this is
            // called.
            DealDamageToObjective(target, GetSkill(0));
        }

        //Deal X Damage to Player
        public void Skill_0(Player target)
        {   
            DealDamageToObjective(target, GetSkill(0));
        }

        //Deal X Damage to Card
        void Skill_1(Card target)
        {            
            DealDamageToObjective(target, GetSkill(1));
        }

        //Deal X Damage to Player
        void Skill_1(Player target)
        {   
            DealDamageToObjective(target, GetSkill(1));
        }

        //Deal X Damage to Card
        void Skill_2(Card target)
        {            
            DealDamageToObjective(target, GetSkill(2));
        }

        //Deal X Damage to Player
        void Skill_2(Player target)
        {   
            DealDamageToObjective(target, GetSkill(2));
        }

        //Stun X Card
        void skill_3(Card target)
        {
            // Stuns with the current turn number from the game state machine, as case 3 does.
            target.Stun(GameStateMachine.gameStateMachine.currentTurn);
        }

        void Skill_4(Card target)
        {
        }

        //Remove X Buff from target card. ID: [5]
        void Skill_5(Card target)
        {
            // Passes a fixed -1 instead of reading a skill value.
            target.AttackBuffPermanent(-1);
        }

        //Card heals X HP
        void Skill_6(Card target)
        {
            // Adds library entry 6's skillValue directly to currentHealth.
            target.currentHealth += GetSkill(6).skillValue;
        }

        //Player heals X HP
        void Skill_6(Player target)
        {
            // Player healing goes through the session, using the same entry 6 value as the card
            // version.
            target.GetSession().IncreasePlayerHealth(GetSkill(6).skillValue);
        }

        void Skill_7()
        {
        }

        void Skill_8()
        {
        }

        void Skill_9(Card target)
        {
        }

        void Skill_10()
        {
        }

        void Skill_11(Card target)
        {
        }

        void Skill_12()
        {
        }

        void Skill_13(Card origin)
        {
        }

        void Skill_14(Card origin)
        {
        }

        void Skill_15()
        {
        }

        void Skill_16()
        {
        }

        void Skill_17()
        {
        }

        void Skill_18()
        {
        }

        void Skill_19()
        {
        }

        void Skill_20()
        {
        }

        void Skill_21()
        {
        }

        //Increase X attack up to target card.
        void Skill_22(Card target)
        {
            // Raises attack by exactly 1 and reads no skill value.
            target.currentAttack += 1;
        }

        void Skill_23(Card target)
        {
        }

        void Skill_24(Card target)
        {
        }

        void Skill_25()
        {
        }
    }
}
