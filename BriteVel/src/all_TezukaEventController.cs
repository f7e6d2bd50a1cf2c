/*
 * Keeps a persistent singleton list of events keyed by event_id. AddToEventList appends an unknown
 * event, or folds the incoming event's first goal into the stored one. HandleProgressResponse
 * reads an event ID and a progress value from a response dictionary and applies the progress to
 * the matching stored event.
 */
using UnityEngine;
using System.Collections.Generic;

public class all_TezukaEventController : MonoBehaviour {

	public static all_TezukaEventController TezukaEventController {get; private set;}

	public List<TezukaEvent> currentEvents = new List<TezukaEvent>();

	private void Awake()
	{
		// Singleton.
		if(TezukaEventController != null && TezukaEventController != this)
		{
			Destroy(gameObject);
			return;
		}
		
		TezukaEventController = this;
		DontDestroyOnLoad(gameObject);
	}

	public void SaveEvents(List<TezukaEvent> eventList)
	{
		// Stores the caller's list itself rather than a copy.
		currentEvents = eventList;
	}

	public void AddToEventList(TezukaEvent newEvent)
	{
		if(GetTezukaEvent(newEvent.event_id) != null)
		{
			TezukaEvent _event = GetTezukaEvent(newEvent.event_id);
			// Only the incoming event's first goal is merged, so that event must carry at least
			// one goal; any further goals are ignored.
			if(!_event.GoalAlreadyInList(newEvent.listOfGoals[0]))
			{
				_event.AddGoal(newEvent.listOfGoals[0]);
			}
		}
		else
		{
			currentEvents.Add(newEvent);
		}
	}

	public TezukaEvent GetTezukaEvent(string id)
	{
		TezukaEvent eventX = null;
		for(int i = 0; i < currentEvents.Count; i++)
		{
			if(currentEvents[i].event_id == id)
			{
				return currentEvents[i];
			}
		}
		return eventX;
	}

	public void HandleProgressResponse(Dictionary<string,object> presentInfo)
	{
		Debug.Log("Handling progress");
		string event_id = string.Empty;
		// Missing keys leave an empty ID and progress -1; an ID with no stored event is ignored.
		int progress = -1;

		object dataX;
		if(presentInfo.TryGetValue("event_id", out dataX))
		{
			event_id = dataX.ToString();
		}
		if(presentInfo.TryGetValue("progress", out dataX))
		{
			// Convert.ToInt32 throws when the value is not numeric.
			progress = System.Convert.ToInt32(dataX);
		}
		if(GetTezukaEvent(event_id) != null)
		{
			GetTezukaEvent(event_id).SetProgress(progress);
		
			Debug.Log("<color=red>event </color> "+GetTezukaEvent(event_id).event_id+"has progress: "+GetTezukaEvent(event_id).progress);
			Debug.Log("<color=red>event </color> "+GetTezukaEvent(event_id).event_id+"has goal: "+GetTezukaEvent(event_id).listOfGoals.Count);
		}
	}

}
