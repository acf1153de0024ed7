// Stand-in for Unity's Procedural Examples: FractalNoise (fractal sums of Perlin noise; the world generator calls HybridMultifractal).
using UnityEngine;

/// <summary>
/// Sums octaves of Perlin noise, each octave 'lacunarity' times finer than the last and
/// weighted by lacunarity^(-i*H); a fractional octave count adds that share of one more
/// octave.
/// </summary>
public class FractalNoise
{
	private readonly Perlin m_Noise;
	private readonly float m_Lacunarity;
	private readonly float m_Octaves;
	private readonly float[] m_Exponent;

	public FractalNoise(float inH, float inLacunarity, float inOctaves, Perlin noise)
	{
		m_Lacunarity = inLacunarity;
		m_Octaves = inOctaves;
		m_Noise = noise != null ? noise : new Perlin();
		int count = Mathf.Max(1, (int)inOctaves + 1);
		m_Exponent = new float[count];
		float frequency = 1.0f;
		for (int i = 0; i < count; i++)
		{
			m_Exponent[i] = Mathf.Pow(frequency, -inH);
			frequency *= inLacunarity;
		}
	}

	/// <summary>
	/// Musgrave's hybrid multifractal: each octave's signal, offset by 'offset', is added
	/// in the measure of the signals before it, so rough detail gathers on high ground and
	/// low ground stays smooth.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (m_Noise.Noise(x, y) + offset) * m_Exponent[0];
		float weight = result;
		x *= m_Lacunarity;
		y *= m_Lacunarity;
		int i = 1;
		for (; weight > 0.001f && i < (int)m_Octaves; i++)
		{
			if (weight > 1.0f)
				weight = 1.0f;
			float signal = (m_Noise.Noise(x, y) + offset) * m_Exponent[i];
			result += weight * signal;
			weight *= signal;
			x *= m_Lacunarity;
			y *= m_Lacunarity;
		}
		float remainder = m_Octaves - (int)m_Octaves;
		if (remainder > 0.0f)
			result += remainder * m_Noise.Noise(x, y) * m_Exponent[Mathf.Min(i, m_Exponent.Length - 1)];
		return result;
	}
}
