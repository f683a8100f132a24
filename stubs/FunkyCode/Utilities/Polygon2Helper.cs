// Stand-in for FunkyCode.Utilities.Polygon2Helper of Smart Lighting 2D (package not available here).
using System.Collections.Generic;
using UnityEngine;

namespace FunkyCode.Utilities
{
    public static class Polygon2Helper
    {
        /// <summary>
        /// Bounds of the polygons together with the day shadow they cast: each point moved height
        /// units along the day lighting direction (degrees).
        /// </summary>
        public static Rect GetDayRect(List<Polygon2> polygons, float height)
        {
            if (polygons == null)
            {
                return new Rect();
            }
            float angle = Lighting2D.DayLightingSettings.direction * Mathf.Deg2Rad;
            Vector2 shadow = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * height;

            bool any = false;
            float xMin = 0, yMin = 0, xMax = 0, yMax = 0;
            foreach (Polygon2 polygon in polygons)
            {
                if (polygon == null || polygon.points == null)
                {
                    continue;
                }
                foreach (Vector2 point in polygon.points)
                {
                    Vector2 cast = point + shadow;
                    if (!any)
                    {
                        xMin = xMax = point.x;
                        yMin = yMax = point.y;
                        any = true;
                    }
                    xMin = Mathf.Min(xMin, Mathf.Min(point.x, cast.x));
                    xMax = Mathf.Max(xMax, Mathf.Max(point.x, cast.x));
                    yMin = Mathf.Min(yMin, Mathf.Min(point.y, cast.y));
                    yMax = Mathf.Max(yMax, Mathf.Max(point.y, cast.y));
                }
            }
            return any ? new Rect(xMin, yMin, xMax - xMin, yMax - yMin) : new Rect();
        }
    }
}
