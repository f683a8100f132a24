// Stand-in for FMODUnity.EventReference, the event an emitter plays (FMOD not available here).
namespace FMODUnity
{
    [System.Serializable]
    public struct EventReference
    {
        public string Path;

        public bool IsNull
        {
            get { return string.IsNullOrEmpty(Path); }
        }

        public static EventReference Find(string path)
        {
            EventReference reference = new EventReference();
            reference.Path = path;
            return reference;
        }
    }
}
