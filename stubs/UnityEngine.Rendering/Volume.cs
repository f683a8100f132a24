// Stand-in for UnityEngine.Rendering.Volume (render pipeline not available here): holds a profile; nothing is rendered.
namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        private VolumeProfile profileValue;

        /// <summary>The volume's own profile; an empty one is made on first use.</summary>
        public VolumeProfile profile
        {
            get
            {
                if (profileValue == null)
                {
                    profileValue = ScriptableObject.CreateInstance<VolumeProfile>();
                }
                return profileValue;
            }
        }
    }
}
