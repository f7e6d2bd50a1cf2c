/*
 * Keeps one scene-persistent controller that builds the local and opponent players, exposes them
 * through static fields, and starts and ends their match sessions. CreateNewPlayer, called
 * directly or through CreateOpponent, puts each new all_Player on its own persistent GameObject,
 * adds it to the participants list and stores it as local or opponent. PrepareSession needs both
 * static players set, because it creates their sessions, colors them and then starts the deck
 * build. SessionDone ends every participant's session and drops the opponent references.
 */
using UnityEngine;
using System.Collections.Generic;

public class all_PlayerController : MonoBehaviour {

    //GAMEOBJECTS
    GameObject localPlayerObject;
    GameObject opponentPlayerObject;

    //DATA VARIABLES
    List<all_Player> participants = new List<all_Player>();

    public Color serverColor = new Color();
    public Color clientColor = new Color();

    /// <summary>
    /// CreateNewPlayer replaces these; other classes read the current local and opponent players
    /// through them.
    /// </summary>
    public static all_Player localPlayer = new all_Player();
    public static all_Player opponentPlayer = new all_Player();

    public static all_PlayerController PlayerController { get; private set; } // Property

    float Screenratio;

    /// <summary>
    /// A second instance destroys its own GameObject and returns, so the first one stays the only
    /// PlayerController.
    /// </summary>
    private void Awake()
    {
        if (PlayerController != null && PlayerController != this)
        {
            Destroy(gameObject);
            return;
        }

        PlayerController = this;

        float width = Screen.width;
        float height = Screen.height;

        // Worked out once at startup, so 1920 by 1080 gives about 1.78; later resolution changes
        // are not picked up.
        Screenratio = (width / height);

        DontDestroyOnLoad(gameObject);
    }
    //PUBLIC FUNCTIONS
    public float GetScreenRatio()
    {
        return Screenratio;
    }

    public void CreateNewPlayer(Dictionary<string, object> PlayerInfo, bool isLocal)
    {

        GameObject newPlayerObject = new GameObject();
        all_Player newPlayer = null;

        // Without a current Photon room, a non-local player is an AI, and match_AI is added in
        // place of all_Player.
        if (!isLocal && all_PhotonController.PhotonController.CurrentRoom == null)
        {
            Debug.Log("Create AI object");
            newPlayer = newPlayerObject.AddComponent<match_AI>();
            newPlayer.SetupPlayer(PlayerInfo);
            
        }
        else
        {
            newPlayer = newPlayerObject.AddComponent<all_Player>();

            newPlayer.SetupPlayer(PlayerInfo);
        }

        newPlayerObject.name = newPlayer.GetUsername();
        // Keeps the player alive across scene loads; ClearOpponent is the method here that
        // destroys the opponent's object.
        DontDestroyOnLoad(newPlayerObject);
        AddParticipant(newPlayer);

        if (isLocal)
        {
            localPlayer = newPlayer;
            localPlayerObject = newPlayerObject;
        }
        else
        {
            opponentPlayer = newPlayer;
            opponentPlayerObject = newPlayerObject;
        }
    }

    /// <summary>
    /// Fills the keys SetupPlayer reads, but public_id, disconnections and last_stage_id are not
    /// sent, so those keep their defaults. The session is then prepared at once, so the local
    /// player must already exist.
    /// </summary>
    public void CreateOpponent(string userID, string username, int points, int userRank, string avatarID, int totalGames, int totalWins)
    {
        //Create dictionary of the player info
        Dictionary<string, object> Opponent = new Dictionary<string, object>();
        Opponent.Add("user_id", userID);
        Opponent.Add("username", username);
        Opponent.Add("points", points);
        Opponent.Add("rank", userRank);
        Opponent.Add("avatar_id", avatarID);
        Opponent.Add("total_games", totalGames);
        Opponent.Add("total_wins", totalWins);

        CreateNewPlayer(Opponent, false);

        PrepareSession();
    }



