// Stand-in for the Unity engine: UnityEngine.TerrainCollider (the height field of the Terrain on its object: rays stop at the ground, shapes touch it when they reach down to it).
namespace UnityEngine
{
    public class TerrainCollider : Collider
    {
        private TerrainData m_TerrainData;

        // The data set on the collider, else the data of the Terrain on the same object.
        public TerrainData terrainData
        {
            get
            {
                if (m_TerrainData != null)
                    return m_TerrainData;
                Terrain terrain = GetComponent<Terrain>();
                return terrain != null ? terrain.terrainData : null;
            }
            set { m_TerrainData = value; }
        }

        private Vector3 Size
        {
            get
            {
                TerrainData data = terrainData;
                return data != null ? data.size : Vector3.zero;
            }
        }

        // World height of the ground under (x, z): the terrain's base plus the sampled height.
        private float GroundHeight(float x, float z)
        {
            Terrain terrain = GetComponent<Terrain>();
            Vector3 basePosition = transform.position;
            if (terrain == null)
                return basePosition.y;
            return basePosition.y + terrain.SampleHeight(new Vector3(x, basePosition.y, z));
        }

        // The active terrain's ground height under a point that is over its footprint and under its ground: the height
        // field's underside is solid, and what sinks under it is pushed back up.
        internal static bool UnderGround(Vector3 point, out float ground)
        {
            ground = 0f;
            Terrain terrain = Terrain.activeTerrain;
            TerrainCollider collider = terrain != null ? terrain.GetComponent<TerrainCollider>() : null;
            if (collider == null || !collider.IsLive() || !collider.InsideFootprint(point.x, point.z))
                return false;
            ground = collider.GroundHeight(point.x, point.z);
            return point.y < ground;
        }

        private bool InsideFootprint(float x, float z)
        {
            Vector3 basePosition = transform.position;
            Vector3 size = Size;
            return x >= basePosition.x && x <= basePosition.x + size.x && z >= basePosition.z && z <= basePosition.z + size.z;
        }

        private Vector3 GroundNormal(float x, float z)
        {
            float step = SampleStep();
            float dx = GroundHeight(x - step, z) - GroundHeight(x + step, z);
            float dz = GroundHeight(x, z - step) - GroundHeight(x, z + step);
            return new Vector3(dx, 2f * step, dz).normalized;
        }

        // Half a height-map cell: the step rays march by.
        private float SampleStep()
        {
            TerrainData data = terrainData;
            Vector3 size = Size;
            int resolution = data != null ? Mathf.Max(2, data.heightmapResolution) : 2;
            float cell = Mathf.Min(size.x, size.z) / (resolution - 1);
            return Mathf.Max(0.05f, cell * 0.5f);
        }

        internal override Bounds ComputeWorldBounds()
        {
            Vector3 basePosition = transform.position;
            return PhysicsGeometry.FromMinMax(basePosition, basePosition + Size);
        }

        // Marches the ray over the height field and refines the first step that goes from above to below the ground.
        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Bounds box = ComputeWorldBounds();
            if (box.size.x <= 0f || box.size.z <= 0f)
                return false;
            // Clip the ray to the terrain's box (it may start inside it); the ground never rises above the box.
            float start, end;
            if (!PhysicsGeometry.RayBoxInterval(origin, direction, box, out start, out end))
                return false;
            start = Mathf.Max(0f, start);
            end = Mathf.Min(end, maxDistance);
            if (start > end)
                return false;

            if (Gap(origin, direction, start) < 0f)
                return false; // starts under the ground: the height field is seen from above only
            float step = SampleStep();
            float previousT = start;
            for (float t = start + step; ; t += step)
            {
                if (t > end)
                    t = end;
                if (Gap(origin, direction, t) <= 0f)
                {
                    float low = previousT, high = t;
                    for (int i = 0; i < 16; i++)
                    {
                        float middle = (low + high) * 0.5f;
                        if (Gap(origin, direction, middle) > 0f)
                            low = middle;
                        else
                            high = middle;
                    }
                    Vector3 point = origin + direction * high;
                    point.y = GroundHeight(point.x, point.z);
                    hitInfo = MakeHit(point, GroundNormal(point.x, point.z), high);
                    return true;
                }
                previousT = t;
                if (t >= end)
                    return false;
            }
        }

        // Height of the ray's point above the ground at distance t.
        private float Gap(Vector3 origin, Vector3 direction, float t)
        {
            Vector3 point = origin + direction * t;
            return point.y - GroundHeight(point.x, point.z);
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            Bounds box = ComputeWorldBounds();
            Vector3 closest = PhysicsGeometry.ClosestPointOnBox(box, center);
            if ((closest - center).sqrMagnitude > radius * radius)
                return false;
            return center.y - radius <= GroundHeight(closest.x, closest.z);
        }

        // A box touches the terrain when it is over the terrain and its bottom reaches the ground under its middle.
        internal override bool TouchesBox(Bounds box)
        {
            Vector3 c = box.center;
            if (!InsideFootprint(c.x, c.z))
                return false;
            return box.min.y <= GroundHeight(c.x, c.z) + PhysicsGeometry.ContactOffset;
        }

        internal override void ContactWithBox(Bounds box, out Vector3 point, out Vector3 normal)
        {
            Vector3 c = box.center;
            point = new Vector3(c.x, GroundHeight(c.x, c.z), c.z);
            normal = GroundNormal(c.x, c.z);
        }
    }
}
