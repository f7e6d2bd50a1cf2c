/*
 * Marks one battle tutorial target. It shows its highlight when Tutorial_BattleManager raises
 * OnHighlight with an ID list containing highlightID, and hides it for any other list or on
 * OnStopHighlight. colorPingPongStarted records whether the ping-pong was started, so
 * StopHighlight stops it only then. Items without a highlight never subscribe.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{

    public Image highlight;
    public int highlightID;
    public int targetID;

    private bool colorPingPongStarted;

    /// <summary>
    /// Subscribes only when a highlight is assigned; OnDestroy removes the handlers from the static
    /// events so destroyed items are no longer referenced.
    /// </summary>
    void Awake()
    {
        if (highlight != null)
        {
            Tutorial_BattleManager.OnHighlight += Highlight;
            Tutorial_BattleManager.OnStopHighlight += StopHighlight;

            highlight.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        Tutorial_BattleManager.OnHighlight -= Highlight;
        Tutorial_BattleManager.OnStopHighlight -= StopHighlight;
    }

    void Highlight(int[] ID)
    {

        // Only the first matching ID matters, since the method returns as soon as one is found.
        for (int i = 0; i < ID.Length; i++)
        {
            if (highlightID == ID[i])
            {
                // Any exception from the utility calls, for example a missing all_GameObjectUtils,
                // is swallowed, and the highlight stays active.
                try
                {
                    highlight.gameObject.SetActive(true);
                    colorPingPongStarted = true;
                    highlight.gameObject.GetComponent<all_GameObjectUtils>().StartColorPingPong();

                    highlight.gameObject.GetComponent<all_GameObjectUtils>().StartYoyoScaling();
                }
                catch (System.Exception)
                {
                }

                return;
            }
        }
        // A list without this item's ID hides its highlight, so each OnHighlight leaves only the
        // listed items lit.
        StopHighlight();
    }

    void StopHighlight()
    {
        if (highlight != null)
        {
            if (colorPingPongStarted)
            {
                highlight.gameObject.GetComponent<all_GameObjectUtils>().StopColorPingPong();
                colorPingPongStarted = false;
            }
            highlight.gameObject.SetActive(false);
        }
    }
}
