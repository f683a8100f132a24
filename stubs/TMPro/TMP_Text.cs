// Stand-in for TMPro.TMP_Text (TextMesh Pro not available here): text and a measured size; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Text with a plain layout: every character is half the font size wide and a line is 1.2
    /// times the font size high (rich text tags take no room). As in TextMesh Pro, the measured
    /// size comes from the last mesh update: ForceMeshUpdate, or the update after each frame's
    /// LateUpdate for text that changed.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        private const float CharacterWidth = 0.5f;
        private const float LineHeight = 1.2f;
        private static readonly Regex Tags = new Regex("<[^>]*>");

        private static List<TMP_Text> changed = new List<TMP_Text>();

        [SerializeField] protected string m_text = "";
        [System.NonSerialized] private bool dirty;
        private string measuredText = "";

        public float fontSize = 36f;
        public FontStyles fontStyle = FontStyles.Normal;

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterLateUpdate += () =>
            {
                List<TMP_Text> texts = changed;
                changed = new List<TMP_Text>();
                foreach (TMP_Text text in texts)
                {
                    if (text != null && text.dirty)
                    {
                        text.ForceMeshUpdate();
                    }
                }
            };
            EngineLoop.OnReset += () => changed = new List<TMP_Text>();
        }

        public virtual string text
        {
            get { return m_text; }
            set
            {
                m_text = value ?? "";
                if (!dirty)
                {
                    dirty = true;
                    changed.Add(this);
                }
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        /// <summary>Lays the current text out now.</summary>
        public void ForceMeshUpdate()
        {
            dirty = false;
            measuredText = m_text;
        }

        /// <summary>Width and height of the text as of the last mesh update.</summary>
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters)
        {
            return Measure(onlyVisibleCharacters);
        }

        /// <summary>How many units one point of font size takes.</summary>
        internal abstract float UnitsPerPoint { get; }

        // With onlyVisibleCharacters, trailing spaces of a line take no room.
        private Vector2 Measure(bool onlyVisibleCharacters)
        {
            string plain = Tags.Replace(measuredText, "");
            if (plain.Length == 0)
            {
                return Vector2.zero;
            }
            string[] lines = plain.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                int length = onlyVisibleCharacters ? line.TrimEnd().Length : line.Length;
                longest = Mathf.Max(longest, length);
            }
            float unit = fontSize * UnitsPerPoint;
            return new Vector2(longest * CharacterWidth * unit, lines.Length * LineHeight * unit);
        }
    }

    /// <summary>TextMesh Pro text on a UI canvas; sizes are in canvas units (one per point).</summary>
    public class TextMeshProUGUI : TMP_Text
    {
        internal override float UnitsPerPoint
        {
            get { return 1f; }
        }
    }

    /// <summary>TextMesh Pro text in the world; a font size of 10 is one world unit high.</summary>
    public class TextMeshPro : TMP_Text
    {
        internal override float UnitsPerPoint
        {
            get { return 0.1f; }
        }
    }
}
