/*
 * Gives smoothly varying pseudo-random values over game time from one lazily created fractal noise
 * generator that all callers share; speed scales how fast the sample point moves.
 */
using UnityEngine;

public class SmoothRandom
{
	private static FractalNoise s_Noise;
	static FractalNoise Get ()
	{
		if (s_Noise == null)
			s_Noise = new FractalNoise (1.27F, 2.04F, 8.36F);
		return s_Noise;
	}
	
	public static Vector3 GetVector3 (float speed)
	{
		float t = Time.time * 0.01F * speed;
		return new Vector3 (Get ().HybridMultifractal (t, 15.73F, 0.58F), Get ().HybridMultifractal (t, 63.94F, 0.58F), Get ().HybridMultifractal (t, 0.2F, 0.58F));
	}
	
	public static float Get (float speed)
	{
		float t = Time.time * 0.01F * speed;
		// The time is scaled down a further hundredfold here, so the float drifts far more slowly
		// than the vector at the same speed.
		return Get ().HybridMultifractal (t * 0.01F, 15.7F, 0.65F);
	}
}
