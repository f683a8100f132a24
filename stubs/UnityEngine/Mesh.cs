// Stand-in for UnityEngine.Mesh (engine not available here): vertex, triangle and uv arrays.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] verticesValue = new Vector3[0];
        private int[] trianglesValue = new int[0];
        private Vector2[] uvValue = new Vector2[0];

        // Like the engine, getters and setters copy the arrays.
        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set { verticesValue = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])trianglesValue.Clone(); }
            set { trianglesValue = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
            set { uvValue = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }
    }
}
