using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the event and news list. GameEventManager instantiates the entry prefab for each
/// advertise it loads and hands it the event through SetReference. The entry's button calls
/// OpenEvent, which opens the event's detail panel on the manager.
/// </summary>
public class menu_GameEventObject : MonoBehaviour
{
	[Header("UiReferences")]
	public Text typeText;
	public Text timeText;

	private GameEventManager manager;
	private GameEvent gameEvent;

	/// <summary>
	/// Stores the manager and the event and labels the entry the way the detail panel does:
	/// "Event" or "News", then the start and end time.
	/// </summary>
	public void SetReference(GameEventManager manager, GameEvent gameEvent)
	{
		this.manager = manager;
		this.gameEvent = gameEvent;

		if (typeText != null)
		{
			typeText.text = gameEvent.isEvent ? "Event" : "News";
		}
		if (timeText != null)
		{
			timeText.text = gameEvent.startTime + " - " + gameEvent.endTime;
		}
	}

	/// <summary>
	/// Called by the entry's button. Does nothing before SetReference has run.
	/// </summary>
	public void OpenEvent()
	{
		if (manager != null && gameEvent != null)
		{
			manager.OpenEvent(gameEvent);
		}
	}
}
