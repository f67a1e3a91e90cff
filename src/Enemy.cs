/*
 * Drives one enemy. Start caches scene objects found by tag, hands this Enemy to the animator
 * state behaviours that need it, and sets the moving and standing flags. Alerts go through
 * localAlert, which raises the animator's alert flag and asks CentralMind to alert the whole
 * group. Bullet hits alert the enemy, request assistance once and subtract damage read from
 * PlayerPrefs; at zero health the enemy reports its death, swaps to a ragdoll and blood projector,
 * and deactivates. Shooting is timed with Invoke: shoot waits for a clear line to the player, and
 * animator states schedule playFX to fire pooled bullets.
 */
using UnityEngine;
using SWS;
public class Enemy : MonoBehaviour {
	public enum Enemy_Type
	{
		Static,
		Dynamic
	}

	public enum Enemy_Alert_Position
	{
		Standing,
		Crouching
	}

	[SerializeField]
	private bool _dynamicTerrorist;

	[SerializeField]
	private float _enemyMaxHealth;
	[SerializeField]
	private Enemy_Type _localEnemyType;
	[SerializeField]
	private Enemy_Alert_Position _localAlertPosition = Enemy_Alert_Position.Crouching;
	[SerializeField]
	private GameObject _localBloodProjector;
	public float _shootingInterval;
	[SerializeField]
	public float _shootImpactFactor;
	[SerializeField]
	private GameObject _shootingLight;
	[SerializeField]
	private ParticleSystem _localParticleSystem;
	[SerializeField]
	private Transform _bulletSpawnPoint;
	[SerializeField]
	private Transform[] _bulletHitPositions;
	[SerializeField]
	private AudioClip _fireAssistanceclip;
	[SerializeField]
	private Blip _mapBlipReference;
	[SerializeField]
	private EnemyRagDoll _doll= new EnemyRagDoll();
	private AudioSource _generalAudioSource;
	private Animator _localAnimator;
	private AudioClip _animatorShootingClip;
	[HideInInspector]
	public Transform _player;
	[HideInInspector]
	public splineMove _localSplineMove;
	private bool _localAlertStatus;
	private Pool _localWeaponPools;
	private CentralMind _localCentralMind;
	private float _localHealthMeasure;
	private bool _localDeath;
	private AudioSource _localCommunicationSource;
	private bool _assistanceRequested;
	private GameObject[] _hitlocations;
	private Transform _hitFilter;
	[HideInInspector]
	public PathManager _wayPointIndex;
	// Use this for initialization
	void Start () {
		_hitlocations = GameObject.FindGameObjectsWithTag("Hit Locations");
		_localCommunicationSource = gameObject.AddComponent<AudioSource>();
		_localHealthMeasure = _enemyMaxHealth;
		_localCentralMind = GameObject.FindGameObjectWithTag("Central Mind").GetComponent<CentralMind>();
		_player = GameObject.FindGameObjectWithTag("Player").transform; 
		_localAnimator = GetComponent<Animator>();
		_generalAudioSource = gameObject.GetComponent<AudioSource>();
		// These four calls read _localAnimator, so it must be fetched first; each call gives this
		// Enemy to every state behaviour of one type.
		assignLocalReference();
		assignLocalReferenceForMovementFeedBack();
		assignLocalSprintingReference();
		assignLocalRotation();
		setAnimatorParameters();
		_localSplineMove = GetComponent<splineMove>();
		_localWeaponPools = GameObject.FindGameObjectWithTag("Pool").GetComponent<Pool>();
		// Slot 0 always holds the player, and setHitPositions fills the other slots.
		_bulletHitPositions[0] = _player;
		_hitFilter = GameObject.FindGameObjectWithTag("Hit Filter").transform;
		setHitPositions();
	}

	void setHitPositions()
	{
		// Starts at 1 to keep the player in slot 0. Slot i takes the i-th tagged hit location, so
		// there must be at least as many tagged objects as array slots, in the order
		// FindGameObjectsWithTag returns them.
		for(int _localIndex = 1; _localIndex < _bulletHitPositions.Length; _localIndex++)
		{
			_bulletHitPositions[_localIndex] = _hitlocations[_localIndex].transform;
		}
	}

