// Stand-in for Rewired.ActionElementMap (Rewired not available here).
namespace Rewired
{
    /// <summary>One binding of an action to an element (key, mouse button, pad button or axis) of a controller.</summary>
    public class ActionElementMap
    {
        public int elementIdentifierId { get; internal set; }
        public string elementIdentifierName { get; internal set; }
    }
}
