// Stand-in for the Unity wiki's MeshSerializer: writes a mesh's vertices, normals, uvs, tangents and triangles to bytes and reads them back.
using System.IO;
using UnityEngine;

/// <summary>
/// The layout, little-endian: the 4 bytes "MESH", an int version (1), an int vertex
/// count, an int triangle index count, a byte of flags (1 normals, 2 uvs, 4 tangents),
/// then the vertices (3 floats each), the normals (3 floats), the uvs (2 floats), the
/// tangents (4 floats) and the triangle indices (ints).
/// </summary>
public static class MeshSerializer
{
	private const int Version = 1;
	private const byte HasNormals = 1;
	private const byte HasUVs = 2;
	private const byte HasTangents = 4;

	public static byte[] WriteMesh(Mesh mesh, bool saveTangents)
	{
		if (mesh == null)
			return null;
		Vector3[] vertices = mesh.vertices ?? new Vector3[0];
		Vector3[] normals = mesh.normals;
		Vector2[] uvs = mesh.uv;
		Vector4[] tangents = saveTangents ? mesh.tangents : null;
		int[] triangles = mesh.triangles ?? new int[0];
		int count = vertices.Length;

		byte flags = 0;
		if (normals != null && normals.Length == count && count > 0)
			flags |= HasNormals;
		if (uvs != null && uvs.Length == count && count > 0)
			flags |= HasUVs;
		if (tangents != null && tangents.Length == count && count > 0)
			flags |= HasTangents;

		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			writer.Write(new byte[] { (byte)'M', (byte)'E', (byte)'S', (byte)'H' });
			writer.Write(Version);
			writer.Write(count);
			writer.Write(triangles.Length);
			writer.Write(flags);
			foreach (Vector3 v in vertices)
			{
				writer.Write(v.x); writer.Write(v.y); writer.Write(v.z);
			}
			if ((flags & HasNormals) != 0)
				foreach (Vector3 n in normals)
				{
					writer.Write(n.x); writer.Write(n.y); writer.Write(n.z);
				}
			if ((flags & HasUVs) != 0)
				foreach (Vector2 uv in uvs)
				{
					writer.Write(uv.x); writer.Write(uv.y);
				}
			if ((flags & HasTangents) != 0)
				foreach (Vector4 t in tangents)
				{
					writer.Write(t.x); writer.Write(t.y); writer.Write(t.z); writer.Write(t.w);
				}
			foreach (int index in triangles)
				writer.Write(index);
			writer.Flush();
			return stream.ToArray();
		}
	}

	/// <summary>
	/// makes a new Mesh from bytes written by WriteMesh; null if the bytes aren't such a mesh.
	/// </summary>
	public static Mesh ReadMesh(byte[] bytes)
	{
		if (bytes == null || bytes.Length < 17)
			return null;
		try
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
			{
				byte[] magic = reader.ReadBytes(4);
				if (magic[0] != 'M' || magic[1] != 'E' || magic[2] != 'S' || magic[3] != 'H')
					return null;
				if (reader.ReadInt32() != Version)
					return null;
				int count = reader.ReadInt32();
				int indexCount = reader.ReadInt32();
				byte flags = reader.ReadByte();
				if (count < 0 || indexCount < 0)
					return null;

				Vector3[] vertices = new Vector3[count];
				for (int i = 0; i < count; i++)
					vertices[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				Vector3[] normals = null;
				if ((flags & HasNormals) != 0)
				{
					normals = new Vector3[count];
					for (int i = 0; i < count; i++)
						normals[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				}
				Vector2[] uvs = null;
				if ((flags & HasUVs) != 0)
				{
					uvs = new Vector2[count];
					for (int i = 0; i < count; i++)
						uvs[i] = new Vector2(reader.ReadSingle(), reader.ReadSingle());
				}
				Vector4[] tangents = null;
				if ((flags & HasTangents) != 0)
				{
					tangents = new Vector4[count];
					for (int i = 0; i < count; i++)
						tangents[i] = new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				}
				int[] triangles = new int[indexCount];
				for (int i = 0; i < indexCount; i++)
					triangles[i] = reader.ReadInt32();

				Mesh mesh = new Mesh();
				mesh.vertices = vertices;
				if (normals != null)
					mesh.normals = normals;
				if (uvs != null)
					mesh.uv = uvs;
				if (tangents != null)
					mesh.tangents = tangents;
				mesh.triangles = triangles;
				return mesh;
			}
		}
		catch (EndOfStreamException)
		{
			return null;
		}
	}
}
