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
        public List<Vector3> vectorPath = new List<Vector3>();
    }
}
