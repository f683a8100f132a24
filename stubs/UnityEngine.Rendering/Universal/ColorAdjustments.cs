// Stand-in for UnityEngine.Rendering.Universal.ColorAdjustments (render pipeline not available here): the effect's settings.
namespace UnityEngine.Rendering.Universal
{
    public sealed class ColorAdjustments : VolumeComponent
    {
        public ColorParameter colorFilter = new ColorParameter(Color.white);
    }
}
