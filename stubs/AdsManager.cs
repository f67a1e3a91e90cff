// Stand-in for AdsManager, the game's bridge to its ad networks (an ad service): each request writes that
// an ad was asked for; no ad is shown.
using UnityEngine;

public class AdsManager
{
	public static readonly AdsManager Instance = new AdsManager();

	public void ShowInterstitial() => Engine.Log("ad requested: interstitial");
	public void ShowHeyzappadd() => Engine.Log("ad requested: Heyzap interstitial");
	public void ShowStartApp() => Engine.Log("ad requested: StartApp interstitial");
}
