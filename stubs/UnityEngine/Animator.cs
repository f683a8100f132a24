// Stand-in for UnityEngine.Animator (engine not available here): parameters and the current state, no clips.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What GetCurrentAnimatorStateInfo answers: the state the animator is in.</summary>
    public struct AnimatorStateInfo
    {
        internal string stateName;

        /// <summary>True for the state's name or its "Base Layer." path.</summary>
        public bool IsName(string name)
        {
            if (stateName == null || name == null)
            {
                return false;
            }
            return name == stateName || name == "Base Layer." + stateName;
        }
    }

    /// <summary>
    /// Keeps float, int and trigger parameters. Without a controller there are no real
    /// transitions: a trigger enters the state named like the trigger. A trigger set while the
    /// animator is disabled or inactive waits and is taken as soon as it runs again and is asked
    /// for its state.
    /// </summary>
    public class Animator : Behaviour
    {
        // Runtime state; a copy made by Instantiate starts afresh, as the engine's does.
        [System.NonSerialized] private Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] private Dictionary<string, int> ints = new Dictionary<string, int>();
        [System.NonSerialized] private List<string> pendingTriggers = new List<string>();
        [System.NonSerialized] private string currentState = "";

        /// <summary>Host-side: the name of the state the animator is in ("" before any).</summary>
        public string currentStateName
        {
            get
            {
                TakeTriggers();
                return currentState;
            }
        }

        public void SetTrigger(string name)
        {
            if (!pendingTriggers.Contains(name))
            {
                pendingTriggers.Add(name);
            }
            TakeTriggers();
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            TakeTriggers();
            return new AnimatorStateInfo { stateName = currentState };
        }

        private void TakeTriggers()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            while (pendingTriggers.Count > 0)
            {
                currentState = pendingTriggers[0];
                pendingTriggers.RemoveAt(0);
            }
        }
    }
}
