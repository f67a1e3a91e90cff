/*
 * Drives the player's firing and crosshair each frame from flags that a shared StateManager holds.
 * While aiming, the crosshair's alpha eases toward a maximum, and toward a minimum when not
 * aiming; an aim-in or aim-out sound plays once per change. While the shoot flag stays set, a
 * countdown timer decides when a shot fires. A shot plays the gun sound and muzzle effect,
 * raycasts toward the state's look-hit point, and spends one bullet. An empty magazine first plays
 * an empty click, then starts a reload on the next firing slot. Start must find the objects tagged
 * "Cross Hair" and "Pool" before Update runs.
 */
using UnityEngine;

public class HandleShooting : MonoBehaviour {

    public Animator _animator;

    [SerializeField]
    private float _crossHairMinTrans;
    [SerializeField]
    private float _crossHairMaxTrans;
    [SerializeField]
    private float _crossHairFadeIn;
    [SerializeField]
    private float _crossHairFadeOut;

    private StateManager _state;
    public Transform _bulletSpawnPoint;
    public float _fireRate;
    /// <summary>
    /// Seconds left until the next shot may fire; a value of zero or below means the gun can fire
    /// at once.
    /// </summary>
    public float _timer;
    public int _currentBullets;
    public int _magzineCount;

    [SerializeField]
    private AudioClip _aiminSound;
    [SerializeField]
    private AudioClip _aimoutSound;

    public ParticleSystem _muzzle;
    private bool _shoot;
    private bool _dontShoot;
    private bool _emptyGun;
    private GUITexture _crossHair;
    private Pool _pools;

    /// <summary>
    /// Records which aim sound played last, so each sound plays only once per change and not every
    /// frame.
    /// </summary>
    private bool _aimingSound;

    private AudioSource _localAudioSource;

    public bool _autoShooting = true;
    private bool _canShoot = true;
    
    void Start () {
        _state = GetComponent<StateManager>();
        _crossHair = GameObject.FindGameObjectWithTag("Cross Hair").GetComponent<GUITexture>();
        _pools = GameObject.FindGameObjectWithTag("Pool").GetComponent<Pool>();
        _localAudioSource = this.gameObject.AddComponent<AudioSource>();
        
	}
	
	// Update is called once per frame
	void Update () {
        if (_state._aiming) {
            // Only the alpha changes; RGB is copied from the current colour. Lerp eases toward the
            // target, so the fade slows as it nears the target and never overshoots it.
            _crossHair.color = Color.Lerp(_crossHair.color, new Color(_crossHair.color.r, _crossHair.color.g, _crossHair.color.b, _crossHairMaxTrans), Time.deltaTime * _crossHairFadeIn) ;
            if (!_aimingSound) {
                _localAudioSource.PlayOneShot(_aiminSound);
                _aimingSound = true;
            }
        } else {
            _crossHair.color = Color.Lerp(_crossHair.color, new Color(_crossHair.color.r, _crossHair.color.g, _crossHair.color.b, _crossHairMinTrans), Time.deltaTime * _crossHairFadeOut);
            if (_aimingSound) {
                _localAudioSource.PlayOneShot(_aimoutSound);
                _aimingSound = false;
            }
        }

        _shoot = _state._shoot;
        // In single-shot mode the Fire parameter is cleared at the start of every frame, so the
        // true set further down lasts only one frame per press.
        if (!_autoShooting) {
            _animator.SetBool(Hashes._fire, false);
        }

        if (_shoot) {
            // A press starts with _timer at -1 (set on release), so the first shot fires on the
            // frame of the press.
            if (_timer <= 0) {
                _animator.SetBool(Hashes._fire, false);
                

                if (_currentBullets > 0) {
                    _emptyGun = false;
                    _state._characterAudioManager.playGunSound();
                    _muzzle.Play(true);
                    rayCastShoot();
                    _currentBullets--;
                }else if (_emptyGun) {
                    _state._handleAnimation.startReload();
                    _currentBullets = _magzineCount;
                } else {
                    _state._characterAudioManager.playEffect("empty_Gun");
                    _emptyGun = true;
                }

                // The timer restarts after a shot, a click or a reload.
                _timer = _fireRate;
            } else {
                if (_autoShooting) {
                    _animator.SetBool(Hashes._fire, true);
                    // Only auto mode counts down while held, so with _fireRate 0.1 a held trigger
                    // fires about every 0.1 s. In single mode the timer stays at _fireRate, so one
                    // press gives one shot.
                    _timer -= Time.deltaTime;
                } else {
                    if (_canShoot) {
                        _animator.SetBool(Hashes._fire, true);
                        _canShoot = false;
                    }
                }
            }
        } else {
            // Releasing arms the gun for an immediate shot on the next press and re-enables
            // single-shot firing.
            _timer = -1f;
            _animator.SetBool(Hashes._fire, false);
            if (!_autoShooting)
                _canShoot = true;
        }
	}

    private void autoShooting() {

    }

    private void singShooting() {

    }

    private void rayCastShoot() {
        // The direction points from the muzzle to the camera's look-hit point, so bullets converge
        // on what the camera centre sees.
        Vector3 _shootDirection = _state._lookHitPosition - _bulletSpawnPoint.position;

        RaycastHit hitInfo;
        // This uses the layer mask that InputHandler supplies, which leaves out the shooter's own
        // layer; with no hit, the bullet still travels to the look point.
        if (Physics.Raycast(_bulletSpawnPoint.position, _shootDirection, out hitInfo, Mathf.Infinity, _state._layerMask)) {
            _pools.fireBullet(_bulletSpawnPoint.position, hitInfo.point);
        } else {
            _pools.fireBullet(_bulletSpawnPoint.position, _state._lookHitPosition);
        }
    }
}
