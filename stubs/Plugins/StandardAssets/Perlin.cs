// Stand-in for Unity's Procedural Examples: Perlin (gradient noise in one, two and three dimensions).
using UnityEngine;

/// <summary>
/// Gradient noise on an integer lattice: each lattice point gets a pseudo-random gradient
/// from a shuffled table of 0..255; a point's value blends the gradients' dot products
/// with its offsets from the corners around it by the quintic fade curve. Values lie
/// roughly within -1..1 and are 0 on the lattice points.
/// </summary>
public class Perlin
{
	private const int TableSize = 256;
	private readonly int[] m_Permutation = new int[TableSize * 2];

	/// <summary>
	/// a table shuffled with the engine's Random, so the noise follows the game's seed.
	/// </summary>
	public Perlin()
	{
		int[] table = IdentityTable();
		for (int i = TableSize - 1; i > 0; i--)
			Swap(table, i, Random.Range(0, i + 1));
		Fill(table);
	}

	/// <summary>
	/// a table shuffled from a fixed seed, the same noise on every run.
	/// </summary>
	public Perlin(int seed)
	{
		System.Random random = new System.Random(seed);
		int[] table = IdentityTable();
		for (int i = TableSize - 1; i > 0; i--)
			Swap(table, i, random.Next(i + 1));
		Fill(table);
	}

	public float Noise(float x)
	{
		int xi = Floor(x);
		float fx = x - xi;
		xi &= TableSize - 1;
		float u = Fade(fx);
		float a = Grad1(m_Permutation[xi], fx);
		float b = Grad1(m_Permutation[xi + 1], fx - 1.0f);
		return Lerp(u, a, b) * 2.0f;
	}

	public float Noise(float x, float y)
	{
		int xi = Floor(x);
		int yi = Floor(y);
		float fx = x - xi;
		float fy = y - yi;
		xi &= TableSize - 1;
		yi &= TableSize - 1;
		float u = Fade(fx);
		float v = Fade(fy);
		int a = m_Permutation[xi] + yi;
		int b = m_Permutation[xi + 1] + yi;
		float x0 = Lerp(u, Grad2(m_Permutation[a], fx, fy), Grad2(m_Permutation[b], fx - 1.0f, fy));
		float x1 = Lerp(u, Grad2(m_Permutation[a + 1], fx, fy - 1.0f), Grad2(m_Permutation[b + 1], fx - 1.0f, fy - 1.0f));
		return Lerp(v, x0, x1);
	}

	public float Noise(float x, float y, float z)
	{
		int xi = Floor(x);
		int yi = Floor(y);
		int zi = Floor(z);
		float fx = x - xi;
		float fy = y - yi;
		float fz = z - zi;
		xi &= TableSize - 1;
		yi &= TableSize - 1;
		zi &= TableSize - 1;
		float u = Fade(fx);
		float v = Fade(fy);
		float w = Fade(fz);
		int a = m_Permutation[xi] + yi;
		int aa = m_Permutation[a] + zi;
		int ab = m_Permutation[a + 1] + zi;
		int b = m_Permutation[xi + 1] + yi;
		int ba = m_Permutation[b] + zi;
		int bb = m_Permutation[b + 1] + zi;
		float near = Lerp(v,
			Lerp(u, Grad3(m_Permutation[aa], fx, fy, fz), Grad3(m_Permutation[ba], fx - 1.0f, fy, fz)),
			Lerp(u, Grad3(m_Permutation[ab], fx, fy - 1.0f, fz), Grad3(m_Permutation[bb], fx - 1.0f, fy - 1.0f, fz)));
		float far = Lerp(v,
			Lerp(u, Grad3(m_Permutation[aa + 1], fx, fy, fz - 1.0f), Grad3(m_Permutation[ba + 1], fx - 1.0f, fy, fz - 1.0f)),
			Lerp(u, Grad3(m_Permutation[ab + 1], fx, fy - 1.0f, fz - 1.0f), Grad3(m_Permutation[bb + 1], fx - 1.0f, fy - 1.0f, fz - 1.0f)));
		return Lerp(w, near, far);
	}

	private static int[] IdentityTable()
	{
		int[] table = new int[TableSize];
		for (int i = 0; i < TableSize; i++)
			table[i] = i;
		return table;
	}

	private static void Swap(int[] table, int i, int j)
	{
		int keep = table[i];
		table[i] = table[j];
		table[j] = keep;
	}

	private void Fill(int[] table)
	{
		for (int i = 0; i < TableSize * 2; i++)
			m_Permutation[i] = table[i & (TableSize - 1)];
	}

	private static int Floor(float value)
	{
		return (int)System.Math.Floor(value);
	}

	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6.0f - 15.0f) + 10.0f);
	}

	private static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	// slopes -1..1 in eight steps
	private static float Grad1(int hash, float x)
	{
		float slope = 1.0f - (hash & 7) / 3.5f;
		return slope * x;
	}

	// eight directions around the circle
	private static float Grad2(int hash, float x, float y)
	{
		switch (hash & 7)
		{
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}

	// the twelve edge directions of a cube (and four repeated to fill sixteen)
	private static float Grad3(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y;
		float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
