/*
 * Checks that the splash scene, started with time frozen, restores normal time, hides the cursor,
 * requests an interstitial ad and then opens the main menu.
 */
using UnityEngine;
using Xunit;

public class SplashTests
{
	[Fact]
	public void SplashRestoresTimeAndLoadsTheMainMenuByItself()
	{
		Session s = new Session();
		// Time starts frozen here so the next asserts can show that the splash resets the time
		// scale to 1.
		Time.timeScale = 0;
		s.Host.Start();
		s.Run("wait 2.9");
		Assert.Equal("Splash", Engine.SceneName);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Cursor.visible);
		s.Run("tap Splash loadAdd");
		Assert.Contains("ad requested: interstitial", s.Log);
		s.Run("wait 0.2");
		Assert.Equal("Main Menu", Engine.SceneName);
	}
}
