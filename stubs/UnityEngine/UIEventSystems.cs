// Plain stand-in for Unity's UnityEngine.EventSystems, written for this project. Nothing raycasts:
// the host decides what a tap reaches and calls the handlers itself.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// Only PointerDown entries ever fire in this stub, since OnPointerDown is its one handler,
    /// whereas Unity's EventTrigger also dispatches click, drag, submit and the other listed event
    /// types.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> entries = new List<Entry>();

        public List<Entry> triggers { get => entries ?? (entries = new List<Entry>()); set => entries = value; }

        // Host-facing: the host calls this when it decides the pointer reaches this object.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry != null && entry.eventID == EventTriggerType.PointerDown) entry.callback?.Invoke(eventData);
        }
    }
}
