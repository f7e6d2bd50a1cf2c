/*
 * Receives pointer clicks and submit events, but both handlers are empty, so m_OnClick is only
 * held here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class ButtonExtended : MonoBehaviour, IPointerClickHandler, ISubmitHandler {
    
    public string test = string.Empty;

    /// <summary>
    /// FormerlySerializedAs keeps values saved under the name onClick.
    /// </summary>
    [SerializeField, FormerlySerializedAs("onClick")]
    public ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
	
	public void OnPointerClick (PointerEventData eventData)
    {
	}

    public void OnSubmit(BaseEventData eventData)
    {
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    [Serializable]
    public class ButtonClickedEvent : UnityEvent
    {

    }
}
