// Stand-in for FunkyCode.Utilities.Polygon2 of Smart Lighting 2D (package not available here).
using UnityEngine;

namespace FunkyCode.Utilities
{
    [System.Serializable]
    public class Polygon2
    {
        public Vector2[] points;

        public Polygon2(Vector2[] points)
        {
            this.points = points;
        }
    }
}