	public void localAlert()
	{
		// The flag turns repeated calls into no-ops, which ends the mutual calls with
		// CentralMind.alertAvailableUnits.
		if(!_localAlertStatus)
		{
			_localAnimator.SetBool(Hashes._alertHash,true);
			_localAlertStatus = true;
			_localCentralMind.alertAvailableUnits();
		}
	}

	/// <summary>
	/// Raises only the animator alert flag, without the group alert or _localAlertStatus.
	/// </summary>
	public void localAlertInvoke()
	{
		_localAnimator.SetBool(Hashes._alertHash,true);
	}

	public void bulletHit(Vector3 _bulletForward,Vector3 _hitPoint)
	{
		if(!_localAlertStatus)
		{
			localAlert();
		}
		if(!_assistanceRequested)
		{
			_localCommunicationSource.PlayOneShot(_fireAssistanceclip);
			_assistanceRequested = true;
		}
		// Damage per hit comes from PlayerPrefs and defaults to 1; for example, a max health of 3
		// reaches 0 on the third default hit.
		_localHealthMeasure -= PlayerPrefs.GetFloat("Enemy Bullet Demage",1f);
		print (_localHealthMeasure);
		// _localDeath stops a second death report when hits keep arriving after health is at or
		// below zero.
		if(_localHealthMeasure <= 0 && !_localDeath)
		{
			// Cancels every pending Invoke on this enemy, such as shoot, playFX and patrol.
			CancelInvoke();
			_doll.deathPhenomen(_bulletForward,_hitPoint,_shootImpactFactor);
			_localCentralMind.localUnitDeath(gameObject);
			// Once unparented, the blood projector stays active after this object is deactivated
			// below.
			_localBloodProjector.transform.parent = null;
			_localBloodProjector.SetActive(true);
			this.gameObject.SetActive(false);
			_mapBlipReference.gameObject.SetActive(false);
			_localDeath = true;
		}	
	}

	void OnTriggerEnter(Collider _other)
	{
		if(_other.gameObject.tag == "Player" && !_localAlertStatus)
		{
			localAlert();
		}
	}

	/// <summary>
	/// Gives this Enemy to every ShootingFX_Control on the animator, so those states can schedule
	/// playFX.
	/// </summary>
	void assignLocalReference()
	{
		ShootingFX_Control[] _localShootingFxAray = _localAnimator.GetBehaviours<ShootingFX_Control>();
		Enemy _localThisReference = this.GetComponent<Enemy>();
		foreach(ShootingFX_Control _localFXReferences in _localShootingFxAray)
		{
			_localFXReferences._localEnemyReference = _localThisReference;
		}
	}

	public void assignLocalReferenceForMovementFeedBack()
	{
		AnimatorWaypointController[] _localAnimatorRefArray = _localAnimator.GetBehaviours<AnimatorWaypointController>();
		Enemy _localThisReference = this.GetComponent<Enemy>();
		foreach(AnimatorWaypointController _localMovementContainer in _localAnimatorRefArray)
		{
			_localMovementContainer._localEnemyScriptReference = _localThisReference;
		}
		
	}

	public void assignLocalSprintingReference()
	{
		CharacterToRest[] _localSprintFeedBack = _localAnimator.GetBehaviours<CharacterToRest>();
		Enemy _localThisReference = this.GetComponent<Enemy>();
		foreach(CharacterToRest _localSprintReader in _localSprintFeedBack)
		{
			_localSprintReader._localEnemyScriptReference = _localThisReference;
		}
	}

	public void assignLocalRotation()
	{
		SetLocalRotation[] _localCurrentAssignRotation = _localAnimator.GetBehaviours<SetLocalRotation>();
		Enemy _localThisReference = this.GetComponent<Enemy>();
		foreach(SetLocalRotation _localRotationReps in _localCurrentAssignRotation)
		{
			_localRotationReps._localEnemyReference = _localThisReference;
		}	
	}

