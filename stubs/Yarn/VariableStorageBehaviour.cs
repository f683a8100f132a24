// Stand-in for Yarn.Unity.VariableStorageBehaviour of Yarn Spinner 1.x (the library is not available here).
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Where a DialogueRunner keeps the script's $variables. Names are passed with their "$".
    /// </summary>
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract Value GetValue(string variableName);

        public abstract void SetValue(string variableName, Value value);

        public abstract void ResetToDefaults();
    }
}
