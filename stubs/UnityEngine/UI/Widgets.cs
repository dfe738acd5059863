// Stand-in for the Unity engine (UI/audio/video): UnityEngine.UI widgets that keep their state (Text, Image, Button, Toggle, ToggleGroup, Slider, InputField).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public enum Type { Simple, Filled }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool m_IsOn;
        ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        /// <summary>Turning one on turns the others of its group off; the last one of a group that
        /// does not allow switching off stays on. onValueChanged fires on every change.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    // The group rule here applies whether or not the toggle or its group is
                    // active, whereas Unity applies it only to an active toggle in an enabled
                    // group.
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        List<Toggle> m_Toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        IEnumerable<Toggle> Members()
        {
            return m_Toggles.Where(t => t != null && t.group == this);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Members().ToList())
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() { return Members().Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();

        float m_MinValue;
        float m_MaxValue = 1f;
        float m_Value;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        /// <summary>Kept between minValue and maxValue; onValueChanged fires when it changes.</summary>
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit = new SubmitEvent();

        string m_Text = "";

        /// <summary>
        /// The setter only stores the text, with null stored as empty. Unity's setter also applies
        /// the character limit and fires onValueChanged.
        /// </summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
