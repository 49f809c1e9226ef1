using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton message hub; a second instance removes only its component, not its GameObject.
/// </summary>
public class EventManager : MonoBehaviour {
    public static EventManager Instance;

    // The types of events that can be subscribed to
    public enum EventID
    {
        MOUSE_DOWN,
        MOUSE_UP,
        MOUSE_DRAG,
        LOD_SETTING_CHANGED,
    };

    /// <summary>
    /// Lists are created the first time an event ID is registered; duplicate registrations are kept
    /// and invoked twice.
    /// </summary>
    Dictionary<EventID, List<EventCallback>> _listeners = new Dictionary<EventID, List<EventCallback>>();

    // Called when an event occurs.
    public delegate void EventCallback(EventID eventID);

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroys only this component; Instance keeps pointing at the first one.
            Destroy(this);
        }
    }

    // Register a callback against specified event
    public void RegisterCallback(EventID eventID, EventCallback callback)
    {
        if (!_listeners.ContainsKey(eventID))
        {
            _listeners.Add(eventID, new List<EventCallback>());
        }
        _listeners[eventID].Add(callback);
    }

    // Unregister a callback against specified event, if the event and callback exist.
    public void UnregisterCallback(EventID eventID, EventCallback callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            // Removes one matching delegate; unknown callbacks are ignored.
            _listeners[eventID].Remove(callback);
        }
    }

    // Signal all listeners that an event has occurred
    public void PostEvent(EventID eventID)
    {
        // If there are no subscribers just leave
        if (_listeners.ContainsKey(eventID))
        {
            // Invoke() all the subscribed callback functions
            foreach (EventCallback callback in _listeners[eventID])
                callback(eventID);
        }
    }
}
