// Stand-in for Unity's UI (UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI, and Canvas and
// CanvasGroup in UnityEngine): events, selection, pointer handlers and the controls' values, written
// from Unity's documented behaviour. Nothing is drawn; a host sends the pointer and keyboard input
// (Host.Click/Hover/Type/Submit at the bottom).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added at run time are not serialized, so a clone (Instantiate) starts with none.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> m_Calls;
        internal List<Delegate> Calls => m_Calls ??= new List<Delegate>();
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Calls.Add(call); }
        /// <summary>
        /// Only listeners added with AddListener are called. Unity's Invoke also calls the
        /// persistent listeners set up in the Inspector.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in Calls.ToArray()) a(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    /// <summary>
    /// The eventSystem argument is ignored here. Unity keeps it on the event data.
    /// </summary>
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        internal static EventSystem s_Current;
        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;

        // The scene's EventSystem; one is made when there is none, as a Unity UI scene has one.
        public static EventSystem current
        {
            // Unity's getter gives null when no EventSystem exists; this stub makes one on first
            // read.
            get { if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>(); return s_Current; }
            set { s_Current = value; }
        }
        void OnEnable() { if (s_Current == null) s_Current = this; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            var data = new BaseEventData(this);
            Send<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(data));
            m_CurrentSelected = selected;
            Send<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(data));
            m_SelectionGuard = false;
        }

        // ExecuteEvents: the handlers of one object (active and enabled ones), an exception logged.
        internal static bool Send<T>(GameObject go, Action<T> f) where T : IEventSystemHandler
        {
            if (go == null) return false;
            T[] hs = go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (T h in hs) Engine.Guard(() => f(h));
            return hs.Length > 0;
        }
        // The first object up from go that handles T gets it.
        internal static void SendUp<T>(GameObject go, Action<T> f) where T : IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (Send(t.gameObject, f)) return;
        }
        internal static void Reset() { s_Current = null; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
    public class Text : Graphic
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        // A CanvasGroup above with interactable off disables the control too.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Unity stops this walk at a CanvasGroup with ignoreParentGroups set. This stub has no
            // such property, so every group up to the root counts.
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
            return true;
        }
        public virtual void Select() { EventSystem es = EventSystem.current; if (!es.alreadySelecting) es.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable()) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Unity also ignores clicks that are not from the left button. PointerEventData here
        /// carries no button, so every click counts.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        void Set(float v)
        {
            // The lower bound is fixed at 0 in this stub. Unity clamps to minValue, which can be
            // set, and rounds when wholeNumbers is on.
            v = Mathf.Clamp(v, 0, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        /// <summary>
        /// As with Button, Unity toggles only on a left click and also respects a ToggleGroup.
        /// Neither exists here.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int m_Value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => m_Value;
            set
            {
                if (options.Count == 0 || (value = Mathf.Clamp(value, 0, options.Count - 1)) == m_Value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void AddOptions(List<string> options) { foreach (string s in options) this.options.Add(new OptionData(s)); }
    }

    // Focused (taking typed text) once selected, by ActivateInputField or otherwise, until DeactivateInputField,
    // Enter (Host.Submit), deselection or disabling; ending the edit raises onEndEdit with the text.
    // ActivateInputField while a selection is changing does nothing (Unity defers it to a later frame).
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string m_Text = "";
        [NonSerialized] bool m_AllowInput;
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public string text
        {
            get => m_Text;
            // This only stores the text. Unity's setter also applies the character limit and
            // raises onValueChanged, which this stub lacks.
            set { m_Text = value ?? ""; }
        }
        public bool isFocused => m_AllowInput;
        public void ActivateInputField()
        {
            EventSystem es = EventSystem.current;
            if (!IsActive() || !IsInteractable() || es.alreadySelecting) return;
            if (es.currentSelectedGameObject == gameObject) m_AllowInput = true; else es.SetSelectedGameObject(gameObject);
        }
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (IsInteractable()) onEndEdit?.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); if (IsInteractable()) m_AllowInput = true; }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        void OnDisable() { DeactivateInputField(); }
    }
}

namespace UnityEngine
{

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // NOT Unity API: the host's pointer and keyboard input to the UI, as the player's input module sends it.
    public static partial class Host
    {
        // The selected object's InputField, when it takes typed text.
        static InputField FocusedField()
        {
            GameObject sel = EventSystem.s_Current == null ? null : EventSystem.s_Current.currentSelectedGameObject;
            InputField f = sel == null ? null : sel.GetComponent<InputField>();
            return f != null && f.isActiveAndEnabled ? f : null;
        }
        // Types the characters into the focused InputField (nothing happens when none is focused).
        public static void Type(string text)
        {
            InputField f = FocusedField();
            foreach (char c in text) if (f != null && f.isFocused) Engine.Guard(() => f.text += c);
        }
        // Enter: ends the focused field's edit (onEndEdit with its text); on a selected unfocused field, focuses it.
        public static void Submit()
        {
            InputField f = FocusedField();
            if (f != null) Engine.Guard(() => { if (f.isFocused) f.DeactivateInputField(); else f.ActivateInputField(); });
        }
        // A left click on the object: pointer down (which selects a Selectable), up, then click.
        public static void Click(GameObject go)
        {
            var e = new PointerEventData(EventSystem.current);
            EventSystem.SendUp<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            EventSystem.SendUp<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            EventSystem.SendUp<IPointerClickHandler>(go, h => h.OnPointerClick(e));
        }
        // The pointer enters / leaves the object and so its parents.
        public static void Hover(GameObject go)
        {
            var e = new PointerEventData(EventSystem.current);
            for (Transform t = go.transform; t != null; t = t.parent) EventSystem.Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
        }
    }
}