    public Color GetUserColor()
    {
        return localPlayer.GetUserColor();
    }

    public Color GetEnemyColor()
    {
        return opponentPlayer.GetUserColor();
    }

    public all_Player GetLocalPlayer()
    {
        return localPlayer;
    }

    public GameObject GetLocalPlayerObject()
    {
        return localPlayerObject;
    }

    public all_Player GetOpponentPlayer()
    {
        return opponentPlayer;
    }

    public GameObject GetOpponentPlayerObject()
    {
        return opponentPlayerObject;
    }

    public void ClearOpponent()
    {
        // The destroyed player is not removed from participants here.
        Destroy(opponentPlayerObject);
        opponentPlayer = null;
        opponentPlayerObject = null;
        Debug.Log("destroyed opponent object");
    }
    public void AddParticipant(all_Player newParticipant)
    {
        participants.Add(newParticipant);
    }

    /// <summary>
    /// Both players get a session; the deck is built only in single player or when animeExpo is
    /// set.
    /// </summary>
    public void PrepareSession()
    {

       

        // CreateSession does nothing for a player that already has a session, so the later
        // opponent calls below add no second component.
        localPlayer.CreateSession();
        // Over Photon the opponent's side of the match is kept too (its health, quantum and cards).
        opponentPlayer.CreateSession();

        localPlayer.SetPlayerColor(serverColor);

        opponentPlayer.SetPlayerColor(clientColor);

        // Without animeExpo, a deck is built only when the single player menu is the active one;
        // otherwise no deck is started here.
        if (!all_ConnectionController.Connectioncontroller.animeExpo)
        {
            if (menu_UiController.UIController.currentActiveMenu == Menus.SinglePlayer)
            {
                opponentPlayer.CreateSession();

                if (!all_ConnectionController.Connectioncontroller.animeExpo)
                {
                    // A tutorialFlag of 5 or less gives the tutorial deck; higher values fetch the
                    // user's cards with LoadSessionCards as the callback.
                    if (all_ConnectionController.Connectioncontroller.tutorialFlag <= 5)
                    {
                        all_CardManager.Cardmanager.CreateTutorialDeck();
                    }
                    else
                    {
                        all_ConnectionController.Connectioncontroller.GetAllUserCards(all_ConnectionController.Connectioncontroller.LoadSessionCards);
                    }
                }
                else
                {
                    all_CardManager.Cardmanager.CreateSessionDeck(all_ConnectionController.Connectioncontroller.comicExpo.GetSessionDeck(), true);
                }
            }
        }
        else
        {
            opponentPlayer.CreateSession();

            if (!all_ConnectionController.Connectioncontroller.animeExpo)
            {
                if (all_ConnectionController.Connectioncontroller.tutorialFlag <= 5)
                {
                    all_CardManager.Cardmanager.CreateTutorialDeck();
                }
                else
                {
                    all_ConnectionController.Connectioncontroller.GetAllUserCards(all_ConnectionController.Connectioncontroller.LoadSessionCards);
                }
            }
            else
            {
                // In this branch animeExpo is set, so the session deck comes from comicExpo.
                all_CardManager.Cardmanager.CreateSessionDeck(all_ConnectionController.Connectioncontroller.comicExpo.GetSessionDeck(), true);
            }
        }
    }

    public void ClearParticipantsList()
    {
        participants.Clear();
    }

    public void SessionDone()
    {
        foreach (all_Player player in participants)
        {
            player.SessionDone();
        }

        //Hack for flow
        opponentPlayer = null; //reset this as it is not self-cleaning
        // Only the reference is dropped; the opponent GameObject itself is not destroyed here.
        opponentPlayerObject = null;
        //Second hack
        if(participants.Count > 1)
        {
            // Index 1 is the second player added, which is the opponent only when the local player
            // was created first; the entry at index 0 stays in the list.
            participants.RemoveAt(1);
        }
        
    }
}
