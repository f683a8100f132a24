// Stand-in for Cinemachine.LensSettings (Cinemachine not available here).
namespace Cinemachine
{
    /// <summary>What a virtual camera gives the main camera's lens.</summary>
    public struct LensSettings
    {
        public float OrthographicSize;

        public static LensSettings Default
        {
            get { return new LensSettings { OrthographicSize = 10f }; }
        }
    }
}
