using UnityEngine;

/// <summary>
/// Pauses the enemy's spline movement on entering its state; Enemy.Start fills in the reference.
/// </summary>
public class CharacterToRest : StateMachineBehaviour {
	[HideInInspector]
	public Enemy _localEnemyScriptReference;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_localEnemyScriptReference._localSplineMove.Pause (10000f);	
	}
	
}
