/*
 * Keeps one UnityEvent per name, made when its first listener arrives. TriggerEvent invokes it and
 * ignores names that have no event. Both methods go through Instance, so the component must have
 * woken first, and names must match exactly.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named events without arguments. An event that nobody listens to is dropped.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    private Dictionary<string, UnityEvent> eventDictionary = new Dictionary<string, UnityEvent>();

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent;
        if (!Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent = new UnityEvent();
            Instance.eventDictionary.Add(eventName, thisEvent);
        }
        thisEvent.AddListener(listener);
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent;
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
