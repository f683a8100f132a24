// Stand-in for UnityEngine.EventSystems.UIBehaviour (engine not available here).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
