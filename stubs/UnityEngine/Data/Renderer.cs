// Stand-in for the Unity engine: UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer (keep their materials and flags; `material` hands out the renderer's own copy as Unity does; bounds from the mesh; visibility from the cameras' view).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// The material slots, with whether each one is this renderer's own copy.
		// Kept in a holder that knows its renderer, so a copy made by Instantiate takes its own slots on first use.
		private sealed class Slots
		{
			public Renderer owner;
			public Material[] materials = new Material[0];
			public bool[] own = new bool[0];
		}

		private Slots m_Slots;
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		private Slots MySlots
		{
			get
			{
				if (m_Slots == null)
					m_Slots = new Slots { owner = this };
				else if (m_Slots.owner != this)
					m_Slots = new Slots { owner = this, materials = (Material[])m_Slots.materials.Clone(), own = new bool[m_Slots.materials.Length] };
				return m_Slots;
			}
		}

		public Material sharedMaterial
		{
			get { Slots s = MySlots; return s.materials.Length > 0 ? s.materials[0] : null; }
			set { SetSlot(value, false); }
		}

		// The renderer's own copy of its first material: made from the shared one on first use.
		public Material material
		{
			get
			{
				Slots s = MySlots;
				if (s.materials.Length == 0 || s.materials[0] == null)
					return null;
				MakeOwn(s, 0);
				return s.materials[0];
			}
			set { SetSlot(value, true); }
		}

		private static void MakeOwn(Slots s, int i)
		{
			if (s.own[i])
				return;
			Material copy = new Material(s.materials[i]);
			copy.name = s.materials[i].name + " (Instance)";
			s.materials[i] = copy;
			s.own[i] = true;
		}

		// Assigning `material` keeps the given one as this renderer's own (no copy); `sharedMaterial` marks it shared.
		private void SetSlot(Material value, bool own)
		{
			Slots s = MySlots;
			if (s.materials.Length == 0)
			{
				s.materials = new Material[1];
				s.own = new bool[1];
			}
			s.materials[0] = value;
			s.own[0] = own;
		}

		// The world box around the renderer's mesh.
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!LocalBounds(out local))
					return new Bounds(transform.position, Vector3.zero);
				return TransformBounds(transform.localToWorldMatrix, local);
			}
		}

		internal virtual bool LocalBounds(out Bounds local)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
			return mesh != null;
		}

		internal static Bounds TransformBounds(Matrix4x4 matrix, Bounds local)
		{
			Vector3 c = local.center, e = local.extents;
			Bounds world = new Bounds(matrix.MultiplyPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				world.Encapsulate(matrix.MultiplyPoint(c + corner));
			}
			return world;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Bounds localBounds;

		internal override bool LocalBounds(out Bounds local)
		{
			if (localBounds.size != Vector3.zero || sharedMesh == null)
			{
				local = localBounds;
				return localBounds.size != Vector3.zero;
			}
			local = sharedMesh.bounds;
			return true;
		}
	}
}
