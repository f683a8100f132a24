// Stand-in for FMOD.Studio.PLAYBACK_STATE and STOP_MODE (FMOD not available here).
namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }
}
