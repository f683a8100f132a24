// Stand-in for Yarn.Unity.DialogueRunner of Yarn Spinner 1.x (the library is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Yarn;

namespace Yarn.Unity
{
    /// <summary>
    /// Runs Yarn nodes: lines and options go to dialogueUI, which calls back when the player is
    /// done, so dialogue moves on inside the frame loop; commands go to AddCommandHandler handlers,
    /// then to [YarnCommand] methods on the GameObject named by the command's first argument;
    /// &lt;&lt;set&gt;&gt; and $variables go through variableStorage;
    /// expressions may call functions added with AddFunction.
    /// </summary>
    public class DialogueRunner : MonoBehaviour, IExpressionContext
    {
        [Serializable]
        public class StringUnityEvent : UnityEvent<string>
        {
        }

        public delegate void CommandHandler(string[] parameters);

        public YarnProgram[] yarnScripts;
        public VariableStorageBehaviour variableStorage;
        public DialogueUIBehaviour dialogueUI;
        public string startNode = "Start";
        public bool startAutomatically = true;

        public StringUnityEvent onNodeStart = new StringUnityEvent();
        public StringUnityEvent onNodeComplete = new StringUnityEvent();

        public bool IsDialogueRunning { get; private set; }
        public string CurrentNodeName { get; private set; }

        private readonly Dictionary<string, YarnNode> nodes = new Dictionary<string, YarnNode>();
        private readonly HashSet<YarnProgram> loadedPrograms = new HashSet<YarnProgram>();
        private readonly Dictionary<string, CommandHandler> commandHandlers = new Dictionary<string, CommandHandler>();
        private readonly Dictionary<string, KeyValuePair<int, ReturningFunction>> functions = new Dictionary<string, KeyValuePair<int, ReturningFunction>>();

        // Where the running node is: its code, the next instruction and the options gathered so far.
        private YarnNode currentNode;
        private int programCounter;
        private readonly List<KeyValuePair<string, string>> pendingOptions = new List<KeyValuePair<string, string>>();

        // Every start or stop, and every hand-off to the UI, moves this on, so a callback from an
        // earlier run or an earlier hand-off is ignored.
        private int runVersion;
        private int waitVersion;

        void Start()
        {
            if (variableStorage != null)
            {
                variableStorage.ResetToDefaults();
            }
            LoadYarnScripts();
            if (startAutomatically)
            {
                StartDialogue();
            }
        }

        /// <summary>
        /// Adds a program's nodes; a node name that is already loaded is an error and keeps the
        /// first. Adding the same program twice does nothing.
        /// </summary>
        public void Add(YarnProgram scriptToLoad)
        {
            if (scriptToLoad == null || !loadedPrograms.Add(scriptToLoad))
            {
                return;
            }
            foreach (var pair in scriptToLoad.nodes)
            {
                if (nodes.ContainsKey(pair.Key))
                {
                    Debug.LogError("Cannot add node " + pair.Key + " from " + scriptToLoad.name + ": a node with that name is already loaded.");
                    continue;
                }
                nodes.Add(pair.Key, pair.Value);
            }
        }

        public void StartDialogue()
        {
            StartDialogue(startNode);
        }

        /// <summary>
        /// Starts at the named node; whatever was running is dropped without completion events.
        /// </summary>
        public void StartDialogue(string startNode)
        {
            LoadYarnScripts();
            if (dialogueUI == null)
            {
                dialogueUI = GetComponent<DialogueUIBehaviour>();
            }
            if (dialogueUI == null)
            {
                Debug.LogError("DialogueRunner " + name + " has no dialogueUI.");
                return;
            }
            if (startNode == null || !nodes.ContainsKey(startNode))
            {
                Debug.LogError("No node named " + startNode + " has been loaded.");
                return;
            }

            int run = ++runVersion;
            waitVersion++;
            IsDialogueRunning = true;
            dialogueUI.DialogueStarted();
            if (run != runVersion)
            {
                return;
            }
            EnterNode(startNode);
            if (run != runVersion)
            {
                return;
            }
            Continue(run);
        }

        public IEnumerable<string> GetTagsForNode(string nodeName)
        {
            LoadYarnScripts();
            YarnNode node;
            if (nodeName == null || !nodes.TryGetValue(nodeName, out node))
            {
                Debug.LogError("No node named " + nodeName + " has been loaded.");
                return new string[0];
            }
            return node.Tags.ToArray();
        }

