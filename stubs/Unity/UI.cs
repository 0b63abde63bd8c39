/*
 * Stand-in for Unity's UI (Text, Image, Button, Slider, InputField, ScrollRect, CanvasScaler),
 * UnityEvent and the EventSystems pointer interfaces. EventSystem.Send is the host's way to press,
 * drag, release and click: the event goes to the first object, from the target up its parents,
 * that has an active handler for it, as Unity's event system does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToList())
                a();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
                onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public float maxValue = 1;
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp(value, 0, maxValue); } }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    /// <summary>Moves its content sideways by the drag.</summary>
    public class ScrollRect : Behaviour, IDragHandler
    {
        public RectTransform content;
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData)
        {
            if (content != null)
                content.anchoredPosition += new Vector2(eventData.delta.x, 0);
        }
        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position, delta;
        public GameObject pointerEnter;
        public RaycastResult pointerCurrentRaycast;
    }

    public static class EventSystem
    {
        /// <summary>Sends a pointer event to the first handler from target up its parents; returns
        /// the object that took it, or null.</summary>
        public static GameObject Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = t.gameObject.components.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
                if (handlers.Count == 0)
                    continue;
                foreach (T h in handlers)
                {
                    try
                    {
                        call(h, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                return t.gameObject;
            }
            return null;
        }
    }
}
