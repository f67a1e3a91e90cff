// Stand-in for the Heyzap ads SDK (Heyzap.HZInterstitialAd): no ad network is reachable, so none is available.
namespace Heyzap
{
	public static class HZInterstitialAd
	{
		public static bool IsAvailable() => false;
		public static void show() { }
	}
}
