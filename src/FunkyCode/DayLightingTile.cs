/*
 * Holds a tile's shadow polygons and height, computes and caches its day-lighting rectangle on
 * first use, and tests that rectangle against the world rect of each camera known to the lighting
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FunkyCode
{
    public class DayLightingTile
    {
        public List<Utilities.Polygon2> polygons;
        public float height = 1;

        public Rect rect;

        public Rect GetDayRect()
        {
            // A zero or negative width marks the rect as not yet computed; once set, it is kept
            // even if polygons or height change later.
            if (rect.width <= 0)
            {
                rect = Utilities.Polygon2Helper.GetDayRect(polygons, height);
            }

            return rect;
        }

        public bool InAnyCamera()
        {
            LightingManager2D manager = LightingManager2D.Get();

            LightingCameras cameras = manager.cameras;

            for (int i = 0; i < cameras.Length; i ++)
            {
                Camera camera = manager.GetCamera(i);

                if (camera == null)
                { 
                    continue; 
                }

                Rect cameraRect = CameraTransform.GetWorldRect(camera);

                Rect tileRect = GetDayRect();

                if(cameraRect.Overlaps(tileRect))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
