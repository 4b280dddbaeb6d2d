// Stand-in for Unity's Selectable, Button, Toggle, Slider and Dropdown (UnityEngine.UI): values and events, no input handling.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        private bool m_Interactable = true;

        /// <summary>Turning it off while this object is the selected one clears the selection,
        /// as in Unity.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                EventSystem es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject)
                {
                    es.SetSelectedGameObject(null);
                }
            }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        private bool m_IsOn;

        /// <summary>Setting a different value fires onValueChanged with it.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // Set before the value (the scene builders do).
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        private float m_Value;

        /// <summary>Clamped to minValue..maxValue (and rounded when wholeNumbers); a change fires
        /// onValueChanged with the new value.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) newValue = Mathf.Round(newValue);
                if (m_Value == newValue) return;
                m_Value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        /// <summary>Label that shows the chosen option's text.</summary>
        public Text captionText;

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        /// <summary>Ignored while there are no options; otherwise clamped to the option indices.
        /// A change refreshes the caption and fires onValueChanged, as in Unity.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        private void RefreshShownValue()
        {
            if (captionText == null) return;
            captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
        }
    }
}
