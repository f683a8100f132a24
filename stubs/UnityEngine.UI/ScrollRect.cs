// Stand-in for UnityEngine.UI.ScrollRect (engine not available here): the game only holds a reference.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }
}
