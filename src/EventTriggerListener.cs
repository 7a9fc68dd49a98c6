/*
 * Connects Unity UI pointer events to callbacks. Instances are fetched or added through Get, and
 * they receive click, enter and down events from the EventSystem. Each event is forwarded to the
 * matching delegate along with the object's GameObject and its pos value. The static OnClickAdd
 * overloads attach closures to an existing Button. The AddEventListener overloads add entries to
 * an EventTrigger, creating the component if needed. Both kinds capture fixed arguments when the
 * listener is registered.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerDownHandler {

	/// <summary>
	/// Passed unchanged to every delegate, so one shared callback can tell several listener objects
	/// apart.
	/// </summary>
	public int pos;
	public delegate void DelegateClick(GameObject go, int pos);
	public delegate void DelegateOnPointerEnter(GameObject go,int pos);
	public delegate void DelegateOnPointDown(GameObject go, int pos);
	public delegate void DelegateOnPointerExit();
	public DelegateClick onClick;
	public DelegateOnPointerEnter onEnter;
	public DelegateOnPointDown onPointDown;
	public DelegateOnPointerExit onExit;

	/// <summary>
	/// 获取组件
	/// </summary>
	/// <param name="go"></param>
	/// <returns></returns>
	public static EventTriggerListener Get(GameObject go)
	{
		// Reusing an existing component means repeated Get calls return the same listener and keep
		// the delegates already assigned.
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Each handler checks for null first, so an event with no assigned delegate is ignored.
		if(onClick != null)
		{
			onClick(this.gameObject, pos);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if(onEnter != null) {
			onEnter(this.gameObject, pos);
		}
	}
	public void OnPointerDown(PointerEventData eventData)
	{
		if(onPointDown != null)
		{
			onPointDown(this.gameObject,pos);
		}
	}



	/// <summary>
	/// Reuses any EventTrigger already on the object, so entries from several AddEventListener
	/// calls build up on one component.
	/// </summary>
	private static EventTrigger GetEventTrigger(GameObject go) {
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		if (trigger == null) {
			trigger = go.AddComponent<EventTrigger>();
		}
		return trigger;
	}

    /// <summary>
    /// Does nothing if the object has no Button. Each call adds another listener, so registering
    /// twice makes the action run twice per click.
    /// </summary>
    public static void OnClickAdd(GameObject go, Action listener)
    {
        Button btn = go.transform.GetComponent<Button>();
        if (btn == null)
            return;

        btn.onClick.AddListener(() => {
            listener();
        });
    }

    /// <summary>
    /// p1 is captured when the listener is added. For example, OnClickAdd(go, Select, 3) calls
    /// Select(3) on every click.
    /// </summary>
    public static void OnClickAdd<T>(GameObject go, Action<T> listener, T p1)
    {
        Button btn = go.transform.GetComponent<Button>();
        if (btn == null)
            return;

        btn.onClick.AddListener(() => {
            listener(p1);
        });
    }

    public static void OnClickAdd<T,U>(GameObject go, Action<T,U> listener, T p1, U p2)
    {
        Button btn = go.transform.GetComponent<Button>();
        if (btn == null)
            return;
        btn.onClick.AddListener(() => {
            listener(p1,p2);
        });
    }

    public static void OnClickAdd<T, U, K>(GameObject go, Action<T, U, K> listener, T p1, U p2, K p3)
    {
        Button btn = go.transform.GetComponent<Button>();
        if (btn == null)
            return;
        btn.onClick.AddListener(() => {
            listener(p1, p2,p3);
        });
    }

    /// <summary>
    /// Each call appends a new Entry even if one already exists for the same event type, so several
    /// actions can share a type. The BaseEventData argument is discarded.
    /// </summary>
    public static void AddEventListener( EventTriggerType type, GameObject go, Action listener) {
		EventTrigger trigger = GetEventTrigger(go);
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener((BaseEventData) => {
			listener();
		});
		trigger.triggers.Add(entry);
	}
	public static void AddEventListener<T>( EventTriggerType type, GameObject go, Action<T> listener,T p1) {
		EventTrigger trigger = GetEventTrigger(go);
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener((BaseEventData) => {
			listener(p1);
		});
		trigger.triggers.Add(entry);
	}
	public static void AddEventListener<T,U>(EventTriggerType type,  GameObject go, Action<T,U> listener, T p1, U p2) {
		EventTrigger trigger = GetEventTrigger(go);
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener((BaseEventData) => {
			listener(p1, p2);
		});
		trigger.triggers.Add(entry);
	}
	public static void AddEventListener<T, U,K>(EventTriggerType type, GameObject go, Action<T, U,K> listener, T p1, U p2, K p3) {
		EventTrigger trigger = GetEventTrigger(go);
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener((BaseEventData) => {
			listener(p1, p2,p3);
		});
		trigger.triggers.Add(entry);
	}

}
