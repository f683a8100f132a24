// Stand-in for Rewired.InputAction (Rewired not available here): the game only checks that an action exists.
namespace Rewired
{
    public class InputAction
    {
        internal InputAction()
        {
        }
    }
}
