// Stand-in for UnityEngine.Rendering.Universal.Vignette (render pipeline not available here): the effect's settings.
namespace UnityEngine.Rendering.Universal
{
    public sealed class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter(Color.black);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }
}
