// Stand-in for the Unity engine: UnityEngine.MeshCollider (the triangles of `sharedMesh`; bounds from the mesh, a unit box while it has none).
namespace UnityEngine
{
    /// <summary>
    /// Raycasts reject on the world box first, then test the mesh's triangles in local space and
    /// turn the nearest hit back into a world point, normal and distance.
    /// </summary>
    public class MeshCollider : Collider
    {
        private Mesh m_SharedMesh;
        private bool m_Convex;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }

        /// <summary>
        /// Only stored: raycasts test the triangles whether or not this is set, while Unity uses
        /// the mesh's convex hull when it is set.
        /// </summary>
        public bool convex
        {
            get { return m_Convex; }
            set { m_Convex = value; }
        }

        private bool HasMesh
        {
            get { return m_SharedMesh != null; }
        }

        // The mesh's local box: its bounds, or the box around its vertices if the bounds were never computed.
        private Bounds LocalMeshBounds()
        {
            Bounds local = m_SharedMesh.bounds;
            if (local.size != Vector3.zero)
                return local;
            Vector3[] vertices = m_SharedMesh.vertices;
            if (vertices == null || vertices.Length == 0)
                return local;
            Vector3 min = vertices[0];
            Vector3 max = vertices[0];
            for (int i = 1; i < vertices.Length; i++)
            {
                min = Vector3.Min(min, vertices[i]);
                max = Vector3.Max(max, vertices[i]);
            }
            return PhysicsGeometry.FromMinMax(min, max);
        }

        internal override Bounds ComputeWorldBounds()
        {
            // Without a mesh this stub gives a unit box at the transform, whereas Unity's
            // MeshCollider has no shape then.
            if (!HasMesh)
                return PhysicsGeometry.TransformBox(transform, Vector3.zero, Vector3.one);
            Bounds local = LocalMeshBounds();
            return PhysicsGeometry.TransformBox(transform, local.center, local.size);
        }

        // Against the mesh's triangles (front faces, as Unity does); a mesh without triangles acts as its box.
        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (!HasMesh)
                return base.RaycastShape(origin, direction, maxDistance, out hitInfo);
            Bounds worldBounds = ComputeWorldBounds();
            if (!PhysicsGeometry.RayTouchesBox(origin, direction, worldBounds, maxDistance))
                return false;
            Vector3[] vertices = m_SharedMesh.vertices;
            int[] triangles = m_SharedMesh.triangles;
            if (vertices == null || triangles == null || triangles.Length < 3)
                return base.RaycastShape(origin, direction, maxDistance, out hitInfo);

            // The ray in the mesh's own space, so the vertices need no transforming.
            Vector3 localOrigin = transform.InverseTransformPoint(origin);
            Vector3 localDirection = transform.InverseTransformPoint(origin + direction) - localOrigin;
            float localScale = localDirection.magnitude;
            if (localScale <= 0f)
                return false;
            localDirection /= localScale;
            float localMax = maxDistance * localScale;

            bool found = false;
            float best = localMax;
            Vector3 bestNormal = Vector3.zero;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                float distance;
                Vector3 normal;
                if (PhysicsGeometry.RayTriangle(localOrigin, localDirection, vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]], best, out distance, out normal))
                {
                    found = true;
                    best = distance;
                    bestNormal = normal;
                }
            }
            if (!found)
                return false;
            Vector3 point = transform.TransformPoint(localOrigin + localDirection * best);
            best = Vector3.Distance(origin, point);
            bestNormal = transform.TransformDirection(bestNormal).normalized;
            hitInfo = MakeHit(point, bestNormal, best);
            return true;
        }
    }
}
