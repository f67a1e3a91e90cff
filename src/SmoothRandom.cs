/// <summary>
/// Gives smoothly varying pseudo-random values driven by game time, from one lazily created shared
/// FractalNoise. GetVector3 samples one time value at three offsets, one per axis. Get(speed)
/// samples a single value with a further 0.01 time scale.
/// </summary>
public class SmoothRandom
{
    private static FractalNoise s_Noise;

    public static UnityEngine.Vector3 GetVector3(float speed)
    {
        float noise = UnityEngine.Time.time * .01f * speed;

        return new UnityEngine.Vector3(
            Get().HybridMultifractal(noise, 15.73f, 0),
            Get().HybridMultifractal(noise, 63.94f, 0),
            Get().HybridMultifractal(noise, 0.2f, 0));
    }

    public static float Get(float speed)
    {
        float noise = UnityEngine.Time.time * .01f * speed;
        return Get().HybridMultifractal(noise * .01f, 15.7f, 0.65f);
    }

    private static FractalNoise Get()
    {
        if (s_Noise == null)
            s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
        return s_Noise;
    }
}
