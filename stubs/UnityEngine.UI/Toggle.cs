// Stand-in for UnityEngine.UI.Toggle (engine not available here).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>An on/off switch; changing isOn raises onValueChanged.</summary>
    public class Toggle : Selectable
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
