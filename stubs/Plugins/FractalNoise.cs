// Stand-in for the FractalNoise helper (Unity procedural examples, global namespace) that SmoothRandom
// uses: Musgrave's hybrid multifractal over a 2D gradient noise with a fixed permutation, so the same
// input always gives the same output and nearby inputs give nearby outputs.
using System;

public class FractalNoise
{
    private readonly float[] _exponents;
    private readonly float _lacunarity;
    private readonly float _octaves;
    private readonly int[] _perm = new int[512];

    public FractalNoise(float inH, float inLacunarity, float inOctaves)
    {
        _lacunarity = inLacunarity;
        _octaves = inOctaves;
        // Spectral weight of octave i: frequency^-H, with frequency = lacunarity^i.
        _exponents = new float[(int)inOctaves + 1];
        float frequency = 1f;
        for (int i = 0; i < _exponents.Length; i++)
        {
            _exponents[i] = (float)Math.Pow(frequency, -inH);
            frequency *= inLacunarity;
        }
        // Fixed permutation of 0..255 (Fisher-Yates driven by a fixed-seed linear congruential generator).
        uint seed = 20130601u;
        for (int i = 0; i < 256; i++) _perm[i] = i;
        for (int i = 255; i > 0; i--)
        {
            seed = seed * 1664525u + 1013904223u;
            int j = (int)((seed >> 8) % (uint)(i + 1));
            int swap = _perm[i]; _perm[i] = _perm[j]; _perm[j] = swap;
        }
        for (int i = 0; i < 256; i++) _perm[i + 256] = _perm[i];
    }

    // Hybrid multifractal: each octave is (noise + offset) * weight, and the weight of the next octave
    // is the running product of the previous signals, so rough detail appears only where the
    // lower octaves are high; a fractional octave count adds that fraction of one more octave.
    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (Noise(x, y) + offset) * _exponents[0];
        float weight = result;
        x *= _lacunarity; y *= _lacunarity;
        int i = 1;
        for (; i < (int)_octaves; i++)
        {
            // Clamped to [0, 1] rather than stopping the loop once the weight is used up, so the
            // result stays continuous.
            if (weight > 1f) weight = 1f;
            if (weight < 0f) weight = 0f;
            float signal = (Noise(x, y) + offset) * _exponents[i];
            result += weight * signal;
            weight *= signal;
            x *= _lacunarity; y *= _lacunarity;
        }
        float remainder = _octaves - (int)_octaves;
        if (remainder > 0f)
            result += remainder * Noise(x, y) * _exponents[i];
        return result;
    }

    // 2D gradient noise in about [-1, 1]: quintic-faded blend of the dot products of the four corner
    // gradients (one of eight unit directions, chosen by the permutation) with the offsets to the point.
    private float Noise(float x, float y)
    {
        float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y);
        int ix = (int)fx & 255, iy = (int)fy & 255;
        x -= fx; y -= fy;
        float u = Fade(x), v = Fade(y);
        float n00 = Grad(_perm[_perm[ix] + iy], x, y);
        float n10 = Grad(_perm[_perm[ix + 1] + iy], x - 1f, y);
        float n01 = Grad(_perm[_perm[ix] + iy + 1], x, y - 1f);
        float n11 = Grad(_perm[_perm[ix + 1] + iy + 1], x - 1f, y - 1f);
        float a = n00 + u * (n10 - n00);
        float b = n01 + u * (n11 - n01);
        return (a + v * (b - a)) * 1.4142135f;
    }

    private static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

    private static float Grad(int hash, float x, float y)
    {
        const float d = 0.70710678f;
        switch (hash & 7)
        {
            case 0: return x;
            case 1: return -x;
            case 2: return y;
            case 3: return -y;
            case 4: return (x + y) * d;
            case 5: return (x - y) * d;
            case 6: return (-x + y) * d;
            default: return (-x - y) * d;
        }
    }
}
