// Stand-in for UnityEngine.Canvas (engine not available here): a UI root; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
