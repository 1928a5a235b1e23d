// Stand-in for Unity UI (uGUI: UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour, Canvas): draws nothing; keeps colours, sprites, fill,
// text, interactable flags, slider values, and raises onClick / onValueChanged (with listeners from prefab data) when invoked or changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); } }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        // A listener set in prefab data (Unity's persistent call): a public method of `target` by name, given `argument` when set,
        // otherwise the event's value if it takes one parameter.
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
            public string argument;

            internal void Call(object eventValue)
            {
                if (target == null) return;
                foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 && argument == null) { Messages.Invoke(m, target, null); return; }
                    if (ps.Length != 1) continue;
                    object a = argument == null ? eventValue
                        : ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, argument)
                        : Convert.ChangeType(argument, ps[0].ParameterType, CultureInfo.InvariantCulture);
                    if (a != null && ps[0].ParameterType.IsInstanceOfType(a)) { Messages.Invoke(m, target, new[] { a }); return; }
                }
                Debug.LogWarning("UI: no method " + methodName + " on " + target.GetType().Name + " for a persistent call");
            }
        }

        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() { return interactable && IsActive(); }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public List<PersistentCall> onClickCalls = new List<PersistentCall>();
        // Listeners added at run time are not copied by Instantiate; the persistent ones come first.
        protected virtual void Awake()
        {
            onClick = new ButtonClickedEvent();
            foreach (var c in onClickCalls) if (c != null) onClick.AddListener(() => c.Call(null));
        }
        // What a click or submit does: invokes onClick when the button is active and interactable.
        public void Press() { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float m_Value, m_MinValue, m_MaxValue = 1f;
        public List<PersistentCall> onValueChangedCalls = new List<PersistentCall>();
        // Persistent listeners come with the slider's data, so they already answer a value set before its Awake.
        [NonSerialized] SliderEvent m_OnValueChanged;
        public SliderEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                {
                    m_OnValueChanged = new SliderEvent();
                    foreach (var c in onValueChangedCalls) if (c != null) m_OnValueChanged.AddListener(v => c.Call(v));
                }
                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get { return m_Value; } set { Set(value, true); } }

        void Set(float input, bool sendCallback)
        {
            float v = System.Math.Clamp(input, System.Math.Min(m_MinValue, m_MaxValue), System.Math.Max(m_MinValue, m_MaxValue));
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public List<PersistentCall> onValueChangedCalls = new List<PersistentCall>();
        protected virtual void Awake()
        {
            onValueChanged = new OnChangeEvent();
            foreach (var c in onValueChangedCalls) if (c != null) onValueChanged.AddListener(v => c.Call(v));
        }
        public string text
        {
            get { return m_Text; }
            set { string v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); }
        }
    }
}
