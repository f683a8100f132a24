// Stand-in for UnityEngine.UI.Scrollbar (engine not available here): a Selectable the game navigates to.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
    }
}
