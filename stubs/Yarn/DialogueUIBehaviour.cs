// Stand-in for Yarn.Unity.DialogueUIBehaviour of Yarn Spinner 1.x (the library is not available here).
using System;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// What a DialogueRunner shows its dialogue through. The runner waits for each callback before
    /// it goes on. (Yarn 1 passes Line/OptionSet/Command objects; the plain text is passed here.)
    /// </summary>
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public virtual void DialogueStarted()
        {
        }

        /// <summary>Shows one line; calls onLineComplete once the player is done with it.</summary>
        public abstract void RunLine(string text, Action onLineComplete);

        /// <summary>Shows the options; calls onOptionSelected with the chosen index.</summary>
        public abstract void RunOptions(string[] options, Action<int> onOptionSelected);

        public virtual void DialogueComplete()
        {
        }
    }
}
