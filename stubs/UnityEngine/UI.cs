// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and drag interfaces (UnityEngine.EventSystems):
// plain state holders; taps and drags come from EngineHost, and a ScrollRect follows a drag.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite { get => overridden ?? sprite; set => overridden = value; }
        Sprite overridden;
        /// <summary>
        /// Empty here; Unity resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field here; Unity clamps the value to the slider's range and raises
        /// onValueChanged when it changes.
        /// </summary>
        public float value;
    }

    /// <summary>Follows a horizontal drag: the finger's distance over the scrollable width (content less view;
    /// one screen width where the scene sets no content), finger to the left toward the end, within 0..1.</summary>
    public class ScrollRect : Behaviour, EventSystems.IBeginDragHandler, EventSystems.IDragHandler
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
        public RectTransform content;
        float startPosition, startX;

        public void OnBeginDrag(EventSystems.PointerEventData eventData)
        {
            startPosition = horizontalNormalizedPosition;
            startX = eventData.position.x;
        }

        public void OnDrag(EventSystems.PointerEventData eventData)
        {
            float width = content != null && transform is RectTransform view ? content.sizeDelta.x - view.sizeDelta.x : Screen.width;
            if (width > 0) horizontalNormalizedPosition = Mathf.Clamp01(startPosition + (startX - eventData.position.x) / width);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
