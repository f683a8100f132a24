// Stand-in for FunkyCode.CameraTransform of Smart Lighting 2D: the world area an orthographic camera sees (package not available here).
using UnityEngine;

namespace FunkyCode
{
    public static class CameraTransform
    {
        public static Rect GetWorldRect(Camera camera)
        {
            float height = camera.orthographicSize * 2f;
            float width = height * camera.aspect;
            Vector3 center = camera.transform.position;
            return new Rect(center.x - width / 2f, center.y - height / 2f, width, height);
        }
    }
}
