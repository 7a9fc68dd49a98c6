/*
 * Keeps one multicast delegate per event name; the public overloads only choose a delegate type
 * and go through the private Add, Remove and Get. The first listener fixes an event's signature. A
 * listener of another delegate type is refused with a log, and a trigger with other argument types
 * logs and calls nothing. Removing the last listener drops the name, so the next listener may set
 * a new signature.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// String-keyed events with no, one or two typed arguments. A listener is called with the
/// arguments its event is triggered with; listeners of another signature are reported.
/// </summary>
public class EventManager
{
    private Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public void AddEventListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public void AddEventListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public void AddEventListener<T, U>(string eventType, Action<T, U> handler)
    {
        Add(eventType, handler);
    }

    public void RemoveEventListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public void RemoveEventListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public void RemoveEventListener<T, U>(string eventType, Action<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public void TriggerEvent(string eventType)
    {
        // Listeners run in the order they were added, and one that throws stops the rest. callback
        // is a snapshot, so listeners added or removed during the call take effect only from the
        // next trigger.
        Action callback = Get<Action>(eventType);
        if (callback != null)
            callback();
    }

    public void TriggerEvent<T>(string eventType, T arg1)
    {
        Action<T> callback = Get<Action<T>>(eventType);
        if (callback != null)
            callback(arg1);
    }

    public void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
    {
        Action<T, U> callback = Get<Action<T, U>>(eventType);
        if (callback != null)
            callback(arg1, arg2);
    }

    private void Add(string eventType, Delegate handler)
    {
        Delegate d;
        // Types must match exactly: after AddEventListener<int>("hp", f), an Action<string> or
        // even an Action<object> for "hp" is refused. When the key is missing, d stays null, and
        // Delegate.Combine gives the handler alone.
        if (eventTable.TryGetValue(eventType, out d) && d != null && d.GetType() != handler.GetType())
        {
            Debug.LogError("Listener for event " + eventType + " has signature " + handler.GetType() + ", others have " + d.GetType());
            return;
        }
        eventTable[eventType] = Delegate.Combine(d, handler);
    }

    private void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
            return;
        // Delegate.Remove drops only the last occurrence of handler, so a handler added twice
        // needs two removals; the result is null once no listener is left.
        d = Delegate.Remove(d, handler);
        if (d == null)
            eventTable.Remove(eventType);
        else
            eventTable[eventType] = d;
    }

    private T Get<T>(string eventType) where T : class
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
            return null;
        T callback = d as T;
        if (callback == null)
            Debug.LogError("Event " + eventType + " is triggered with " + typeof(T) + ", its listeners take " + d.GetType());
        return callback;
    }
}