        /// <summary>
        /// &lt;&lt;commandName a b&gt;&gt; calls handler with { "a", "b" }.
        /// </summary>
        public void AddCommandHandler(string commandName, CommandHandler handler)
        {
            if (commandHandlers.ContainsKey(commandName))
            {
                Debug.LogError("Cannot add a command handler for " + commandName + ": one already exists");
                return;
            }
            commandHandlers.Add(commandName, handler);
        }

        /// <summary>
        /// Lets expressions call name(...) with parameterCount arguments (-1 = any number).
        /// </summary>
        public void AddFunction(string name, int parameterCount, ReturningFunction implementation)
        {
            functions[name] = new KeyValuePair<int, ReturningFunction>(parameterCount, implementation);
        }

        // ------------------------------------------------------------------
        // Running
        // ------------------------------------------------------------------

        private void LoadYarnScripts()
        {
            if (yarnScripts == null)
            {
                return;
            }
            foreach (var program in yarnScripts)
            {
                Add(program);
            }
        }

        private void EnterNode(string nodeName)
        {
            currentNode = nodes[nodeName];
            CurrentNodeName = nodeName;
            programCounter = 0;
            pendingOptions.Clear();
            onNodeStart.Invoke(nodeName);
        }

        /// <summary>
        /// Runs instructions until the UI has to wait for the player or the dialogue ends.
        /// </summary>
        private void Continue(int run)
        {
            while (run == runVersion)
            {
                if (programCounter >= currentNode.Code.Count)
                {
                    EndOfNode(run);
                    return;
                }

                var instruction = currentNode.Code[programCounter++];
                switch (instruction.Op)
                {
                    case YarnOp.Line:
                    {
                        int wait = ++waitVersion;
                        dialogueUI.RunLine(instruction.Text, () =>
                        {
                            if (run == runVersion && wait == waitVersion)
                            {
                                Continue(run);
                            }
                        });
                        return;
                    }
                    case YarnOp.Command:
                        DispatchCommand(instruction.Text);
                        break;
                    case YarnOp.Set:
                        SetVariable(instruction.Text, instruction.Expression.Evaluate(this));
                        break;
                    case YarnOp.Option:
                        pendingOptions.Add(new KeyValuePair<string, string>(instruction.Text, instruction.Target));
                        break;
                    case YarnOp.Jump:
                        GoToNode(run, instruction.Target);
                        break;
                    case YarnOp.JumpIfFalse:
                        if (!instruction.Expression.Evaluate(this).AsBool)
                        {
                            programCounter = instruction.Index;
                        }
                        break;
                    case YarnOp.Goto:
                        programCounter = instruction.Index;
                        break;
                }
            }
        }

        /// <summary>
        /// At the end of a node its gathered options are offered; without options the dialogue ends.
        /// </summary>
        private void EndOfNode(int run)
        {
            if (pendingOptions.Count > 0)
            {
                var choices = pendingOptions.ToArray();
                var texts = new string[choices.Length];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = choices[i].Key;
                }
                int wait = ++waitVersion;
                dialogueUI.RunOptions(texts, selected =>
                {
                    if (run != runVersion || wait != waitVersion)
                    {
                        return;
                    }
                    if (selected < 0 || selected >= choices.Length)
                    {
                        Debug.LogError("Option " + selected + " is not one of the " + choices.Length + " options.");
                        return;
                    }
                    waitVersion++;
                    GoToNode(run, choices[selected].Value);
                    if (run == runVersion)
                    {
                        Continue(run);
                    }
                });
                return;
            }

            onNodeComplete.Invoke(CurrentNodeName);
            if (run == runVersion)
            {
                FinishDialogue();
            }
        }

        private void GoToNode(int run, string target)
        {
            if (!nodes.ContainsKey(target))
            {
                Debug.LogError("No node named " + target + " has been loaded (from " + CurrentNodeName + ").");
                // The dialogue then ends after the current node.
                onNodeComplete.Invoke(CurrentNodeName);
                if (run == runVersion)
                {
                    FinishDialogue();
                }
                return;
            }
            onNodeComplete.Invoke(CurrentNodeName);
            if (run == runVersion)
            {
                EnterNode(target);
            }
        }

        private void FinishDialogue()
        {
            runVersion++;
            IsDialogueRunning = false;
            currentNode = null;
            CurrentNodeName = null;
            pendingOptions.Clear();
            if (dialogueUI != null)
            {
                dialogueUI.DialogueComplete();
            }
        }

