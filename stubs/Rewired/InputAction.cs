// Stand-in for Rewired.InputAction and InputActionType (Rewired not available here).
namespace Rewired
{
    public enum InputActionType
    {
        Axis,
        Button
    }

    public class InputAction
    {
        internal InputAction(int id, string name, string categoryName, InputActionType type)
        {
            this.id = id;
            this.name = name;
            this.categoryName = categoryName;
            this.type = type;
        }

        public int id { get; private set; }
        public string name { get; private set; }
        public string categoryName { get; private set; }
        public InputActionType type { get; private set; }
    }
}
