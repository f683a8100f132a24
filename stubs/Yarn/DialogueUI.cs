// Stand-in for Yarn.Unity.DialogueUI of Yarn Spinner 1.x (the library is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Yarn.Unity
{
    /// <summary>
    /// The stock dialogue UI: it reports everything through its Unity events, which the scene wires
    /// to its own text and containers. A line is typed out through onLineUpdate (textSpeed seconds
    /// per letter, 0 = at once), then waits for MarkLineComplete; a MarkLineComplete while typing
    /// shows the whole line first. Options go on optionButtons (text in the button's child Text),
    /// each button's onClick selecting its option.
    /// </summary>
    public class DialogueUI : DialogueUIBehaviour
    {
        public GameObject dialogueContainer;
        public float textSpeed = 0.025f;
        public List<Button> optionButtons = new List<Button>();

        public UnityEvent onDialogueEnd = new UnityEvent();
        public UnityEvent onLineFinishDisplaying = new UnityEvent();
        public DialogueRunner.StringUnityEvent onLineUpdate = new DialogueRunner.StringUnityEvent();
        public UnityEvent onOptionsStart = new UnityEvent();
        public UnityEvent onOptionsEnd = new UnityEvent();

        private bool userRequestedNextLine;
        private bool waitingForOptionSelection;
        private Action<int> currentOptionSelectionHandler;
        private Coroutine lineCoroutine;

        // Host-side: the whole text of the line on display (null between lines).
        public string CurrentLine { get; private set; }

        // Host-side: the options on display (null when none are waiting).
        public string[] CurrentOptions { get; private set; }

        void Awake()
        {
            // Start by hiding the container and the option buttons.
            if (dialogueContainer != null)
            {
                dialogueContainer.SetActive(false);
            }
            HideOptionButtons();
        }

        public override void DialogueStarted()
        {
            // A new start replaces whatever was on display.
            StopLine();
            waitingForOptionSelection = false;
            CurrentOptions = null;
            if (dialogueContainer != null)
            {
                dialogueContainer.SetActive(true);
            }
        }

        public override void RunLine(string text, Action onLineComplete)
        {
            StopLine();
            lineCoroutine = StartCoroutine(DoRunLine(text, onLineComplete));
        }

        private IEnumerator DoRunLine(string text, Action onComplete)
        {
            userRequestedNextLine = false;
            CurrentLine = text;

            if (textSpeed > 0f)
            {
                var shown = new StringBuilder();
                foreach (char c in text)
                {
                    shown.Append(c);
                    onLineUpdate.Invoke(shown.ToString());
                    if (userRequestedNextLine)
                    {
                        // A request while typing shows the rest of the line at once.
                        onLineUpdate.Invoke(text);
                        break;
                    }
                    yield return new WaitForSeconds(textSpeed);
                }
            }
            else
            {
                onLineUpdate.Invoke(text);
            }

            // Now wait for the player to move on.
            userRequestedNextLine = false;
            onLineFinishDisplaying.Invoke();
            while (!userRequestedNextLine)
            {
                yield return null;
            }
            userRequestedNextLine = false;

            // The handle is cleared before the callbacks, which may start the next line.
            lineCoroutine = null;
            CurrentLine = null;
            onComplete();
        }

        /// <summary>
        /// Ends the line on display (or shows all of it while it is still being typed).
        /// </summary>
        public void MarkLineComplete()
        {
            userRequestedNextLine = true;
        }

        public override void RunOptions(string[] options, Action<int> onOptionSelected)
        {
            if (options.Length > optionButtons.Count)
            {
                Debug.LogWarning("There are more options to present than there are buttons to present them in. This will cause problems.");
            }

            waitingForOptionSelection = true;
            currentOptionSelectionHandler = onOptionSelected;
            CurrentOptions = options;

            for (int i = 0; i < options.Length && i < optionButtons.Count; i++)
            {
                int optionIndex = i;
                Button button = optionButtons[i];
                button.gameObject.SetActive(true);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => SelectOption(optionIndex));

                Text label = button.GetComponentInChildren<Text>(true);
                if (label != null)
                {
                    label.text = options[i];
                }
            }

            onOptionsStart.Invoke();
        }

        /// <summary>
        /// Chooses option number optionID (0 = first); the option buttons call this.
        /// </summary>
        public void SelectOption(int optionID)
        {
            if (!waitingForOptionSelection)
            {
                Debug.LogWarning("An option was selected, but the dialogue UI was not expecting it.");
                return;
            }
            waitingForOptionSelection = false;
            CurrentOptions = null;

            HideOptionButtons();
            onOptionsEnd.Invoke();

            var handler = currentOptionSelectionHandler;
            currentOptionSelectionHandler = null;
            handler?.Invoke(optionID);
        }

        public override void DialogueComplete()
        {
            StopLine();
            waitingForOptionSelection = false;
            CurrentOptions = null;
            HideOptionButtons();
            onDialogueEnd.Invoke();
            if (dialogueContainer != null)
            {
                dialogueContainer.SetActive(false);
            }
        }

        private void StopLine()
        {
            if (lineCoroutine != null)
            {
                StopCoroutine(lineCoroutine);
                lineCoroutine = null;
            }
            CurrentLine = null;
        }

        private void HideOptionButtons()
        {
            if (optionButtons == null)
            {
                return;
            }
            foreach (var button in optionButtons)
            {
                if (button != null)
                {
                    button.gameObject.SetActive(false);
                }
            }
        }
    }
}
