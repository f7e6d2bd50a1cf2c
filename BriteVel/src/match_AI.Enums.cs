/*
 * Two private enums for match_AI, each with Invalid as default.
 */
using UnityEngine;
using NorriFen;

public partial class match_AI : all_Player
{
    enum MatchingType { Invalid, Equals, More, Less };
    enum PreferedZone { Invalid, Attacker, Supporter };
}
