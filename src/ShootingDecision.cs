using UnityEngine;

/// <summary>
/// Sets one randomly chosen trigger from the list each time the state is entered; the list must not
/// be empty.
/// </summary>
public class ShootingDecision : StateMachineBehaviour {
	[SerializeField]
	string[] _shootingOptions;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetTrigger(_shootingOptions[Random.Range(0,_shootingOptions.Length)]);
	}
}
