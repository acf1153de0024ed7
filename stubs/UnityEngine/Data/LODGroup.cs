// Stand-in for the Unity engine: UnityEngine.LODGroup and LOD (keep the levels, size and forced level; RecalculateBounds measures the renderers).
namespace UnityEngine
{
	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;

		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
		}
	}

	public class LODGroup : Component
	{
		private LOD[] m_LODs = new LOD[0];
		private bool m_Enabled = true;
		private int m_ForcedLOD = -1;

		public Vector3 localReferencePoint;
		public float size = 1f;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public int lodCount { get { return m_LODs.Length; } }

		// Unity 4 spelling.
		public void SetLODS(LOD[] lods)
		{
			m_LODs = lods == null ? new LOD[0] : (LOD[])lods.Clone();
		}

		public LOD[] GetLODs() { return (LOD[])m_LODs.Clone(); }

		public void ForceLOD(int index) { m_ForcedLOD = index; }

		// The reference point becomes the centre of the levels' renderers (in the group's space) and the size their largest side.
		public void RecalculateBounds()
		{
			bool any = false;
			Bounds world = new Bounds();
			foreach (LOD lod in m_LODs)
			{
				if (lod.renderers == null) continue;
				foreach (Renderer r in lod.renderers)
				{
					if (r == null) continue;
					Bounds b = r.bounds;
					if (!any) { world = b; any = true; }
					else world.Encapsulate(b);
				}
			}
			if (!any) return;
			localReferencePoint = transform.InverseTransformPoint(world.center);
			Vector3 s = world.size;
			Vector3 scale = transform.lossyScale;
			float largestScale = Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			float largest = Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			size = largestScale > 0f ? largest / largestScale : largest;
		}
	}
}
