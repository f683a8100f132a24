// Stand-in helper for the 2D physics shapes (engine not available here): axis-aligned boxes and circles.
namespace UnityEngine
{
    internal struct Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public Vector2 extents;   // half size of a box, or (radius, radius) for a circle
        public float radius;

        public static Shape2D Box(Vector2 center, Vector2 extents)
        {
            return new Shape2D { isCircle = false, center = center, extents = extents };
        }

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { isCircle = true, center = center, extents = new Vector2(radius, radius), radius = radius };
        }

        public bool Contains(Vector2 point)
        {
            if (isCircle)
            {
                return (point - center).sqrMagnitude <= radius * radius;
            }
            return Mathf.Abs(point.x - center.x) <= extents.x && Mathf.Abs(point.y - center.y) <= extents.y;
        }

        /// <summary>
        /// Depth of overlap (positive when the shapes overlap, negative for the gap between them)
        /// and the unit normal pointing from a towards b.
        /// </summary>
        public static float Penetration(Shape2D a, Shape2D b, out Vector2 normal)
        {
            if (a.isCircle && b.isCircle)
            {
                Vector2 d = b.center - a.center;
                float distance = d.magnitude;
                normal = distance > 1e-6f ? d / distance : new Vector2(0f, 1f);
                return a.radius + b.radius - distance;
            }
            if (!a.isCircle && !b.isCircle)
            {
                float dx = b.center.x - a.center.x;
                float dy = b.center.y - a.center.y;
                float px = a.extents.x + b.extents.x - Mathf.Abs(dx);
                float py = a.extents.y + b.extents.y - Mathf.Abs(dy);
                if (px > 0f && py > 0f)
                {
                    // Overlapping: push along the axis of least overlap.
                    if (px < py)
                    {
                        normal = new Vector2(dx < 0f ? -1f : 1f, 0f);
                        return px;
                    }
                    normal = new Vector2(0f, dy < 0f ? -1f : 1f);
                    return py;
                }
                // Apart: the gap is the larger separation.
                if (px < py)
                {
                    normal = new Vector2(dx < 0f ? -1f : 1f, 0f);
                    return px;
                }
                normal = new Vector2(0f, dy < 0f ? -1f : 1f);
                return py;
            }
            if (a.isCircle)
            {
                float depth = BoxCircle(b, a, out Vector2 boxToCircle);
                normal = -boxToCircle;
                return depth;
            }
            return BoxCircle(a, b, out normal);
        }

        // Normal points from the box to the circle.
        private static float BoxCircle(Shape2D box, Shape2D circle, out Vector2 normal)
        {
            Vector2 min = box.center - box.extents;
            Vector2 max = box.center + box.extents;
            Vector2 c = circle.center;
            bool inside = c.x >= min.x && c.x <= max.x && c.y >= min.y && c.y <= max.y;
            if (inside)
            {
                // The circle's centre is in the box: leave through the nearest side.
                float left = c.x - min.x, right = max.x - c.x, down = c.y - min.y, up = max.y - c.y;
                float nearest = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
                if (nearest == left) normal = new Vector2(-1f, 0f);
                else if (nearest == right) normal = new Vector2(1f, 0f);
                else if (nearest == down) normal = new Vector2(0f, -1f);
                else normal = new Vector2(0f, 1f);
                return circle.radius + nearest;
            }
            Vector2 closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            Vector2 d = c - closest;
            float distance = d.magnitude;
            normal = distance > 1e-6f ? d / distance : new Vector2(0f, 1f);
            return circle.radius - distance;
        }

        /// <summary>
        /// Ray against the shape; a ray starting inside hits at distance 0, as queries that start
        /// in colliders do by default.
        /// </summary>
        public bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            if (Contains(origin))
            {
                return true;
            }
            if (isCircle)
            {
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, direction);
                float c = m.sqrMagnitude - radius * radius;
                float discriminant = b * b - c;
                if (discriminant < 0f)
                {
                    return false;
                }
                float t = -b - Mathf.Sqrt(discriminant);
                if (t < 0f || t > maxDistance)
                {
                    return false;
                }
                distance = t;
                return true;
            }
            float tMin = 0f;
            float tMax = maxDistance;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? direction.x : direction.y;
                float lo = (axis == 0 ? center.x - extents.x : center.y - extents.y);
                float hi = (axis == 0 ? center.x + extents.x : center.y + extents.y);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            distance = tMin;
            return true;
        }
    }
}
