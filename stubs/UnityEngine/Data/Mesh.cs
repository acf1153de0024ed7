// Stand-in for the Unity engine: UnityEngine.Mesh (keeps the arrays set on it; computes bounds, normals and combined meshes) and UnityEngine.CombineInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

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

		public Vector2[] uv2
		{
			get { return (Vector2[])m_UV2.Clone(); }
			set { m_UV2 = Copy(value); }
		}

		public Vector2[] uv1
		{
			get { return uv2; }
			set { uv2 = value; }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = Copy(value); }
		}

		public Color32[] colors32
		{
			get
			{
				Color32[] result = new Color32[m_Colors.Length];
				for (int i = 0; i < m_Colors.Length; i++)
					result[i] = m_Colors[i];
				return result;
			}
			set
			{
				Color[] result = new Color[value == null ? 0 : value.Length];
				for (int i = 0; i < result.Length; i++)
					result[i] = value[i];
				m_Colors = result;
			}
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

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				if (value < 0)
					throw new ArgumentException("subMeshCount can't be negative");
				while (m_SubMeshes.Count < value)
					m_SubMeshes.Add(new int[0]);
				while (m_SubMeshes.Count > value)
					m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
			}
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		public bool isReadable { get { return true; } }

		public int[] GetTriangles(int submesh)
		{
			CheckSubMesh(submesh);
			return (int[])m_SubMeshes[submesh].Clone();
		}

		public int[] GetIndices(int submesh) { return GetTriangles(submesh); }

		public void SetTriangles(int[] triangles, int submesh)
		{
			CheckSubMesh(submesh);
			int[] indices = Copy(triangles);
			CheckIndices(indices);
			m_SubMeshes[submesh] = indices;
			RecalculateBounds();
		}

		private void CheckSubMesh(int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Count)
				throw new IndexOutOfRangeException("Mesh has " + m_SubMeshes.Count + " sub-meshes; asked for " + submesh + ".");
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

		public void Optimize() { }
		public void MarkDynamic() { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }

		// Appends every instance's vertices (moved by its matrix when useMatrices) and its chosen sub-mesh's triangles;
		// the result has one sub-mesh, or one for each instance when mergeSubMeshes is false.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector4> tangents = new List<Vector4>();
			List<Vector2> uv = new List<Vector2>();
			List<Vector2> uv2 = new List<Vector2>();
			List<Color> colors = new List<Color>();
			bool anyNormals = false, anyTangents = false, anyUV = false, anyUV2 = false, anyColors = false;
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				anyNormals |= ci.mesh.m_Normals.Length > 0;
				anyTangents |= ci.mesh.m_Tangents.Length > 0;
				anyUV |= ci.mesh.m_UV.Length > 0;
				anyUV2 |= ci.mesh.m_UV2.Length > 0;
				anyColors |= ci.mesh.m_Colors.Length > 0;
			}

			List<int[]> subMeshes = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				int baseIndex = vertices.Count;
				Matrix4x4 matrix = useMatrices ? ci.transform : Matrix4x4.identity;
				Matrix4x4 normalMatrix = useMatrices ? matrix.inverse.transpose : Matrix4x4.identity;
				int n = m.m_Vertices.Length;
				for (int i = 0; i < n; i++)
				{
					vertices.Add(matrix.MultiplyPoint(m.m_Vertices[i]));
					if (anyNormals)
						normals.Add(i < m.m_Normals.Length ? normalMatrix.MultiplyVector(m.m_Normals[i]).normalized : Vector3.zero);
					if (anyTangents)
					{
						if (i < m.m_Tangents.Length)
						{
							Vector4 t = m.m_Tangents[i];
							Vector3 dir = matrix.MultiplyVector(new Vector3(t.x, t.y, t.z)).normalized;
							tangents.Add(new Vector4(dir.x, dir.y, dir.z, t.w));
						}
						else
							tangents.Add(Vector4.zero);
					}
					if (anyUV)
						uv.Add(i < m.m_UV.Length ? m.m_UV[i] : Vector2.zero);
					if (anyUV2)
						uv2.Add(i < m.m_UV2.Length ? m.m_UV2[i] : Vector2.zero);
					if (anyColors)
						colors.Add(i < m.m_Colors.Length ? m.m_Colors[i] : Color.white);
				}
				int sub = ci.subMeshIndex;
				int[] source = sub >= 0 && sub < m.m_SubMeshes.Count ? m.m_SubMeshes[sub] : new int[0];
				int[] moved = new int[source.Length];
				for (int i = 0; i < source.Length; i++)
					moved[i] = source[i] + baseIndex;
				if (mergeSubMeshes)
					merged.AddRange(moved);
				else
					subMeshes.Add(moved);
			}

			m_Vertices = vertices.ToArray();
			m_Normals = normals.ToArray();
			m_Tangents = tangents.ToArray();
			m_UV = uv.ToArray();
			m_UV2 = uv2.ToArray();
			m_Colors = colors.ToArray();
			if (mergeSubMeshes)
				subMeshes.Add(merged.ToArray());
			if (subMeshes.Count == 0)
				subMeshes.Add(new int[0]);
			m_SubMeshes = subMeshes;
			RecalculateBounds();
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
