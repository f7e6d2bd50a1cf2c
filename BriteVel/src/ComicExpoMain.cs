/*
 * Supplies fixed, built-in data for a card match: a player profile, a 30-card player deck, a JSON
 * list of six AI opponents, and getters that hand back string fields such as locationData and
 * cardDataJson unchanged. ChangeDeck stores deckType and the player's faction, and GetSessionDeck
 * later reads both to pick one of four card lists, so ChangeDeck must run first for a choice to
 * take effect. GetAiData rolls the enemy faction on every call and rebuilds aiData around it.
 * Player and enemy factions are shared through all_FactionController.controller, which these
 * methods write and GetSessionDeck reads. userData and deckData are reused dictionaries handed out
 * by reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class ComicExpoMain : MonoBehaviour {
  

  #region PRIVATE_FIELDS

  /// <summary>
  /// Starting JSON for six AI opponents; each deck is a comma-separated list of card codes.
  /// GetRandomDeck rebuilds this whole string on every call and changes only enemy 1's deck, so an
  /// edit to any other opponent here is lost after the first GetAiData call unless it is repeated
  /// there.
  /// </summary>
  private string aiData = "[{\"enemy_id\":1,\"enemy_name\":\"練習ロボット\",\"enemy_avatar_id\":\"ST0017\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":25,\"deck\":\"FE0116,FE0116,FE0025,FE0025,FE0056,FE0056,FE0016,FE0016,FE0085,FE0085,FE0101,FE0101,FE0013,FE0013,FE0110,FE0110,FE0098,FE0098,FE0105,FE0105,FE0103,FE0103,FE0115,FE0115,FE0033,FE0083,FE0083,FE0114,FE0114,FE0108\",\"rank\":1,\"skilltypes\":-1},{\"enemy_id\":2,\"enemy_name\":\"男の子１\",\"enemy_avatar_id\":\"ST0025\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":15,\"deck\":\"FE0003,FE0003,FE0017,FE0017,FE0074,FE0074,FE0059,FE0059,FE0044,FE0044,FE0026,FE0072,FE0072,FE0073,FE0068,FE0068,FE0048,FE0041,FE0144,FE0144,FE0039,FE0039,FE0037,FE0037,FE0053,FE0053,FE0122,FE0122,FE0006,FE0006\",\"rank\":2,\"skilltypes\":-1},{\"enemy_id\":3,\"enemy_name\":\"男の子２\",\"enemy_avatar_id\":\"ST0020\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0138,FE0054,FE0054,FE0137,FE0137,FE0009,FE0009,FE0131,FE0131,FE0132,FE0132,FE0038,FE0038,FE0139,FE0139,FE0111,FE0111,FE0027,FE0027,FE0007,FE0093,FE0136,FE0136,FE0133,FE0133,FE0061,FE0080,FE0080,FE0081,FE0086\",\"rank\":3,\"skilltypes\":-1},{\"enemy_id\":4,\"enemy_name\":\"ヘラクレス\",\"enemy_avatar_id\":\"ST0021\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0090,FE0090,FE0097,FE0097,FE0106,FE0106,FE0004,FE0004,FE0092,FE0092,FE0087,FE0087,FE0035,FE0141,FE0141,FE0036,FE0067,FE0067,FE0134,FE0134,FE0119,FE0119,FE0107,FE0107,FE0135,FE0135,FE0088,FE0035,FE0123,FE0123\",\"rank\":4,\"skilltypes\":-1},{\"enemy_id\":5,\"enemy_name\":\"アッツラス\",\"enemy_avatar_id\":\"ST0013\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0020,FE0020,FE0020,FE0017,FE0017,FE0017,FE0003,FE0003,FE0003,FE0013,FE0013,FE0013,FE0021,FE0021,FE0021,FE0010,FE0010,FE0010,FE0002,FE0002,FE0002,FE0011,FE0011,FE0011,FE0008\",\"rank\":5,\"skilltypes\":-1},{\"enemy_id\":6,\"enemy_name\":\"プルート\",\"enemy_avatar_id\":\"ST0010\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0020,FE0020,FE0020,FE0017,FE0017,FE0017,FE0003,FE0003,FE0003,FE0013,FE0013,FE0013,FE0021,FE0021,FE0021,FE0010,FE0010,FE0010,FE0002,FE0002,FE0002,FE0011,FE0011,FE0011,FE0008\",\"rank\":6,\"skilltypes\":-1}]";
  /// <summary>
  /// Backing store for GetSessionDeck, reused across calls rather than replaced; each card_N key
  /// holds a plain string of instance id plus card code, not a nested object.
  /// </summary>
  private Dictionary<string, object> deckData = new Dictionary<string, object>();
  /// <summary>
  /// Profile handed out by GetUserData; it stays empty until that method's first call fills it, and
  /// GetUserData never clears it afterwards.
  /// </summary>
  private Dictionary<string, object> userData = new Dictionary<string, object>();
  

  #endregion

  #region PUBLIC METHODS

  /// <summary>
  /// Sets the deck index used by GetSessionDeck and the matching player faction: 0 KingsSyndicate9,
  /// 1 GearworkRevolution, 2 OrderOfTheBurningFeather, 3 MinistryOfScience. Any other value still
  /// sets deckType but leaves playerFaction as it was.
  /// </summary>
  public void ChangeDeck(int value) {
    // deckType is stored even for out-of-range values. For example, ChangeDeck(5) makes the next
    // GetSessionDeck return an empty dictionary, unless playerFaction is already KingsSyndicate9;
    // in that case GetSessionDeck resets deckType to 0 and builds deck 0.
    deckType = value;
    // Because index 0 sets KingsSyndicate9, ChangeDeck(0) agrees with the override in
    // GetSessionDeck. Indexes 1 to 3 set a different faction, so that override leaves the chosen
    // deckType alone.
    if (value == 0) {
      all_FactionController.controller.playerFaction = Faction.KingsSyndicate9;
    } else if (value == 1) {
      all_FactionController.controller.playerFaction = Faction.GearworkRevolution;
    } else if (value == 2) {
      all_FactionController.controller.playerFaction = Faction.OrderOfTheBurningFeather;
    } else if (value == 3) {
      all_FactionController.controller.playerFaction = Faction.MinistryOfScience;
    }
  }

  /// <summary>
  /// Not a pure getter. Every call rolls a new enemy faction, writes it to the faction controller
  /// and rebuilds aiData, so two calls can give different opponents. enemyFaction matches only the
  /// JSON from the latest call.
  /// </summary>
  public string GetAiData() {
    // Call this once per match and keep the returned string. A second call may roll a different
    // faction and overwrite enemyFaction, leaving the first JSON out of step with the controller.
    return GetRandomDeck();
  }

  public string GetLocationData() {
    // Returns the locationData field as it stands; nothing is parsed or defaulted here, so a null
    // field comes back as null.
    return locationData;
  }

  private string GetRandomDeck() {
    // This empty value never reaches the JSON, because the if/else chain below assigns theDeck for
    // every roll.
    string theDeck = string.Empty;
    // Integer Random.Range excludes its upper bound, so this yields 0 to 3 and the final else
    // handles 3.
    int deckValue = UnityEngine.Random.Range(0, 4);
    // This index order differs from ChangeDeck's: here 0 is MinistryOfScience and 2 is
    // KingsSyndicate9, so an index from one method does not mean the same faction in the other.
    if (deckValue == 0) {
      // Example: a roll of 0 makes the enemy MinistryOfScience, and aiDeck0 becomes enemy 1's deck
      // in the rebuilt JSON. The faction is written before aiData is rebuilt, so the controller is
      // already updated when the string is returned.
      all_FactionController.controller.enemyFaction = Faction.MinistryOfScience;
      theDeck = aiDeck0;
    } else if (deckValue == 1) {
      all_FactionController.controller.enemyFaction = Faction.GearworkRevolution;
      theDeck = aiDeck1;
    } else if (deckValue == 2) {
      // The roll ignores playerFaction, so the enemy can end up with the same faction as the
      // player, for example KingsSyndicate9 on both sides.
      all_FactionController.controller.enemyFaction = Faction.KingsSyndicate9;
      theDeck = aiDeck2;
    } else {
      // Reached only for a roll of 3, given the 0 to 3 range noted above.
      all_FactionController.controller.enemyFaction = Faction.OrderOfTheBurningFeather;
      theDeck = aiDeck3;
    }
    // Only enemy 1's deck is spliced in, and theDeck is inserted without escaping, so the aiDeck
    // strings must hold no quotes or backslashes. Enemies 2 to 6 repeat the field initializer's
    // text.
    aiData = "[{\"enemy_id\":1,\"enemy_name\":\"練習ロボット\",\"enemy_avatar_id\":\"ST0017\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":25,\"deck\":\"" + theDeck + "\",\"rank\":1,\"skilltypes\":-1},{\"enemy_id\":2,\"enemy_name\":\"男の子１\",\"enemy_avatar_id\":\"ST0025\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":15,\"deck\":\"FE0003,FE0003,FE0017,FE0017,FE0074,FE0074,FE0059,FE0059,FE0044,FE0044,FE0026,FE0072,FE0072,FE0073,FE0068,FE0068,FE0048,FE0041,FE0144,FE0144,FE0039,FE0039,FE0037,FE0037,FE0053,FE0053,FE0122,FE0122,FE0006,FE0006\",\"rank\":2,\"skilltypes\":-1},{\"enemy_id\":3,\"enemy_name\":\"男の子２\",\"enemy_avatar_id\":\"ST0020\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0138,FE0054,FE0054,FE0137,FE0137,FE0009,FE0009,FE0131,FE0131,FE0132,FE0132,FE0038,FE0038,FE0139,FE0139,FE0111,FE0111,FE0027,FE0027,FE0007,FE0093,FE0136,FE0136,FE0133,FE0133,FE0061,FE0080,FE0080,FE0081,FE0086\",\"rank\":3,\"skilltypes\":-1},{\"enemy_id\":4,\"enemy_name\":\"ヘラクレス\",\"enemy_avatar_id\":\"ST0021\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0090,FE0090,FE0097,FE0097,FE0106,FE0106,FE0004,FE0004,FE0092,FE0092,FE0087,FE0087,FE0035,FE0141,FE0141,FE0036,FE0067,FE0067,FE0134,FE0134,FE0119,FE0119,FE0107,FE0107,FE0135,FE0135,FE0088,FE0035,FE0123,FE0123\",\"rank\":4,\"skilltypes\":-1},{\"enemy_id\":5,\"enemy_name\":\"アッツラス\",\"enemy_avatar_id\":\"ST0013\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0020,FE0020,FE0020,FE0017,FE0017,FE0017,FE0003,FE0003,FE0003,FE0013,FE0013,FE0013,FE0021,FE0021,FE0021,FE0010,FE0010,FE0010,FE0002,FE0002,FE0002,FE0011,FE0011,FE0011,FE0008\",\"rank\":5,\"skilltypes\":-1},{\"enemy_id\":6,\"enemy_name\":\"プルート\",\"enemy_avatar_id\":\"ST0010\",\"ai_behaviour\":0,\"ai_difficulty\":0,\"hp\":20,\"deck\":\"FE0020,FE0020,FE0020,FE0017,FE0017,FE0017,FE0003,FE0003,FE0003,FE0013,FE0013,FE0013,FE0021,FE0021,FE0021,FE0010,FE0010,FE0010,FE0002,FE0002,FE0002,FE0011,FE0011,FE0011,FE0008\",\"rank\":6,\"skilltypes\":-1}]";
    // The new string is also kept in aiData, so after the first call the field holds the latest
    // returned JSON rather than the initializer's.
    return aiData;
  }

  /// <summary>
  /// Filled on the first call only; the Count check keeps Add from throwing on duplicate keys.
  /// Every call returns the same dictionary, so changes a caller makes are seen by later callers.
  /// All values are strings, the numeric ones included.
  /// </summary>
  public Dictionary<string, object> GetUserData() {
    if (userData.Count == 0) {
      userData.Add("user_id", "ccc0ae31-2157-11e6-b3d3-0606a3c72f67");
      userData.Add("public_id", "KGOGD5I4");
      userData.Add("username", "ComicExpo2016");
      userData.Add("rank", "0");
      userData.Add("points", "0");
      userData.Add("total_games", "0");
      userData.Add("total_wins", "0");
      userData.Add("disconnections", "0");
      // Callers must parse numeric entries from their string form. For example, Convert.ToInt32 on
      // "150" gives 150, while a direct (int) cast of the stored object throws
      // InvalidCastException.
      userData.Add("c_value", "150");
      userData.Add("avatar_id", "0");
      userData.Add("last_stage_id", "0");
      userData.Add("tutorial_flag", "7");
    }
    return userData;
  }

  /// <summary>
  /// Builds the player's 30-card deck under keys card_0 to card_29. Each value is an instance id
  /// followed by the six-character card code. The same dictionary is cleared and refilled on every
  /// call, so a reference kept from an earlier call changes as well.
  /// </summary>
  public Dictionary<string, object> GetSessionDeck() {

    // Clearing first keeps Add from throwing on the card_N keys left by the previous call.
    deckData.Clear();
    // KingsSyndicate9 overrides whatever deckType holds and forces deck 0.
    if (all_FactionController.controller.playerFaction == Faction.KingsSyndicate9) {
      // This assignment persists in the field: once forced, deckType stays 0 until ChangeDeck runs
      // again, and it is forced again while the faction is still KingsSyndicate9. Example:
      // deckType 2 with playerFaction KingsSyndicate9 yields deck 0, not deck 2.
      deckType = 0;
    }

    if (deckData.Count == 0) {
      // Each list has the same cards as one aiData opponent: deck 0 as enemy 3, deck 1 as enemy 2,
      // deck 2 as enemy 4, and deck 3 as enemy 1's initial deck. A deckType outside 0 to 3 adds
      // nothing, and the empty dictionary is returned.
      if (deckType == 0) {
        // Each value is a 36-character hyphenated id followed by the card code, 42 characters in
        // all, so the code can be read with Substring(36); here that gives FE0138.
        deckData.Add("card_0", "0a4027e6-2a46-11e6-b3d3-0606a3c72f67FE0138");
        deckData.Add("card_1", "0a41e995-2a46-11e6-b3d3-0606a3c72f67FE0054");
        deckData.Add("card_2", "0a41ead4-2a46-11e6-b3d3-0606a3c72f67FE0054");
        deckData.Add("card_3", "0a41eb30-2a46-11e6-b3d3-0606a3c72f67FE0137");
        deckData.Add("card_4", "0a41eb82-2a46-11e6-b3d3-0606a3c72f67FE0137");
        deckData.Add("card_5", "0a41ebe2-2a46-11e6-b3d3-0606a3c72f67FE0009");
        deckData.Add("card_6", "0a41ec2f-2a46-11e6-b3d3-0606a3c72f67FE0009");
        deckData.Add("card_7", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0131");
        deckData.Add("card_8", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0131");
        deckData.Add("card_9", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0132");
        deckData.Add("card_10", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0132");
        deckData.Add("card_11", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0038");
        deckData.Add("card_12", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0038");
        deckData.Add("card_13", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0139");
        deckData.Add("card_14", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0139");
        deckData.Add("card_15", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0111");
        deckData.Add("card_16", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0111");
        deckData.Add("card_17", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0027");
        deckData.Add("card_18", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0027");
        deckData.Add("card_19", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0093");
        deckData.Add("card_20", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0007");
        deckData.Add("card_21", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0136");
        deckData.Add("card_22", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0136");
        deckData.Add("card_23", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0133");
        deckData.Add("card_24", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0133");
        deckData.Add("card_25", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0061");
        deckData.Add("card_26", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0080");
        deckData.Add("card_27", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0080");
        deckData.Add("card_28", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0081");
        deckData.Add("card_29", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0086");
      } else if (deckType == 1) {
        // Chosen by ChangeDeck(1), which also sets GearworkRevolution. The cards are the same as
        // enemy 2's in aiData, with FE0037 and FE0039 in a slightly different order.
        deckData.Add("card_0", "0a4027e6-2a46-11e6-b3d3-0606a3c72f67FE0003");
        deckData.Add("card_1", "0a41e995-2a46-11e6-b3d3-0606a3c72f67FE0003");
        deckData.Add("card_2", "0a41ead4-2a46-11e6-b3d3-0606a3c72f67FE0017");
        deckData.Add("card_3", "0a41eb30-2a46-11e6-b3d3-0606a3c72f67FE0017");
        deckData.Add("card_4", "0a41eb82-2a46-11e6-b3d3-0606a3c72f67FE0074");
        deckData.Add("card_5", "0a41ebe2-2a46-11e6-b3d3-0606a3c72f67FE0074");
        deckData.Add("card_6", "0a41ec2f-2a46-11e6-b3d3-0606a3c72f67FE0059");
        deckData.Add("card_7", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0059");
        deckData.Add("card_8", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0044");
        deckData.Add("card_9", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0044");
        deckData.Add("card_10", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0026");
        deckData.Add("card_11", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0072");
        deckData.Add("card_12", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0072");
        deckData.Add("card_13", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0073");
        deckData.Add("card_14", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0068");
        deckData.Add("card_15", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0068");
        deckData.Add("card_16", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0048");
        deckData.Add("card_17", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0041");
        deckData.Add("card_18", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0144");
        deckData.Add("card_19", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0144");
        deckData.Add("card_20", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0037");
        deckData.Add("card_21", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0039");
        deckData.Add("card_22", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0039");
        deckData.Add("card_23", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0037");
        deckData.Add("card_24", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0053");
        deckData.Add("card_25", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0053");
        deckData.Add("card_26", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0122");
        deckData.Add("card_27", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0122");
        deckData.Add("card_28", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0006");
        deckData.Add("card_29", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0006");
      } else if (deckType == 2) {
        // Chosen by ChangeDeck(2) together with OrderOfTheBurningFeather. Changing a card here
        // does not change enemy 4 in aiData, so both lists need the same edit to keep them
        // matching.
        deckData.Add("card_0", "0a4027e6-2a46-11e6-b3d3-0606a3c72f67FE0090");
        deckData.Add("card_1", "0a41e995-2a46-11e6-b3d3-0606a3c72f67FE0090");
        deckData.Add("card_2", "0a41ead4-2a46-11e6-b3d3-0606a3c72f67FE0097");
        deckData.Add("card_3", "0a41eb30-2a46-11e6-b3d3-0606a3c72f67FE0097");
        deckData.Add("card_4", "0a41eb82-2a46-11e6-b3d3-0606a3c72f67FE0106");
        deckData.Add("card_5", "0a41ebe2-2a46-11e6-b3d3-0606a3c72f67FE0106");
        deckData.Add("card_6", "0a41ec2f-2a46-11e6-b3d3-0606a3c72f67FE0004");
        deckData.Add("card_7", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0004");
        deckData.Add("card_8", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0092");
        deckData.Add("card_9", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0092");
        deckData.Add("card_10", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0087");
        deckData.Add("card_11", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0087");
        deckData.Add("card_12", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0035");
        deckData.Add("card_13", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0035");
        deckData.Add("card_14", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0141");
        deckData.Add("card_15", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0141");
        deckData.Add("card_16", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0036");
        deckData.Add("card_17", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0067");
        deckData.Add("card_18", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0067");
        deckData.Add("card_19", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0134");
        deckData.Add("card_20", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0134");
        deckData.Add("card_21", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0119");
        deckData.Add("card_22", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0119");
        deckData.Add("card_23", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0107");
        deckData.Add("card_24", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0107");
        deckData.Add("card_25", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0135");
        deckData.Add("card_26", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0135");
        deckData.Add("card_27", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0088");
        deckData.Add("card_28", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0123");
        deckData.Add("card_29", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0123");
      } else if (deckType == 3) {
        // Chosen by ChangeDeck(3) together with MinistryOfScience. These cards equal enemy 1's
        // deck only in the aiData initializer; once GetRandomDeck runs, enemy 1 takes one of
        // aiDeck0 to aiDeck3 instead.
        deckData.Add("card_0", "0a4027e6-2a46-11e6-b3d3-0606a3c72f67FE0116");
        deckData.Add("card_1", "0a41e995-2a46-11e6-b3d3-0606a3c72f67FE0116");
        deckData.Add("card_2", "0a41ead4-2a46-11e6-b3d3-0606a3c72f67FE0025");
        deckData.Add("card_3", "0a41eb30-2a46-11e6-b3d3-0606a3c72f67FE0025");
        deckData.Add("card_4", "0a41eb82-2a46-11e6-b3d3-0606a3c72f67FE0056");
        deckData.Add("card_5", "0a41ebe2-2a46-11e6-b3d3-0606a3c72f67FE0056");
        deckData.Add("card_6", "0a41ec2f-2a46-11e6-b3d3-0606a3c72f67FE0016");
        deckData.Add("card_7", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0016");
        deckData.Add("card_8", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0085");
        deckData.Add("card_9", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0085");
        deckData.Add("card_10", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0101");
        deckData.Add("card_11", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0101");
        deckData.Add("card_12", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0013");
        deckData.Add("card_13", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0013");
        deckData.Add("card_14", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0110");
        deckData.Add("card_15", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0110");
        deckData.Add("card_16", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0098");
        deckData.Add("card_17", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0098");
        deckData.Add("card_18", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0105");
        deckData.Add("card_19", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0105");
        deckData.Add("card_20", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0103");
        deckData.Add("card_21", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0103");
        deckData.Add("card_22", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0115");
        deckData.Add("card_23", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0115");
        deckData.Add("card_24", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0033");
        deckData.Add("card_25", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0083");
        deckData.Add("card_26", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0083");
        deckData.Add("card_27", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0114");
        deckData.Add("card_28", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0114");
        deckData.Add("card_29", "0a41ec76-2a46-11e6-b3d3-0606a3c72f67FE0108");
      }
    }
    // Example: ChangeDeck(3) followed by this call yields 30 entries, card_0 to card_29.
    // ChangeDeck(7) under a faction other than KingsSyndicate9 yields 0 entries.
    return deckData;
  }

  /// <summary>
  /// Returns skillData unchanged. Unlike GetAiData, this getter and the ones below change no state,
  /// so repeated calls give the same value while the field is not reassigned.
  /// </summary>
  public string GetSkillData() {
    return skillData;
  }

  /// <summary>
  /// Hands back stagesCleared as stored. Strings are immutable, so a caller cannot alter the field
  /// through the returned reference.
  /// </summary>
  public string GetStageStatus() {
    return stagesCleared;
  }

  /// <summary>
  /// Returns userLocation unchanged; it is a separate field from the locationData returned by
  /// GetLocationData.
  /// </summary>
  public string GetUserLocation() {
    return userLocation;
  }

  /// <summary>
  /// Returns cardDataJson as stored, with no parsing here, so malformed JSON only shows up in the
  /// caller's parser.
  /// </summary>
  public string GetCardData() {
    return cardDataJson;
  }

  #endregion
}
