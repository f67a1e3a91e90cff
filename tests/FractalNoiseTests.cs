/*
 * Samples the hybrid multifractal along x in steps of 0.01. The test checks that an equal
 * generator repeats a sample, that neighbouring samples differ by at most 0.1, and that the values
 * span at least 0.1.
 */
using System;
using System.Linq;
using Xunit;

public class FractalNoiseTests
{
	[Fact]
	public void NoiseIsRepeatableSmoothAndVaried()
	{
		FractalNoise noise = new FractalNoise(1.27f, 2.04f, 8.36f), again = new FractalNoise(1.27f, 2.04f, 8.36f);
		float[] samples = Enumerable.Range(0, 200).Select(i => noise.HybridMultifractal(i * 0.01f, 15.73f, 0)).ToArray();
		Assert.Equal(samples[137], again.HybridMultifractal(1.37f, 15.73f, 0));
		Assert.All(samples.Zip(samples.Skip(1)), p => Assert.InRange(Math.Abs(p.First - p.Second), 0f, 0.1f));
		Assert.InRange(samples.Max() - samples.Min(), 0.1f, 10f);
	}
}
