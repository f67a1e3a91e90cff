/*
 * Feeds StateManager input into the Animator and handles vaulting. If running is allowed, movement
 * becomes one forward value, else separate forward and sideways values. The reloading flag is read
 * back from the Animator, where the reload state behaviour sets it. With vaulting on, a forward
 * ray in normal locomotion looks for a Hurdle within range and triggers the vault, and during
 * Vault the left hand is matched to a point above the hurdle's center.
 */
using UnityEngine;



public class HandleAnimation : MonoBehaviour {


		
	StateManager _state;
	
	Vector3 _lookDirection;
	
	CharacterAudioManager _audioManager;

	Animator _anim;


	[SerializeField] float _animatorSmoothingFactor = .1f , _vaultEndTime , _vaultStartTime , _valutXOffset , _vaultDistance,_hurdleLittleOffet ,_vaultingMinRange, _vaultingMaxRange;
	
	[SerializeField]bool _enableVault;

	Collider _bodyCollider, _baseCollider;

	Vector3 _matchTargetPoint;
	
	void Start()
	{
		_state = GetComponent<StateManager>();
		
		_audioManager = GetComponent<CharacterAudioManager>();

		_bodyCollider = GameObject.FindGameObjectWithTag("BodyCollider").GetComponent<Collider>();

		_baseCollider = GetComponent<Collider>();
		
		setupAnimator();
	}
	
	void Update()
	{
		fixedProcessing();


		if(_enableVault)
		{
			processVault();
			processMatchTarget();
		}
	}
	
	#region HandleMovement Animation
	
	void fixedProcessing()
	{
		// Read before the clamp below so a reload started on the Animator already limits speed
		// this frame.
		_state._reloading = _anim.GetBool(Hashes._reloading);

		_anim.SetBool(Hashes._aim, _state._aiming);
		
		if(_state._canRun)
		{

			float _v = (Mathf.Abs(_state._horizontal) + Mathf.Abs(_state._vertical) );
			
			bool _walk = _state._walk;

			// Input 0.8 and 0.6 sums to 1.4, clamped to 1 when running freely or 0.5 when walking
			// or reloading.
			_v = Mathf.Clamp(_v , 0 , (_walk || _state._reloading) ? .5f : 1 );
		
		
			_anim.SetFloat(Hashes._forward , _v , _animatorSmoothingFactor , Time.deltaTime );

		}else{
			_anim.SetFloat(Hashes._forward , _state._vertical , _animatorSmoothingFactor , Time.deltaTime);
			_anim.SetFloat(Hashes._sideways , _state._horizontal , _animatorSmoothingFactor , Time.deltaTime);
		}
		
	}
	
	#endregion
	
	
	void setupAnimator()
	{
		_anim = GetComponent<Animator>();
		
		
		Animator[] allChildren = GetComponentsInChildren<Animator>();
		
		foreach(Animator child in allChildren)
		{
			if(child != _anim)
			{
				break;
			}
			
		}
	}
	
	
	
	public void startReload()
	{
		// Ignores the request while a reload is playing, so the trigger and sound are not sent
		// twice.
		if(!_state._reloading )
		{
			_anim.SetTrigger(Hashes._reload);
			
			_audioManager.playEffect("reload");
		}
	}
	
	
	void processVault()
	{
		bool _enableMatchTarget = false;

		RaycastHit _localHit;
		
		Vector3 _direction = transform.forward;

	
		if (_anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Locomotion Normal") 
		    && !_anim.IsInTransition(0) && Physics.Raycast(transform.position + new Vector3(0f, _valutXOffset, 0f), _direction, out _localHit, _vaultDistance) )
		{
			Debug.DrawRay(transform.position + new Vector3(0f, _valutXOffset, 0f), _direction, Color.red);
			if (_localHit.collider.gameObject.tag == "Hurdle" )
			{

				_matchTargetPoint = _localHit.point;

				// With bounds center y 1 and extents y 0.4 the target height is 1.2 plus
				// _hurdleLittleOffet.
				_matchTargetPoint.y = _localHit.collider.bounds.center.y + 0.5f * _localHit.collider.bounds.extents.y + _hurdleLittleOffet;
				
				_enableMatchTarget = _localHit.distance >= _vaultingMinRange && _localHit.distance <= _vaultingMaxRange;

			}
			
		}

		if(_enableMatchTarget)
			_anim.SetTrigger(Hashes._vault);
	
	}

	void processMatchTarget()
	{
		if(_anim.IsInTransition(0))
			return;
		
		if (_anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Vault"))
		{
			
			// Matches position only, with rotation weight 0, between the normalized times
			// _vaultStartTime and _vaultEndTime of the Vault state.
			_anim.MatchTarget( _matchTargetPoint , new Quaternion() , AvatarTarget.LeftHand
			                  , new MatchTargetWeightMask(Vector3.one, 0f) , _vaultStartTime , _vaultEndTime);
			                  
			
		}

	}

	void OnDrawGizmos()
	{

		Gizmos.color = Color.red;

		Gizmos.DrawWireSphere(_matchTargetPoint , 0.05f);
	}


}
