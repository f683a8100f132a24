// Stand-in for UnityEngine.Video.VideoPlayer (engine not available here): the game only imports the namespace.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
    }
}
