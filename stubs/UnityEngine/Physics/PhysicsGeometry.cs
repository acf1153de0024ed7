// Stand-in for the Unity engine: the shape tests behind UnityEngine.Physics (ray against box, sphere, capsule and triangle; closest points), internal helpers only.
namespace UnityEngine
{
    internal static class PhysicsGeometry
    {
        // Thickness of the contact skin: shapes closer than this count as touching.
        internal const float ContactOffset = 0.01f;

        internal static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
        }

        internal static Vector3 AxisVector(int axis, float value)
        {
            return axis == 0 ? new Vector3(value, 0f, 0f) : (axis == 1 ? new Vector3(0f, value, 0f) : new Vector3(0f, 0f, value));
        }

        internal static Bounds FromMinMax(Vector3 min, Vector3 max)
        {
            return new Bounds((min + max) * 0.5f, max - min);
        }

        // The world axis-aligned box around a local box (center, size) carried by a transform (position, rotation, scale).
        internal static Bounds TransformBox(Transform transform, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 half = localSize * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = new Vector3(
                    localCenter.x + ((corner & 1) == 0 ? -half.x : half.x),
                    localCenter.y + ((corner & 2) == 0 ? -half.y : half.y),
                    localCenter.z + ((corner & 4) == 0 ? -half.z : half.z));
                Vector3 world = transform.TransformPoint(local);
                min = Vector3.Min(min, world);
                max = Vector3.Max(max, world);
            }
            return FromMinMax(min, max);
        }

        internal static Vector3 AbsScale(Transform transform)
        {
            Vector3 scale = transform.lossyScale;
            return new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
        }

        internal static bool ContainsPoint(Bounds bounds, Vector3 point)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
        }

        internal static Vector3 ClosestPointOnBox(Bounds bounds, Vector3 point)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }

        // Boxes that overlap or lie within `skin` of each other.
        internal static bool BoxesTouch(Bounds a, Bounds b, float skin)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x <= bMax.x + skin && aMax.x + skin >= bMin.x
                && aMin.y <= bMax.y + skin && aMax.y + skin >= bMin.y
                && aMin.z <= bMax.z + skin && aMax.z + skin >= bMin.z;
        }

        // Slab test. `direction` is unit length. A ray that starts inside the box does not hit it (as in Unity).
        internal static bool RayBox(Vector3 origin, Vector3 direction, Bounds bounds, float maxDistance, out float distance, out Vector3 normal)
        {
            float leave;
            int enterAxis;
            float enterSign;
            normal = Vector3.zero;
            // Only the axis-aligned bounds are tested, so for a rotated box collider (whose ray
            // test falls back to its world bounds here) a ray can hit the larger enclosing box,
            // unlike Unity, which tests the rotated box itself.
            if (!Slabs(origin, direction, bounds, out distance, out leave, out enterAxis, out enterSign))
                return false;
            if (distance <= 0f || distance > maxDistance)
                return false;
            normal = AxisVector(enterAxis, enterSign);
            return true;
        }

        // Where the whole line through the ray enters and leaves the box (enter < 0 when the origin is inside).
        internal static bool RayBoxInterval(Vector3 origin, Vector3 direction, Bounds bounds, out float enter, out float leave)
        {
            int enterAxis;
            float enterSign;
            return Slabs(origin, direction, bounds, out enter, out leave, out enterAxis, out enterSign) && leave >= 0f;
        }

        // The line's interval inside the box's three slabs, and the axis (and side) by which it enters.
        static bool Slabs(Vector3 origin, Vector3 direction, Bounds bounds, out float enter, out float leave, out int enterAxis, out float enterSign)
        {
            enter = float.NegativeInfinity;
            leave = float.PositiveInfinity;
            enterAxis = -1;
            enterSign = 0f;
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Axis(origin, axis);
                float d = Axis(direction, axis);
                float lo = Axis(min, axis);
                float hi = Axis(max, axis);
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1; t1 = t2; t2 = swap;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                    enterSign = sign;
                }
                leave = Mathf.Min(leave, t2);
                if (enter > leave)
                    return false;
            }
            return true;
        }

        // Whether the line through the ray meets the box within [0, maxDistance], also from inside (used to cull before exact tests).
        internal static bool RayTouchesBox(Vector3 origin, Vector3 direction, Bounds bounds, float maxDistance)
        {
            if (ContainsPoint(bounds, origin))
                return true;
            float distance;
            Vector3 normal;
            return RayBox(origin, direction, bounds, maxDistance, out distance, out normal);
        }

        // Ray against a sphere; a ray that starts inside does not hit it.
        internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 m = origin - center;
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c <= 0f)
                return false;
            float b = Vector3.Dot(m, direction);
            if (b > 0f)
                return false;
            float discriminant = b * b - c;
            if (discriminant < 0f)
                return false;
            float t = -b - Mathf.Sqrt(discriminant);
            if (t < 0f || t > maxDistance)
                return false;
            distance = t;
            normal = (origin + direction * t - center).normalized;
            return true;
        }

        internal static Vector3 ClosestPointOnSegment(Vector3 a, Vector3 b, Vector3 point)
        {
            Vector3 ab = b - a;
            float lengthSquared = Vector3.Dot(ab, ab);
            if (lengthSquared < 1e-12f)
                return a;
            float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSquared);
            return a + ab * t;
        }

        // Ray against a capsule (segment a-b, radius); a ray that starts inside does not hit it.
        internal static bool RayCapsule(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, float radius, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if ((origin - ClosestPointOnSegment(a, b, origin)).sqrMagnitude <= radius * radius)
                return false;

            bool found = false;
            float best = maxDistance;
            float t;
            Vector3 n;

            Vector3 axis = b - a;
            float length = axis.magnitude;
            if (length > 1e-6f)
            {
                Vector3 unitAxis = axis / length;
                Vector3 m = origin - a;
                Vector3 dPerp = direction - unitAxis * Vector3.Dot(direction, unitAxis);
                Vector3 mPerp = m - unitAxis * Vector3.Dot(m, unitAxis);
                float qa = Vector3.Dot(dPerp, dPerp);
                float qb = 2f * Vector3.Dot(mPerp, dPerp);
                float qc = Vector3.Dot(mPerp, mPerp) - radius * radius;
                if (qa > 1e-12f)
                {
                    float discriminant = qb * qb - 4f * qa * qc;
                    if (discriminant >= 0f)
                    {
                        t = (-qb - Mathf.Sqrt(discriminant)) / (2f * qa);
                        if (t >= 0f && t <= best)
                        {
                            Vector3 point = origin + direction * t;
                            float along = Vector3.Dot(point - a, unitAxis);
                            if (along >= 0f && along <= length)
                            {
                                best = t;
                                distance = t;
                                normal = (point - (a + unitAxis * along)).normalized;
                                found = true;
                            }
                        }
                    }
                }
            }
            if (RaySphere(origin, direction, a, radius, best, out t, out n) && (!found || t < best))
            {
                best = t; distance = t; normal = n; found = true;
            }
            if (RaySphere(origin, direction, b, radius, best, out t, out n) && (!found || t < best))
            {
                best = t; distance = t; normal = n; found = true;
            }
            return found;
        }

        // Ray against one triangle, front face only (Unity's clockwise winding faces the viewer).
        internal static bool RayTriangle(Vector3 origin, Vector3 direction, Vector3 v0, Vector3 v1, Vector3 v2, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 edge1 = v1 - v0;
            Vector3 edge2 = v2 - v0;
            Vector3 faceNormal = Vector3.Cross(edge1, edge2);
            if (Vector3.Dot(faceNormal, direction) >= 0f)
                return false;
            Vector3 p = Vector3.Cross(direction, edge2);
            float determinant = Vector3.Dot(edge1, p);
            if (Mathf.Abs(determinant) < 1e-12f)
                return false;
            float inverse = 1f / determinant;
            Vector3 s = origin - v0;
            float u = Vector3.Dot(s, p) * inverse;
            if (u < 0f || u > 1f)
                return false;
            Vector3 q = Vector3.Cross(s, edge1);
            float v = Vector3.Dot(direction, q) * inverse;
            if (v < 0f || u + v > 1f)
                return false;
            float t = Vector3.Dot(edge2, q) * inverse;
            if (t < 0f || t > maxDistance)
                return false;
            distance = t;
            normal = faceNormal.normalized;
            return true;
        }
    }
}
