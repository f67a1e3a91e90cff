/*
 * Destroys its object a set number of seconds after each enable.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	[SerializeField]
	private float _interval;
	void OnEnable()
	{
		Destroy(gameObject,_interval);
	}
}
