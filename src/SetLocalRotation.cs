/*
 * Animator state behaviour for an enemy. On entering its state it schedules the enemy's first
 * shoot call, unless the player is dead. While the state runs, it turns the enemy toward the
 * player about the vertical axis only.
 */
using UnityEngine;

public class SetLocalRotation : StateMachineBehaviour {
	[SerializeField]
	private float _rotationalSmoothing;
	[HideInInspector]
	public Transform _player;
	[HideInInspector]
	public Transform _enemy;
	[HideInInspector]
	public Enemy _localEnemyReference;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_player = _localEnemyReference._player;
		_enemy = _localEnemyReference.transform;
		if(!PlayerHealth._playerDeath)
		{
			_localEnemyReference.Invoke ("shoot",_localEnemyReference._shootingInterval);
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Quaternion _wantedRatation = Quaternion.LookRotation(_player.position - _enemy.position);
		// Each frame Slerp covers a fraction deltaTime × _rotationalSmoothing of the remaining
		// turn, and the next line zeroes pitch and roll so only yaw follows the player.
		_enemy.rotation = Quaternion.Slerp(_enemy.rotation,_wantedRatation,Time.deltaTime * _rotationalSmoothing);
		_enemy.rotation = Quaternion.Euler(0f,_enemy.transform.eulerAngles.y,0f);
	}
}
