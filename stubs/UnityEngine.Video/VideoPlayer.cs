// Stand-in for UnityEngine.Video.VideoPlayer (engine not available here): playing state only, no video.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
