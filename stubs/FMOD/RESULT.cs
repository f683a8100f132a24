// Stand-in for FMOD.RESULT, the result code of every FMOD call (FMOD not available here).
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }
}
