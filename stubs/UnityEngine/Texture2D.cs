// Stand-in for UnityEngine.Texture and Texture2D (engine not available here): sizes only, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthValue = 1;
        internal int heightValue = 1;

        public virtual int width
        {
            get { return widthValue; }
        }

        public virtual int height
        {
            get { return heightValue; }
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            widthValue = width;
            heightValue = height;
        }
    }
}
