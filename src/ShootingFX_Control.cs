using UnityEngine;

/// <summary>
/// Starts the enemy's firing effects on state entry and stops the repeating FX when the state
/// exits.
/// </summary>
public class ShootingFX_Control  : StateMachineBehaviour{
	[SerializeField]
	private AudioClip _localAudioClip;
	[SerializeField]
	private float _awakeningTime;
	[SerializeField]
	private float _repetitionInterval;
	[SerializeField]
	private bool _repetitionStatus;
	[HideInInspector]
	public Enemy _localEnemyReference;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_localEnemyReference.fxRepetitionProperties(_awakeningTime,_repetitionInterval,_localAudioClip,_repetitionStatus);
	}
	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Only playFX is cancelled; a pending shoot keeps running.
		_localEnemyReference.killInvoke ("playFX");
	}
	
}
