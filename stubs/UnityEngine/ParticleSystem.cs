// Stand-in for UnityEngine.ParticleSystem (engine not available here): playing state only, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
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
    }
}
