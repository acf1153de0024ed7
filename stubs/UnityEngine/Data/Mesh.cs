// Stand-in for the Unity engine: UnityEngine.Mesh (keeps the arrays set on it; computes bounds, normals and combined meshes) and UnityEngine.CombineInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector4[] m_Tangents = new Vector4[0];
		private Vector2[] m_UV = new Vector2[0];
		private Vector2[] m_UV2 = new Vector2[0];
		private Color[] m_Colors = new Color[0];
		private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		private Bounds m_Bounds;

		public Mesh() { }

		// The getters hand out copies, as Unity does; the setters keep a copy.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = Copy(value); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = Copy(value); }
		}

		public Vector4[] tangents
		{
			get { return (Vector4[])m_Tangents.Clone(); }
			set { m_Tangents = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = Copy(value); }
		}

		// All sub-meshes' triangles in a row; setting them makes a single sub-mesh and recomputes the bounds.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] sub in m_SubMeshes)
					all.AddRange(sub);
				return all.ToArray();
			}
			set
			{
				int[] indices = Copy(value);
				CheckIndices(indices);
				m_SubMeshes = new List<int[]> { indices };
				RecalculateBounds();
			}
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		private void CheckIndices(int[] indices)
		{
			if (indices.Length % 3 != 0)
				throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
			foreach (int i in indices)
				if (i < 0 || i >= m_Vertices.Length)
					throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
		}

		public void Clear() { Clear(true); }

		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_UV = new Vector2[0];
			m_UV2 = new Vector2[0];
			m_Colors = new Color[0];
			m_SubMeshes = new List<int[]> { new int[0] };
			m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		// The box around the vertices.
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0];
			Vector3 max = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				min = Vector3.Min(min, m_Vertices[i]);
				max = Vector3.Max(max, m_Vertices[i]);
			}
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex gets the normalised sum of the (area-weighted) normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[m_Vertices.Length];
			foreach (int[] sub in m_SubMeshes)
			{
				for (int t = 0; t + 2 < sub.Length; t += 3)
				{
					int a = sub[t], b = sub[t + 1], c = sub[t + 2];
					Vector3 faceNormal = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
					sums[a] += faceNormal;
					sums[b] += faceNormal;
					sums[c] += faceNormal;
				}
			}
			for (int i = 0; i < sums.Length; i++)
				sums[i] = sums[i].normalized;
			m_Normals = sums;
		}

		private static T[] Copy<T>(T[] source)
		{
			return source == null ? new T[0] : (T[])source.Clone();
		}

		protected internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.m_Vertices = Copy(m_Vertices);
			copy.m_Normals = Copy(m_Normals);
			copy.m_Tangents = Copy(m_Tangents);
			copy.m_UV = Copy(m_UV);
			copy.m_UV2 = Copy(m_UV2);
			copy.m_Colors = Copy(m_Colors);
			copy.m_SubMeshes = new List<int[]>();
			foreach (int[] sub in m_SubMeshes)
				copy.m_SubMeshes.Add(Copy(sub));
			return copy;
		}

		// A copy named as Unity names the instances it makes for a MeshFilter.
		internal Mesh MakeInstance()
		{
			Mesh copy = (Mesh)CloneAsset();
			copy.name = name + " Instance";
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		private Mesh m_SharedMesh;
		private bool m_MeshIsOwn;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; m_MeshIsOwn = false; }
		}

		// This filter's own mesh: the shared one is copied on first use (an empty one is made when there is none).
		public Mesh mesh
		{
			get
			{
				if (m_SharedMesh == null)
				{
					m_SharedMesh = new Mesh();
					m_MeshIsOwn = true;
				}
				else if (!m_MeshIsOwn)
				{
					m_SharedMesh = m_SharedMesh.MakeInstance();
					m_MeshIsOwn = true;
				}
				return m_SharedMesh;
			}
			set { m_SharedMesh = value; m_MeshIsOwn = value != null; }
		}
	}
}
