// Stand-in for Rewired.ActionElementMap (Rewired not available here).
namespace Rewired
{
    /// <summary>One binding of an action to an element (key, mouse button, pad button or axis) of a controller.</summary>
    public class ActionElementMap
    {
        public int actionId { get; internal set; }
        public string actionName { get; internal set; }
        public ControllerType controllerType { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public string elementIdentifierName { get; internal set; }

        public override string ToString()
        {
            return actionName + " -> " + elementIdentifierName;
        }
    }
}
