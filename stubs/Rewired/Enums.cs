// Stand-in for Rewired's UpdateLoopType, InputActionEventType and ControllerType enums (Rewired not available here).
namespace Rewired
{
    public enum UpdateLoopType
    {
        Update
    }

    public enum InputActionEventType
    {
        ButtonJustPressed
    }

    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }
}
