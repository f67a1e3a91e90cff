/*
 * While enabled, slows game time to _slowTime and switches to the slow-motion mixer snapshot.
 * After _dActivationTime it deactivates itself, which restores normal time and audio and destroys
 * the object.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DummyCamera : MonoBehaviour {
	[SerializeField]
	private float _dActivationTime;
	[SerializeField]
	private float _slowTime;
	[SerializeField]
	private AudioMixerSnapshot _slowMotion;
	[SerializeField]
	private AudioMixerSnapshot _normal;

	void OnEnable()
	{
		Time.timeScale = _slowTime;
		_slowMotion.TransitionTo(.01f);
	}
	// Use this for initialization
	void Start () {
		// Invoke counts scaled time, so this delay is stretched by the slowed timeScale.
		Invoke("localDisable",_dActivationTime);	
	}
	public void localDisable()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		Time.timeScale = 1f;
		_normal.TransitionTo(.01f);
		Destroy(gameObject);
	}


}