        // ------------------------------------------------------------------
        // Commands
        // ------------------------------------------------------------------

        private void DispatchCommand(string commandText)
        {
            var words = SplitCommandText(commandText);
            if (words.Count == 0)
            {
                return;
            }

            CommandHandler handler;
            if (commandHandlers.TryGetValue(words[0], out handler))
            {
                // The handler runs to its end before the next instruction runs, because this stub
                // has only this non-blocking kind of handler. Yarn Spinner 1.x also accepts
                // blocking handlers, which receive an onComplete callback, and the dialogue waits
                // until that callback is called.
                handler(words.GetRange(1, words.Count - 1).ToArray());
                return;
            }

            // A command that matches no handler, names no GameObject that can be found, or has
            // fewer than two words is dropped here without any message. In Yarn Spinner 1.x, a
            // command nobody handles is passed on to the dialogue UI.
            DispatchCommandToGameObject(words);
        }

        /// <summary>
        /// "name Target a b": calls the [YarnCommand("name")] method of a MonoBehaviour on the
        /// active GameObject named Target with ("a", "b") or with a single string[].
        /// </summary>
        private void DispatchCommandToGameObject(List<string> words)
        {
            if (words.Count < 2)
            {
                return;
            }
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
            {
                return;
            }

            string[] arguments = words.GetRange(2, words.Count - 2).ToArray();
            foreach (var behaviour in target.GetComponents<MonoBehaviour>())
            {
                if (behaviour == null)
                {
                    continue;
                }
                var methods = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (var method in methods)
                {
                    var attribute = method.GetCustomAttribute<YarnCommandAttribute>(true);
                    if (attribute == null || attribute.commandString != words[0])
                    {
                        continue;
                    }

                    var parameters = method.GetParameters();
                    object[] values = null;
                    if (parameters.Length == 1 && parameters[0].ParameterType == typeof(string[]))
                    {
                        values = new object[] { arguments };
                    }
                    else if (parameters.Length == arguments.Length && Array.TrueForAll(parameters, p => p.ParameterType == typeof(string)))
                    {
                        values = arguments;
                    }
                    if (values == null)
                    {
                        Debug.LogError("Method " + method.Name + " for command " + words[0] + " takes " + parameters.Length + " string parameters, but " + arguments.Length + " were given.");
                        continue;
                    }

                    // The method's return value is ignored, so a [YarnCommand] method that returns
                    // an IEnumerator only runs as far as its first yield, and the dialogue does
                    // not wait for it. In Yarn Spinner 1.x such a method is started as a
                    // coroutine, and the dialogue goes on only once it has finished.
                    method.Invoke(behaviour, values);
                }
            }
        }

        /// <summary>
        /// Splits on spaces; "double quoted" words may hold spaces.
        /// </summary>
        private static List<string> SplitCommandText(string text)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            bool hasWord = false;
            foreach (char c in text)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    hasWord = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (hasWord)
                    {
                        words.Add(current.ToString());
                        current.Clear();
                        hasWord = false;
                    }
                }
                else
                {
                    current.Append(c);
                    hasWord = true;
                }
            }
            if (hasWord)
            {
                words.Add(current.ToString());
            }
            return words;
        }

        // ------------------------------------------------------------------
        // Variables and functions
        // ------------------------------------------------------------------

        private void SetVariable(string variableName, Value value)
        {
            if (variableStorage == null)
            {
                Debug.LogError("DialogueRunner " + name + " has no variableStorage for " + variableName + ".");
                return;
            }
            variableStorage.SetValue(variableName, value);
        }

        Value IExpressionContext.GetVariable(string variableName)
        {
            if (variableStorage == null)
            {
                Debug.LogError("DialogueRunner " + name + " has no variableStorage for " + variableName + ".");
                return Value.NULL;
            }
            return variableStorage.GetValue(variableName) ?? Value.NULL;
        }

        Value IExpressionContext.CallFunction(string functionName, Value[] parameters)
        {
            KeyValuePair<int, ReturningFunction> function;
            if (!functions.TryGetValue(functionName, out function))
            {
                throw new InvalidOperationException("The Yarn function " + functionName + " has not been added.");
            }
            if (function.Key >= 0 && function.Key != parameters.Length)
            {
                throw new InvalidOperationException("The Yarn function " + functionName + " takes " + function.Key + " parameters, but " + parameters.Length + " were given.");
            }
            return new Value(function.Value(parameters));
        }
    }
}
