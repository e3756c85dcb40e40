/*
 * A global event bus. Handlers subscribe through static methods to the GameEvent of the single
 * Instance. SendEvent calls them at once, while SendEventDeferred queues the args for the next
 * Update. GameEventArgs carries a type plus two slots each for objects, ints, floats and strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum eEventType
{
    STATISTICS_LOADED,
    PLAYER_HIT,
    PLAYER_DEAD,
}

public class GameEventArgs : EventArgs
{
    public eEventType nType;

    public GameObject obj1;
    public GameObject obj2;

    public int nParam1;
    public int nParam2;

    public float fParam1;
    public float fParam2;

    public String strParam1 = String.Empty;
    public String strParam2 = String.Empty;

    public GameEventArgs() { }
    public GameEventArgs(eEventType type)
    {
        nType = type;
    }
}

public class EventsManager : MonoBehaviour
{
    public static EventsManager Instance;
	
	public delegate void GameEventHandler(EventsManager sender, GameEventArgs _event);
    event GameEventHandler GameEvent;

    List<GameEventArgs> arrDeferredEvents = new List<GameEventArgs>();

    public void Awake()
    {
		// A second manager only logs a warning and still takes over Instance; handlers registered
		// on the earlier one stay with it.
		if (Instance != null)
		{
			Debug.LogWarning("More then one Events Manager!");
		}

        Instance = this;
    }
	
    public void Update()
    {
        if(arrDeferredEvents.Count>0)
        {
            // The queue is copied and cleared before dispatch, so handlers that defer new events
            // add them to the next frame's batch rather than to the list being walked.
            List<GameEventArgs> arrCopy = new List<GameEventArgs>();
            foreach(var _event in arrDeferredEvents)
            {
                arrCopy.Add(_event);
            }

            arrDeferredEvents.Clear();

            foreach (var _event in arrCopy)
            {
                // GameEvent is checked again for each event, because a handler may unregister the
                // last subscriber partway through.
                if (GameEvent != null) GameEvent(EventsManager.Instance, _event);
            }

            arrCopy.Clear();
        }
    }

    public void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

	public static void Register(GameEventHandler handler)
	{
		if(EventsManager.Instance)
		{
			// Removing before adding means registering the same handler twice leaves one
			// subscription.
			EventsManager.Instance.GameEvent -= handler;
			EventsManager.Instance.GameEvent += handler;	
		}
		else
		{
			Debug.Log("Invalid event register");
		}
	}
	
	public static void UnRegister(GameEventHandler handler)
	{
		if(EventsManager.Instance)
		{
			EventsManager.Instance.GameEvent -= handler;
		}
	}
	
	public static void SendEvent(GameEventArgs _event)
	{
		if(EventsManager.Instance && EventsManager.Instance.GameEvent!=null)
		{
			EventsManager.Instance.GameEvent(EventsManager.Instance, _event);
		}
		else
		{
			Debug.Log("No handlers");
		}
	}

    public static void SendEventDeferred(GameEventArgs _event)
    {
        // With no Instance, the deferred event is dropped without a log, unlike SendEvent.
        if (EventsManager.Instance)
        {
            EventsManager.Instance.arrDeferredEvents.Add(_event);
        }
    }
}
