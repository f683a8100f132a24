// Stand-in for UnityEngine.Rendering.VolumeComponent (render pipeline not available here).
namespace UnityEngine.Rendering
{
    /// <summary>A set of effect parameters kept in a VolumeProfile.</summary>
    public class VolumeComponent : ScriptableObject
    {
    }
}
