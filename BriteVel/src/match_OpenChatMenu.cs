/*
 * A press on this element opens the chat box; ending a drag that began here closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class match_OpenChatMenu : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    public match_Chat Chat;

    public void OnBeginDrag(PointerEventData eventData)
    {
    }
    /// <summary>
    /// Left empty on purpose: Unity only sends end-drag events to an object that also handles drag.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }
    public void OnEndDrag(PointerEventData eventData)
    {
        Chat.CloseChatbox();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        Chat.OpenChatbox();
    }
}
