/*
 * Moves a pooled projectile by hand: each frame it advances a predicted position and raycasts the
 * segment travelled since the last frame against the collision mask. On a hit it asks the Pool for
 * a spark or blood effect by the collider's tag and notifies Enemy or PlayerHealth. The Pool
 * writes the start position and look point before activating the object; a hit or the lifetime
 * Invoke deactivates it, and OnDisable returns it to the pool.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	[SerializeField]float _bulletLifeTime;

	[SerializeField]float _bulletSpeed , _bulletImpactForce;

	[SerializeField]LayerMask _collisionMasking;

	[HideInInspector]
	public Vector3 _localLookDirection , _localInitializationPosition;

    Vector3 _bulletVelocity, _initialPosition, _secondaryPosition;

    bool _hitStatus, _physicsUpdation, _localInitialization;

    Pool _localPool;

	public bool _availabilityStatus = true;

	void OnEnable()
	{

		// The first enable comes right after instantiation, before Start has run; returning keeps
		// that fresh instance from moving or scheduling its lifetime.
		if (!_localInitialization)
			return;

		_hitStatus = false;
		
		_physicsUpdation = true;
		
		transform.position = _localInitializationPosition;

		transform.LookAt(_localLookDirection);

		_bulletVelocity = transform.forward * _bulletSpeed;

		_initialPosition = transform.position;

		_secondaryPosition = transform.position;

		Invoke("bulletLife", _bulletLifeTime);
	}

	void Start()
	{
		_localPool = GameObject.FindGameObjectWithTag("Pool").GetComponent<Pool>();
		
		_localInitialization = true;
		
		// Instances start disabled, so each later enable from Pool.fireBullet runs the full setup
		// above.
		gameObject.SetActive(false);
	}

    void Update()
    {

        if (_hitStatus)
        {
            _physicsUpdation = false;


            gameObject.SetActive(false);

            // Drops the pending bulletLife call so it cannot fire into a later reuse of this
            // instance.
            CancelInvoke();

            return;
        }

        if (_physicsUpdation)
        {
            _secondaryPosition += _bulletVelocity * Time.deltaTime;
		
            var _fireDirection = _secondaryPosition - _initialPosition;

            var _distance = _fireDirection.magnitude;

            if (_distance > 0.0f)
            {
                RaycastHit _localHit;

                if (Physics.Raycast(_initialPosition, _fireDirection, out _localHit, _distance, _collisionMasking))
                {
                    var _rotation = Quaternion.FromToRotation(Vector3.up, _localHit.normal);

                    if (_localHit.collider.gameObject.tag == "Metal")
                    {
                        _localPool.fireFX_Impact(_localHit.point, _rotation);
                    }

                    if (_localHit.collider.tag == "Enemy")
                    {
                        _localPool.bloodFX_Impact(_localHit.point, _rotation);

                        _localHit.collider.GetComponent<Enemy>().bulletHit(this.transform.forward, _localHit.point);
                    }

                    if (_localHit.collider.tag == "Player")
                    {
                        _localPool.bloodFX_Impact(_localHit.point, _rotation);

                        _localHit.collider.GetComponent<PlayerHealth>().applyDemage();
                    }

                    _hitStatus = true;
                }
            }

            // With speed 100 at 0.02 s per frame each ray covers 2 units, starting where the
            // bullet was drawn last frame.
            _initialPosition = transform.position;

            transform.position = _secondaryPosition;
		}
    }
	
	public 	void bulletLife()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		_availabilityStatus = true;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}
}
