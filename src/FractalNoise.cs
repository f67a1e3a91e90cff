/// <summary>
/// Fractal noise after Musgrave's hybrid multifractal: octaves of smooth 2D gradient noise, each one
/// lacunarity times finer and weighted by the octaves before it, so smooth areas stay smooth and rough
/// areas grow rougher.
/// </summary>
public class FractalNoise
{
    private float[] m_Exponents;
    private float m_Lacunarity;
    private float m_Octaves;
    private int[] m_Permutation;

    /// <summary>
    /// H is the fractal increment (how fast finer octaves fade), lacunarity the gap between octaves and
    /// octaves their count; a fraction of an octave adds that share of one more.
    /// </summary>
    public FractalNoise(float H, float lacunarity, float octaves)
    {
        m_Lacunarity = lacunarity;
        m_Octaves = octaves;

        // Octave i is weighted by frequency^-H, the frequency growing by lacunarity each octave.
        m_Exponents = new float[(int)octaves + 1];
        for (int i = 0; i < m_Exponents.Length; i++)
            m_Exponents[i] = (float)System.Math.Pow(lacunarity, -H * i);

        // A fixed shuffle of 0..255, repeated, picks the gradient at each lattice corner.
        System.Random random = new System.Random(0);
        int[] table = new int[256];
        for (int i = 0; i < 256; i++)
            table[i] = i;
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int swap = table[i];
            table[i] = table[j];
            table[j] = swap;
        }
        m_Permutation = new int[512];
        for (int i = 0; i < 512; i++)
            m_Permutation[i] = table[i & 255];
    }

    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (Noise(x, y) + offset) * m_Exponents[0];
        float weight = result;
        x *= m_Lacunarity;
        y *= m_Lacunarity;

        int i;
        for (i = 1; weight > 0.001f && i < (int)m_Octaves; i++)
        {
            if (weight > 1.0f)
                weight = 1.0f;

            float signal = (Noise(x, y) + offset) * m_Exponents[i];
            result += weight * signal;
            weight *= signal;

            x *= m_Lacunarity;
            y *= m_Lacunarity;
        }

        float remainder = m_Octaves - (int)m_Octaves;
        if (remainder != 0.0f)
            result += remainder * Noise(x, y) * m_Exponents[i];

        return result;
    }

    /// <summary>
    /// Gradient noise: about -1 to 1, zero on lattice points, smooth in between.
    /// </summary>
    private float Noise(float x, float y)
    {
        int floorX = (int)System.Math.Floor(x);
        int floorY = (int)System.Math.Floor(y);
        int cellX = floorX & 255;
        int cellY = floorY & 255;
        x -= floorX;
        y -= floorY;

        float u = Fade(x);
        float v = Fade(y);

        int a = m_Permutation[cellX] + cellY;
        int b = m_Permutation[cellX + 1] + cellY;

        float bottom = Lerp(u, Gradient(m_Permutation[a], x, y), Gradient(m_Permutation[b], x - 1, y));
        float top = Lerp(u, Gradient(m_Permutation[a + 1], x, y - 1), Gradient(m_Permutation[b + 1], x - 1, y - 1));
        return Lerp(v, bottom, top);
    }

    /// <summary>
    /// 6t^5 - 15t^4 + 10t^3: flat at both ends, so the noise has no creases at cell borders.
    /// </summary>
    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    private static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    /// <summary>
    /// Dot product of the offset with one of eight directions chosen by the hash.
    /// </summary>
    private static float Gradient(int hash, float x, float y)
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
}
