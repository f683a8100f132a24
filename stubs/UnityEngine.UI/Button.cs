// Stand-in for UnityEngine.UI.Button (engine not available here).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Unlike Unity's Button, no click or submit invokes onClick here; only a direct Invoke
        /// fires it.
        /// </summary>
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }
}
