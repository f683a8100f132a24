// Stand-in for Pathfinding.Path and OnPathDelegate of the A* Pathfinding Project (package not available here).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    /// <summary>A computed path: the waypoints from start to end, or error set when none was found.</summary>
    public class Path
    {
        public bool error;
        public string errorLog = "";
        public List<Vector3> vectorPath = new List<Vector3>();
        public OnPathDelegate callback;

        public Vector3 startPoint;
        public Vector3 endPoint;

        public bool IsDone()
        {
            return true;
        }
    }
}
