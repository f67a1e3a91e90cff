// Stand-in for Simple Waypoint System (SWS): splineMove moves its object along its PathManager's waypoints
// at its speed, looping, from Start; Pause, Resume and ChangeSpeed as the enemies use them.
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints;
	}

	public class splineMove : MonoBehaviour
	{
		public PathManager pathContainer;
		public float speed = 1;
		int _next;
		bool _moving;
		float _pausedUntil = -1;

		void Start() => _moving = true;

		void Update()
		{
			if (!_moving || pathContainer == null || pathContainer.waypoints.Length == 0) return;
			if (_pausedUntil >= 0)
			{
				if (Time.time < _pausedUntil) return;
				_pausedUntil = -1;
			}
			Vector3 target = pathContainer.waypoints[_next].position, to = target - transform.position;
			float step = speed * Time.deltaTime;
			if (to.magnitude <= step)
			{
				transform.position = target;
				_next = (_next + 1) % pathContainer.waypoints.Length;
			}
			else
			{
				transform.position += to.normalized * step;
				transform.LookAt(target);
			}
		}

		public void Pause(float seconds) => _pausedUntil = Time.time + seconds;
		public void Resume() => _pausedUntil = -1;
		public void ChangeSpeed(float value) => speed = value;
	}
}
