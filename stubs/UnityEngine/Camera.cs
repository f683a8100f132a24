// Stand-in for UnityEngine.Camera (engine not available here): an orthographic view looking along +z.
namespace UnityEngine
{
    /// <summary>
    /// Orthographic camera without rotation: it sees 2 * orthographicSize world units high and
    /// aspect times that wide, centred on its position. Screen coordinates are pixels of
    /// Screen.width x Screen.height with (0, 0) at the bottom left.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect view = WorldViewRect();
            Vector3 cameraPosition = transform.position;
            return new Vector3(view.xMin + position.x / pixelWidth * view.width,
                view.yMin + position.y / pixelHeight * view.height,
                cameraPosition.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect view = WorldViewRect();
            Vector3 cameraPosition = transform.position;
            return new Vector3((position.x - view.xMin) / view.width * pixelWidth,
                (position.y - view.yMin) / view.height * pixelHeight,
                position.z - cameraPosition.z);
        }

        /// <summary>The world area the camera sees.</summary>
        internal Rect WorldViewRect()
        {
            float height = orthographicSize * 2f;
            float width = height * aspect;
            Vector3 position = transform.position;
            return new Rect(position.x - width / 2f, position.y - height / 2f, width, height);
        }
    }
}
