// Stand-in for UnityEngine.Rendering.Universal.Light2D (render pipeline not available here): the game only turns it on and off.
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : MonoBehaviour
    {
    }
}
