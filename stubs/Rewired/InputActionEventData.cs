// Stand-in for Rewired.InputActionEventData (Rewired not available here).
namespace Rewired
{
    /// <summary>What an input event delegate receives: which player, action and event fired it.</summary>
    public struct InputActionEventData
    {
        public int playerId;
        public int actionId;
        public string actionName;
        public InputActionEventType eventType;
        public UpdateLoopType updateLoop;

        public bool GetButtonDown()
        {
            return eventType == InputActionEventType.ButtonJustPressed;
        }
    }
}
