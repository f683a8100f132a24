// Stand-in for TMPro.TMP_InputField (TextMesh Pro not available here): the typed text.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>An editable text; changing text raises onValueChanged. The host types by setting text.</summary>
    public class TMP_InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string input = value ?? "";
                if (m_Text == input)
                {
                    return;
                }
                m_Text = input;
                onValueChanged.Invoke(input);
            }
        }
    }
}
