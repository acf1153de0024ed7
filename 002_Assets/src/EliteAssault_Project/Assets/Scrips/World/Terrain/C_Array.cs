/*
 * Square float grid of side m_Dim stored flat in m_Array. Read, Write, Add and Subtract are
 * bounds-checked, ignoring out-of-range cells (Read returns 0 for them); Clear fills the grid, and
 * Smooth applies a 3x3 box blur.
 */
using UnityEngine;

/// <summary>
/// 这是一个通用浮点数组。
/// </summary>
public class C_Array
{

	public float[] m_Array;

	public int m_Dim;
	public int m_Length;

	public C_Array()
	{
	}

	/// <param name="arraysize">数组的宽度和高度。
	/// </param>
	public C_Array(int arraysize)
	{
		// Length is the size squared; the parameterless constructor leaves m_Array null.
		m_Dim = arraysize;
		m_Length = m_Dim * m_Dim;
		m_Array = new float[m_Length];
	}

	/// <summary>
	/// 从数组中读取值，越界时返回0。
	/// </summary>
	/// <returns>
	/// 返回指定位置的元素。
	/// </returns>
	/// <param name='x'>
	/// X.
	/// </param>
	/// <param name='z'>
	/// Z.
	/// </param>
	public float Read(int x, int z)
	{
		if (x < 0 || x >= m_Dim || z < 0 || z >= m_Dim)
			return 0;
		// Cell (x, z) sits at z + x * m_Dim; for example, on a 4-wide grid, (2, 1) is index 9.
		int index = z + x * m_Dim;
		return m_Array[index];
	}

	/// <summary>
	/// 以安全的方式将值写入数组。
	/// </summary>
	public void Write(int x, int z, float v)
	{
		if (x < 0 || x >= m_Dim || z < 0 || z >= m_Dim)
			return;
		int index = z + x * m_Dim;
		m_Array[index] = v;
	}

	public void Add(int x, int z, float v)
	{
		if (x < 0 || x >= m_Dim || z < 0 || z >= m_Dim)
			return;
		int index = z + x * m_Dim;
		m_Array[index] += v;
	}

	public void Subtract(int x, int z, float v)
	{
		if (x < 0 || x >= m_Dim || z < 0 || z >= m_Dim)
			return;
		int index = z + x * m_Dim;
		m_Array[index] -= v;
	}

	public void Clear(float what)
	{
		for (int i = 0; i < m_Length; i++)
			m_Array[i] = what;
	}

	//选中数组中的每个元素，并将周围所有值的总和除以该邻域。
	public void Smooth()
	{
		// Averages go into a separate buffer first, so every cell reads unsmoothed neighbours.
		float[,] a = new float[m_Dim, m_Dim];

		for (int z = 0; z < m_Dim; z++)
		{
			for (int x = 0; x < m_Dim; x++)
			{
				// Starts at nine cells and drops one per missing neighbour; for example, a corner
				// averages 4 cells and an edge cell averages 6.
				int cont = 9;
				float tot;
				tot = Read(x, z);

				if (x > 0) { tot += Read(x - 1, z); } else { cont -= 1; }
				if (x < m_Dim - 1) { tot += Read(x + 1, z); } else { cont -= 1; }

				if (x > 0 && z > 0) { tot += Read(x - 1, z - 1); } else { cont -= 1; }
				if (x < m_Dim - 1 && z < m_Dim - 1) { tot += Read(x + 1, z + 1); } else { cont -= 1; }
				if (x > 0 && z < m_Dim - 1) { tot += Read(x - 1, z + 1); } else { cont -= 1; }
				if (x < m_Dim - 1 && z > 0) { tot += Read(x + 1, z - 1); } else { cont -= 1; }

				if (z > 0) { tot += Read(x, z - 1); } else { cont -= 1; }
				if (z < m_Dim - 1) { tot += Read(x, z + 1); } else { cont -= 1; }
				a[x, z] = tot / cont;
			}
		}

		for (int z = 0; z < m_Dim; z++)
		{
			for (int x = 0; x < m_Dim; x++)
			{
				Write(x, z, a[x, z]);
			}
		}
	}
}
