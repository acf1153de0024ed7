// Stand-in for UFPS: vp_FractalNoise (hybrid multifractal noise over Perlin gradient noise).
public class vp_FractalNoise
{
	private readonly FractalNoise m_Fractal;

	public vp_FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		m_Fractal = new FractalNoise(inH, inLacunarity, inOctaves, new Perlin(1));
	}

	public float HybridMultifractal(float x, float y, float offset)
	{
		return m_Fractal.HybridMultifractal(x, y, offset);
	}
}
