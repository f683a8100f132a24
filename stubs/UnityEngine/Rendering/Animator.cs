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
    /// Keeps float, int, bool and trigger parameters. Without a controller there are no real
    /// transitions: a trigger enters the state named like the trigger, or the state set with the
    /// host-side MapTrigger. A trigger set while the animator is disabled or inactive waits and is
    /// taken as soon as it runs again and is asked for its state. Play enters a state by name.
    /// </summary>
    public class Animator : Behaviour
    {
        // Runtime state; a copy made by Instantiate starts afresh, as the engine's does.
        [System.NonSerialized] private Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] private Dictionary<string, int> ints = new Dictionary<string, int>();
        [System.NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [System.NonSerialized] private List<string> pendingTriggers = new List<string>();
        [System.NonSerialized] private string currentState = "";
        // Host set-up, copied by Instantiate: trigger i leads to state i.
        private List<string> mappedTriggers = new List<string>();
        private List<string> mappedStates = new List<string>();

        /// <summary>Host-side: the state a trigger leads to (instead of the state named like it).</summary>
        public void MapTrigger(string trigger, string stateName)
        {
            int index = mappedTriggers.IndexOf(trigger);
            if (index >= 0)
            {
                mappedStates[index] = stateName;
            }
            else
            {
                mappedTriggers.Add(trigger);
                mappedStates.Add(stateName);
            }
        }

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

        public void ResetTrigger(string name)
        {
            pendingTriggers.Remove(name);
        }

        public void Play(string stateName)
        {
            Enter(stateName);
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

        public int GetInteger(string name)
        {
            return ints.TryGetValue(name, out int value) ? value : 0;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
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
                string trigger = pendingTriggers[0];
                pendingTriggers.RemoveAt(0);
                int index = mappedTriggers.IndexOf(trigger);
                Enter(index >= 0 ? mappedStates[index] : trigger);
            }
        }

        private void Enter(string stateName)
        {
            currentState = stateName ?? "";
        }
    }
}
