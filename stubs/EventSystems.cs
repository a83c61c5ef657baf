// Stand-in for Unity's UI event system (UnityEngine.EventSystems): pointer presses are fed in by the host
// through EventSystem.PointerDown/PointerUp and delivered to the pointer handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public int pointerId;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }
        static readonly Dictionary<int, Vector2> pressed = new Dictionary<int, Vector2>();

        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// True only while that pointer id is held down through PointerDown, whatever lies under
        /// it, whereas Unity reports whether the pointer is over an event-system object, pressed or
        /// not.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pressed.ContainsKey(pointerId);

        public static void PointerDown(GameObject go, Vector2 position, int pointerId)
        {
            pressed[pointerId] = position;
            Bubble(go, new PointerEventData(current) { position = position, pointerId = pointerId }, ExecuteEvents.pointerDownHandler);
        }

        public static void PointerUp(GameObject go, int pointerId)
        {
            // The up event carries the position stored at the press, or zero for an id never
            // pressed, whereas Unity reports where the pointer is at release.
            pressed.TryGetValue(pointerId, out var position);
            pressed.Remove(pointerId);
            Bubble(go, new PointerEventData(current) { position = position, pointerId = pointerId }, ExecuteEvents.pointerUpHandler);
        }

        static void Bubble<T>(GameObject go, BaseEventData data, ExecuteEvents.EventFunction<T> f)
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (ExecuteEvents.Execute(t.gameObject, data, f)) return;
        }

        internal static void Clear() => pressed.Clear();
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);

        public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> functor)
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (c == null || !(c is T h) || !c.IsEnabled) continue;
                handled = true;
                try { functor(h, data); }
                catch (Exception e) { StandIn.Engine.LogException(e); }
            }
            return handled;
        }
    }
}
