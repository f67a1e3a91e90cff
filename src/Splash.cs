/*
 * Restores normal time scale and loads the Main Menu scene after _loadInterval seconds; loadAdd
 * shows an interstitial ad.
 */
using UnityEngine;

public class Splash : MonoBehaviour {

	[SerializeField]float _loadInterval;

	void Start()
	{
		Time.timeScale = 1.0f;
		Invoke("loadMainMenu", _loadInterval);
	}
	public void loadMainMenu()
	{
		Application.LoadLevel("Main Menu");
	}

	public void loadAdd()
	{
		AdsManager.Instance.ShowInterstitial();
	}
}
