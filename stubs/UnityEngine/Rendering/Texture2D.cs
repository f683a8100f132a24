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
            set { widthValue = value; }
        }

        public virtual int height
        {
            get { return heightValue; }
            set { heightValue = value; }
        }
    }

    public class Texture2D : Texture
    {
        // For Resources.Load: the placeholder art is 1x1.
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            widthValue = width;
            heightValue = height;
        }
    }
}
