/*
 * Keeps one persistent instance that holds a list of factions and looks them up by ID. It also
 * holds the player and enemy faction choices. The player choice is set to KingsSyndicate9 whenever
 * the scene controller announces a scene change.
 */
using System.Collections.Generic;
using UnityEngine;

public class all_FactionController : MonoBehaviour
{
    // Singleton Instance
    public static all_FactionController controller { get; private set; }

    // Faction List

    private List<all_Faction> factions = new List<all_Faction>();


    public Faction playerFaction = Faction.MinistryOfScience;
    public Faction enemyFaction = Faction.MinistryOfScience;

    private void Awake()
    {
        // A second instance removes only this component, not its GameObject.
        if (controller != null)
            Destroy(this);
        else
            controller = this;
        DontDestroyOnLoad(gameObject);

        // The subscription is made in every Awake, including on an instance whose component was
        // just destroyed.
        all_SceneController.OnSceneWillChange += OnSceneWillChange;
    }

    void OnSceneWillChange()
    {
        playerFaction = Faction.KingsSyndicate9;
    }

    /// <summary>
    /// Linear search; with duplicate IDs the first one added wins, and an unknown ID gives null.
    /// </summary>
    public all_Faction GetFaction(int factionID)
    {
        for (int i = 0; i < factions.Count; i++)
        {
            if (factions[i].factionID == factionID)
                return factions[i];
        }
        return null;
    }

    public void AddFaction(all_Faction faction)
    {
        factions.Add(faction);
    }
}
