// Stand-in for Unity's UnityEngine.UI.Selectable and its controls Button, Toggle (with its
// ToggleGroup), Scrollbar and InputField: they keep their values and fire their events as Unity's do.
// A click arrives through OnPointerClick, which, as in Unity, does nothing unless the control is
// active and interactable.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// A click: fires onClick if the button is active and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        private bool m_IsOn;

        private ToggleGroup m_Group;

        /// <summary>
        /// The group whose other toggles turn off when this one turns on.
        /// </summary>
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group?.Toggles.Remove(this);
                m_Group = value;
                m_Group?.Toggles.Add(this);
            }
        }

        /// <summary>
        /// Setting a different value fires onValueChanged with it; setting the same value does nothing.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            // The only toggle on in a group that allows no switch-off stays on.
            if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.Toggles.Exists(t => t != this && t.isOn))
            {
                return;
            }
            m_IsOn = value;
            if (value && m_Group != null)
            {
                foreach (var other in m_Group.Toggles.ToArray())
                {
                    if (other != this)
                    {
                        other.Set(false, sendCallback);
                    }
                }
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>
        /// A click: flips isOn if the toggle is active and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    /// <summary>
    /// Tabs: of its toggles, at most one is on.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal readonly List<Toggle> Toggles = new List<Toggle>();
    }

    public class Scrollbar : Selectable
    {
        [SerializeField]
        private float m_Value;

        /// <summary>
        /// The handle position, clamped to 0..1.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        /// <summary>
        /// Setting a different text (null counts as "") fires onValueChanged with it.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value ??= string.Empty;
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// Fired when the player finishes editing; a test invokes it.
        /// </summary>
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
    }
}
