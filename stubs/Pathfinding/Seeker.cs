// Stand-in for Pathfinding.Seeker of the A* Pathfinding Project: paths on an open plane (package not available here).
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Finds paths on an open plane with no obstacles: a straight line from start to end, with a
    /// waypoint every nodeSize units as a grid graph of that node size would give. The callback runs
    /// at once, before StartPath returns.
    /// </summary>
    public class Seeker : MonoBehaviour
    {
        /// <summary>Spacing of the waypoints along the path, in world units.</summary>
        public float nodeSize = 1f;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            Path path = new Path();

            if (float.IsNaN(start.x + start.y + start.z + end.x + end.y + end.z)
                || float.IsInfinity(start.x + start.y + start.z + end.x + end.y + end.z))
            {
                path.error = true;
            }
            else
            {
                float step = nodeSize > 0.01f ? nodeSize : 0.01f;
                float distance = Vector3.Distance(start, end);
                int segments = Mathf.Max(1, Mathf.CeilToInt(distance / step));
                path.vectorPath.Add(start);
                for (int i = 1; i < segments; i++)
                {
                    path.vectorPath.Add(Vector3.Lerp(start, end, (float)i / segments));
                }
                path.vectorPath.Add(end);
            }

            if (callback != null)
            {
                callback(path);
            }
            return path;
        }
    }
}
