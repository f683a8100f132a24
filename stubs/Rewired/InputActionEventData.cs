// Stand-in for Rewired.InputActionEventData (Rewired not available here): the game's handlers read nothing from it.
namespace Rewired
{
    public struct InputActionEventData
    {
    }
}
