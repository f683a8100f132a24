// Stand-in for UnityEngine.Rendering.Universal.Light2D (render pipeline not available here): values only, no lighting.
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : MonoBehaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }
}
