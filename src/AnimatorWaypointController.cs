using UnityEngine;

/// <summary>
/// Animator state behaviour that starts, pauses or resumes the enemy's spline movement as states
/// are entered; Enemy.Start fills in the enemy reference.
/// </summary>
public class AnimatorWaypointController : StateMachineBehaviour
{
	
	[SerializeField]
	private float _idleInterval;
	[SerializeField]
	private float _movementSpeed;
	[SerializeField]
	private bool _stopState;
	[HideInInspector]
	public Enemy _localEnemyScriptReference;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// A stop state pauses the spline and schedules a patrol, except the alert sprint, which
		// must keep moving.
		if (_stopState && !stateInfo.IsName("Alert Sprint"))
		{
			// The long pause keeps the enemy still until patrol() or the sprint state resumes it.
			_localEnemyScriptReference._localSplineMove.Pause(10000.0f);
			_localEnemyScriptReference.makeEnemyToPatrol(_idleInterval);
		}
		else
		{
			_localEnemyScriptReference._localSplineMove.ChangeSpeed(_movementSpeed);
			if(stateInfo.IsName("Alert Sprint"))
			{
				_localEnemyScriptReference._localSplineMove.Resume();
			}
			// Leaving a stop state for movement drops any pending patrol so it cannot fire
			// mid-move.
			_localEnemyScriptReference.CancelInvoke("patrol");
		}
	}
	
	//OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Once alerted, patrol must not restart, so the pending invoke and trigger are cleared.
		if(animator.GetBool(Hashes._alertHash))
		{
			_localEnemyScriptReference.cancelPatrolInvoke();
		}
	}
	
	
}
