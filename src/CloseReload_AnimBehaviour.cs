using UnityEngine;



public class CloseReload_AnimBehaviour : StateMachineBehaviour {

	

	
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Sets the reloading flag for the whole state, which HandleAnimation copies into
		// StateManager every frame.
		animator.SetBool(Hashes._reloading , true );
       
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		// Clears it on exit so movement speed is no longer capped at half.
		animator.SetBool(Hashes._reloading , false);
		
	}
}