	/// <summary>
	/// Stores the clip that playFX plays, then fires playFX once after _localAwakeningTime, or
	/// every _localRepetitionInverval when repeating; ShootingFX_Control cancels it on state exit
	/// through killInvoke.
	/// </summary>
	public void fxRepetitionProperties(float _localAwakeningTime,float _localRepetitionInverval,AudioClip _localReference,bool _localRepeating)
	{
		_animatorShootingClip = _localReference;
		if(_localRepeating)
		{
			InvokeRepeating("playFX",_localAwakeningTime,_localRepetitionInverval);
		}
		else{
			Invoke("playFX",_localAwakeningTime);
		}

	}

	public void playFX()
	{
		if(PlayerHealth._playerDeath)
		{
			CancelInvoke("playFX");
			CancelInvoke("shoot");
			putEnemyToRest();
		}
		_shootingLight.SetActive(true);
		_localParticleSystem.Play(true);
		_generalAudioSource.PlayOneShot(_animatorShootingClip);
		// Aims at a random entry of _bulletHitPositions: either the player or one of the tagged
		// hit locations.
		_localWeaponPools.fireBullet(_bulletSpawnPoint.position,_bulletHitPositions[Random.Range(0,_bulletHitPositions.Length)].position);
	}

	public void killInvoke(string _invokeToKill)
	{
		CancelInvoke(_invokeToKill);
	}

	public void putEnemyToRest()
	{
		_localAnimator.SetTrigger(Hashes._idleHash);
		if(_dynamicTerrorist)
		{
			_localAnimator.SetBool(Hashes._moving,false);
		}
	}

	public void makeEnemyToPatrol(float _localInterval)
	{
		// Static enemies and _dynamicTerrorist enemies never schedule a patrol.
		if(_localEnemyType == Enemy_Type.Static || _dynamicTerrorist)
		{
			return;
		}
		Invoke("patrol",_localInterval);
	}

	public void cancelPatrolInvoke()
	{
		CancelInvoke("patrol");
		_localAnimator.ResetTrigger(Hashes._patrolHash);
	}
	public void patrol()
	{
		_localAnimator.SetTrigger(Hashes._patrolHash);
		_localSplineMove.Resume();
	}

	/// <summary>
	/// Retries every _shootingInterval until the line check sees the player, then sets the shoot
	/// trigger once.
	/// </summary>
	public void shoot()
	{
		if(playerVisibilityFilter())
		{
			_localAnimator.SetTrigger(Hashes._shootHash);
		}
		else
		{
			Invoke("shoot",_shootingInterval);
		}


	}

	public void setAnimatorParameters()
	{
		if(_localEnemyType == Enemy_Type.Dynamic)
		{
			_localAnimator.SetBool(Hashes._moving,true);
		}
		if(_localAlertPosition == Enemy_Alert_Position.Standing)
		{
			_localAnimator.SetBool(Hashes._standing,true);
		}

	}

	void OnDisable()
	{
		if(_dynamicTerrorist)
		{
			gameObject.SetActive(false);
		}
		else{
			// Enemies that are not _dynamicTerrorist are destroyed once disabled, and that
			// includes after death in bulletHit.
			Destroy(gameObject);
			CancelInvoke();
		}
	}

	bool playerVisibilityFilter()
	{
		RaycastHit _hitData;
		// Draws a line from the muzzle to _hitFilter; the result is true only when the first
		// collider hit belongs to an object named "Player", and false when nothing is hit.
		if(Physics.Linecast(_bulletSpawnPoint.position,_hitFilter.position,out _hitData))
		{
			if(_hitData.transform.gameObject.name == "Player")
			{
				return true;	
			}
			return false;
			
		}
		return false;
	}

	[System.Serializable]
	public class EnemyRagDoll
	{
		public Rigidbody _ragRigidBody;
		public GameObject _ragDollReference;
		public void deathPhenomen(Vector3 _bulletForward,Vector3 _localGameObjectPosition,float _bulletImpactFactor)
		{
			// Detaching keeps the ragdoll active when the enemy object is deactivated; it is then
			// pushed with an impulse of bullet direction times the impact factor, applied at the
			// hit point.
			_ragDollReference.transform.parent = null;
			_ragDollReference.gameObject.SetActive(true);
			_ragRigidBody.AddForceAtPosition(_bulletForward *_bulletImpactFactor,_localGameObjectPosition,ForceMode.Impulse);
		}
	}

	
}
