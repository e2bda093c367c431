// Stand-in for Unity's UI packages: UnityEngine.Events (UnityAction, UnityEvent and their
// one-argument forms, with persistent calls set as the inspector sets them), UnityEngine.EventSystems
// (EventTrigger, pointer handlers, event data, and an EventSystem by which the host presses,
// releases and clicks an object) and UnityEngine.UI (Graphic, Image, Text, Button, Toggle,
// InputField, ScrollRect). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private List<KeyValuePair<Object, string>> persistentCalls = new List<KeyValuePair<Object, string>>();

        /// <summary>A call to target.method set in the scene, as the inspector stores it; a copy made
        /// by Instantiate calls the copied target.</summary>
        public void AddPersistentListener(Object target, string method) =>
            persistentCalls.Add(new KeyValuePair<Object, string>(target, method));

        internal UnityEventBase CloneRemapped(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in persistentCalls) copy.persistentCalls.Add(new KeyValuePair<Object, string>(remap(call.Key), call.Value));
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.Key == null) continue;
                var method = call.Key.GetType().GetMethod(call.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                try
                {
                    method.Invoke(call.Key, method.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    Engine.ReportException(e.InnerException);
                }
            }
        }

        protected static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void RemoveListener(UnityAction call) => calls -= call;

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            if (calls != null) foreach (UnityAction call in calls.GetInvocationList()) Safely(() => call());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void RemoveListener(UnityAction<T0> call) => calls -= call;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            if (calls != null) foreach (UnityAction<T0> call in calls.GetInvocationList()) Safely(() => call(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, and these event data carry no pointer position,
        /// button or pressed object, all of which Unity's pointer data supply.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }

        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    /// <summary>The host's pointer: each event goes to the handlers on the object, or on its nearest
    /// parent that has one, as a tap on that object would.</summary>
    public class EventSystem : UIBehaviour
    {
        static GameObject pressed;

        public static void Press(GameObject target)
        {
            pressed = target;
            Send<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
        }

        public static void Release(GameObject target)
        {
            Send<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
            if (pressed == target) Send<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
            pressed = null;
        }

        public static void Click(GameObject target)
        {
            Press(target);
            Release(target);
        }

        static void Send<T>(GameObject target, Action<T, PointerEventData> call) where T : class
        {
            var data = new PointerEventData(null);
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (var c in t.gameObject.GetComponents<Component>())
                {
                    if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(handler);
                }
                if (handlers.Count == 0) continue;
                foreach (var handler in handlers)
                {
                    try
                    {
                        call(handler, data);
                    }
                    catch (Exception e)
                    {
                        Engine.ReportException(e);
                    }
                }
                return;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// Empty in this stub; Unity's Image resizes its RectTransform to the sprite's native pixel
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Any click counts here, since the data name no button; Unity's Button answers only the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool isOnValue;

        public bool isOn
        {
            get => isOnValue;
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing in this stub ever invokes onEndEdit; in Unity it fires when the user ends an
        /// edit of the field.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        private string textValue = string.Empty;

        public string text
        {
            get => textValue;
            set
            {
                value = value ?? string.Empty;
                if (textValue == value) return;
                textValue = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        private float horizontal;

        /// <summary>
        /// The vertical part is always 0 and there is no setter, unlike Unity's ScrollRect, which
        /// reports and lets code set both axes.
        /// </summary>
        public Vector2 normalizedPosition => new Vector2(horizontal, 0);

        public float horizontalNormalizedPosition
        {
            get => horizontal;
            set
            {
                value = Mathf.Clamp01(value);
                if (horizontal == value) return;
                // Only the stored value changes; Unity's ScrollRect also moves the content to the
                // new position.
                horizontal = value;
                onValueChanged.Invoke(normalizedPosition);
            }
        }
    }
}
