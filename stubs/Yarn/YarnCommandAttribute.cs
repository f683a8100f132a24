// Stand-in for Yarn.Unity.YarnCommandAttribute of Yarn Spinner 1.x (the library is not available here).
using System;

namespace Yarn.Unity
{
    /// <summary>
    /// Marks a MonoBehaviour method as the command "name Target args...": the runner finds the
    /// active GameObject named Target and calls the method on it with the remaining words.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class YarnCommandAttribute : Attribute
    {
        public string commandString { get; set; }

        public YarnCommandAttribute(string commandString)
        {
            this.commandString = commandString;
        }
    }
}
