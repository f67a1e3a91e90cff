/*
 * Draws a red editor sphere of radius _size at this position.
 */
using UnityEngine;

public class DummyPosition : MonoBehaviour {
	[SerializeField]
	private float _size;
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position,_size);
	}
}
