using UnityEngine;

/// <summary>
/// returns smooth random vectors and/or floating point values that can be
/// used to simulate large-scale, subtle randomness. the returned outcomes
/// are influenced by a variety of sources such as the system clock and the
/// fractal frequency and amplitude. NOTE: in the end it boils down to a wave
/// projected on a circumference (for 1-dimensional random outcomes) or a
/// torus (for 3-dimensional random outcomes). for true mathematical
/// perfection, consider it a fractalized sphere... beyond that, it's PERLIN!
/// </summary>
public class vp_SmoothRandom
{
	// note: this is a shared instance. all the methods in this class
	// can work on it, since it is stateless (doesn't hold any properties
	// that alter its underlying functionality).
	private static vp_FractalNoise s_Noise = null;


	/////////////////// GETTER IS THE ONLY PUBLIC INTERFACE ////////////////////
	#region vp_SmoothRandom_Public_Methods

	/// <summary>
	/// returns a unique 3d outcome using a wave projected on a toroidal shape
	/// from the center of the world
	/// </summary>
	public static Vector3 GetVector3(float speed)
	{
		// Time is scaled by 0.01 × speed. Example: speed 1 at 100 s gives 1.0. The three distinct
		// second arguments give each axis its own curve from the same time.
		float _time = Time.time * 0.01f * speed;
		Vector3 _seed = new Vector3(
			vp_SmoothRandom.Get().HybridMultifractal(_time, 15.73f, 0.58f),
			vp_SmoothRandom.Get().HybridMultifractal(_time, 63.94f, 0.58f),
			vp_SmoothRandom.Get().HybridMultifractal(_time, 0.2f, 0.58f));
		return _seed;
	}


	/// <summary>
	/// returns a statistically unique Vector3 value that tends to average
	/// 0.0f (the curve is centered in the middle, though it is not a
	/// 'bell curve'). uniqueness is in the range 0.0f => max:float
	/// for the 'speed' (recommended: 0.1 => 10) and level (recommended: 10 =>
	/// 100) arguments.
	///
	/// EXAMPLE:
	/// 'result' += vp_SmoothRandom.GetVector3Centered(3.75f) * 0.1f;
	/// </summary>
	public static Vector3 GetVector3Centered(float speed)
	{
		float _time = Time.time * 0.01f * speed;
		// Samples the same curves one second earlier. The difference is the change over that
		// second, which is why the result centres near zero.
		float _time2 = (Time.time - 1) * 0.01f * speed;
		Vector3 _seed = new Vector3(
			vp_SmoothRandom.Get().HybridMultifractal(_time, 15.73f, 0.58f),
			vp_SmoothRandom.Get().HybridMultifractal(_time, 63.94f, 0.58f),
			vp_SmoothRandom.Get().HybridMultifractal(_time, 0.2f, 0.58f));
		Vector3 _seed2 = new Vector3(
			vp_SmoothRandom.Get().HybridMultifractal(_time2, 15.73f, 0.58f),
			vp_SmoothRandom.Get().HybridMultifractal(_time2, 63.94f, 0.58f),
			vp_SmoothRandom.Get().HybridMultifractal(_time2, 0.2f, 0.58f));
		return _seed - _seed2;
	}

	/// <summary>
	/// returns a unique float value that can be applied in just about any
	/// context where you've got a value range. * 'speed' governs the values
	/// returned, and can be any positive integer.
	///
	/// returns:
	/// float ^2 = a slow gust of wind over a 2D terrain
	/// float ^3 = a slow vertical wind gust
	/// </summary>
	public static float Get(float speed)
	{
		float _time = Time.time * 0.01f * speed;
		// Time is scaled by a further 0.01, for a total of 0.0001 × speed. Example: speed 1 at 100
		// s gives 0.01.
		return vp_SmoothRandom.Get().HybridMultifractal(_time * 0.01f, 15.7f, 0.65f);
	}

	#endregion

	/////////////////////////// PRIVATE METHODS ////////////////////////////////
	#region vp_SmoothRandom_Private_Methods_(stateless!)

	/// <summary>
	/// gets the shared noise instance
	/// </summary>
	private static vp_FractalNoise Get()
	{
		// Created once with fixed parameters, so every caller shares the same noise and gets equal
		// values for equal inputs.
		if (s_Noise == null)
			s_Noise = new vp_FractalNoise(1.27f, 2.04f, 8.36f);
		return s_Noise;
	}

	#endregion
}
