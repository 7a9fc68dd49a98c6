// Stand-in for UnityEngine.EventSystems: the pointer and drag handler interfaces, event data,
// EventTrigger with its entries, and the dispatch that the start's click and drag go through:
// an event goes to the first object up from the target that has a handler for it, and to every
// handler component on that object, as Unity's ExecuteEvents does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped here. Unity's BaseEventData keeps it and exposes
        /// currentInputModule and selectedObject through it, and nothing here has those.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists in this stub, while Unity's InputButton also has Right = 1 and Middle =
        /// 2, so right and middle presses can't be represented.
        /// </summary>
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public Camera pressEventCamera { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
    }

    /// <summary>
    /// This enum lacks Unity's Scroll (7) through InitializePotentialDrag (12), Submit (15) and
    /// Cancel (16). The EventTrigger below likewise implements no scroll, select, move, submit or
    /// cancel handler.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        BeginDrag = 13, EndDrag = 14
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
            set => m_Delegates = value;
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Current is set once in Awake, only while it is null, and never cleared. Unity tracks the
        /// enabled event systems and drops one from current when it is disabled or destroyed.
        /// </summary>
        void Awake() { if (current == null) current = this; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool any = false;
            if (target == null || !target.activeInHierarchy) return false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || c is Behaviour b && !b.isActiveAndEnabled) continue;
                any = true;
                try { functor(handler, eventData); } catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(root);
            return target != null && Execute(target, eventData, functor) ? target : null;
        }
        /// <summary>
        /// ExecuteEvents here has no dropHandler, and no scroll, select, move, submit or cancel
        /// functors, unlike Unity's. So OnDrop, including EventTrigger's Drop entries, can't be
        /// dispatched through ExecuteEvents in this stub.
        /// </summary>
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler => (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler => (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, d) => h.OnEndDrag((PointerEventData)d);
    }
}

namespace StandIn
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>The pointer as the start moves it: taps and drags sent through the event system.</summary>
    public static class Pointer
    {
        static GameObject s_Pressed, s_Dragged;
        static PointerEventData s_Data;

        /// <summary>The screen point of an object: UI under an overlay canvas in pixels, the rest through the main camera.</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay) return go.transform.position;
            Camera cam = canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }

        /// <summary>Presses on the object: pointer enter and down, mouse button 0 down.</summary>
        public static void Down(GameObject target)
        {
            Vector2 p = ScreenPointOf(target);
            Input.SetMousePosition(p);
            Input.PressMouse(0);
            s_Data = new PointerEventData(EventSystem.current) { position = p, pointerEnter = target, pressEventCamera = Camera.main };
            ExecuteEvents.ExecuteHierarchy(target, s_Data, ExecuteEvents.pointerEnterHandler);
            GameObject down = ExecuteEvents.ExecuteHierarchy(target, s_Data, ExecuteEvents.pointerDownHandler);
            s_Pressed = down ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            s_Dragged = ExecuteEvents.GetEventHandler<IDragHandler>(target) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(target);
        }

        /// <summary>Moves the pressed pointer to a screen point (begin drag on the first move).</summary>
        public static void Move(Vector2 to)
        {
            if (s_Data == null) return;
            s_Data.position = to;
            Input.SetMousePosition(to);
            if (s_Dragged != null)
            {
                if (!s_Data.dragging)
                {
                    s_Data.dragging = true;
                    ExecuteEvents.Execute(s_Dragged, s_Data, ExecuteEvents.beginDragHandler);
                }
                ExecuteEvents.Execute(s_Dragged, s_Data, ExecuteEvents.dragHandler);
            }
        }

        /// <summary>Releases: pointer up, a click when not dragged, end drag and drop.</summary>
        public static void Up(GameObject target)
        {
            if (s_Data == null) return;
            Input.ReleaseMouse(0);
            if (s_Pressed != null) ExecuteEvents.Execute(s_Pressed, s_Data, ExecuteEvents.pointerUpHandler);
            if (!s_Data.dragging)
            {
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                if (click != null && click == s_Pressed) ExecuteEvents.Execute(click, s_Data, ExecuteEvents.pointerClickHandler);
            }
            else
            {
                ExecuteEvents.Execute(s_Dragged, s_Data, ExecuteEvents.endDragHandler);
            }
            ExecuteEvents.ExecuteHierarchy(target, s_Data, ExecuteEvents.pointerExitHandler);
            s_Data = null; s_Pressed = null; s_Dragged = null;
        }
    }
}
