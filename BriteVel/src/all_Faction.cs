/*
 * Holds one faction's identity, description and points, plus a member list that grows only through
 * AddMember and is read through GetMember.
 */
using System.Collections.Generic;

public class all_Faction
{
    // Fields
    public Faction currentFaction = Faction.Invalid;

    public int factionID;

    public string factionName;

    public string factionDesc;

    public int numberOfMember;

    public int points;

    private List<all_Player> memberList = new List<all_Player>();

    // Methods

    public void AddMember(all_Player newMember)
    {
        memberList.Add(newMember);
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it change this faction's
    /// members.
    /// </summary>
    public List<all_Player> GetMember()
    {
        return memberList;
    }
}
