/*
 * Button handler that forwards a mulligan to the local player's session, which is looked up again
 * whenever the object is enabled.
 */
using UnityEngine;

public class match_MulliganBtn : MonoBehaviour
{
    match_Session session;

    void OnEnable()
    {
        session = all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo();
    }
    public void PerformMulligan()
    {
        session.PerformMulligan();
    }
}
