/*
 * Handles one chat entry button. A press on it, or a drop onto it, either toggles the shared enemy
 * mute flag and relabels the button, or, when ChatMute is off, sends its Localize text as the
 * player's chat. Either way the chat box then closes. Hovering shows the pressed sprite and
 * leaving shows the ready one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class match_SendMessage : MonoBehaviour, IPointerDownHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public all_LocalizeTextSprite Localize;
    public match_Chat Chat;
    public Sprite ChatPressed;
    public Sprite ChatReady;
    public bool ChatMute = false;


    public void OnDrop(PointerEventData eventData)
    {
        this.gameObject.GetComponent<Image>().sprite = ChatReady; //when you drop the hedge the sprite becomes ready 
        if (ChatMute == true)
        {
            // enemyMuted is static on match_Chat, so every mute button flips one shared flag.
            match_Chat.enemyMuted = !match_Chat.enemyMuted;

            if (match_Chat.enemyMuted == true)
            {
                Debug.Log("MUTED!");
                Localize.SetText("049"); // mute hedge
            }
            else
            {
                Debug.Log("UNMUTED!");
                Localize.SetText("048"); // unmute hedge
            }
        }
        else
        {
            // Passes the localized text component itself, not a plain string.
            Chat.SetPlayerChat(Localize);
        }
        Chat.CloseChatbox();//HID
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.gameObject.GetComponent<Image>().sprite = ChatPressed;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.gameObject.GetComponent<Image>().sprite = ChatReady;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Same steps as OnDrop, so releasing a drag from the chat handle here and tapping directly
        // have the same effect.
        this.gameObject.GetComponent<Image>().sprite = ChatReady;
        if (ChatMute == true)
        {
            match_Chat.enemyMuted = !match_Chat.enemyMuted;

            if (match_Chat.enemyMuted == true)
            {
                Debug.Log("MUTED!");
                Localize.SetText("049"); // change to mute language
            }
            else
            {
                Debug.Log("UNMUTED!");
                Localize.SetText("048"); // change to unmute language
            }
        }
        else
        {
            Chat.SetPlayerChat(Localize);
        }
        Chat.CloseChatbox();//HIDE
    }


}
