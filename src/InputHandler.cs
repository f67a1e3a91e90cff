/*
 * Reads player input each frame, turns it into flags on the shared StateManager, and drives the
 * follow camera. The order matters: updateStates sets the base target FOV and camera distance,
 * then handleShake may add a recoil FOV kick and sets shake. Next, a ray from the camera sets the
 * look and look-hit points that the shooting and IK code read. Last, a collision ray shortens the
 * camera distance before it is smoothed into place. Start must find the objects tagged
 * "MainCamera" and "Camera Holder"; the camera hierarchy must be holder, then pivot, then camera.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class InputHandler : MonoBehaviour {

    [SerializeField]
    private float _horizontal;
    [SerializeField]
    private float _vertical;
    [SerializeField]
    private float _mouse1;
    [SerializeField]
    private float _mouse2;
    [SerializeField]
    private float _fire3;
    [SerializeField]
    private float _middleMouse;
    [SerializeField]
    private float _mouseX;
    [SerializeField]
    private float _mouseY;
    [SerializeField]
    private float _vault;

	private ShakeCamera _shakeCamera;

    [HideInInspector]
    public CameraFollow _camProperties;
    [HideInInspector]
    public Transform _cameraPivot;
    [HideInInspector]
    public Transform _cameraTransform;

    private StateManager _stateManager;

    private float _targetShake;
    private float _currentShake;
    public float _cameraAimingZ;
    public float _aimingFOV;
    public float _normalFOV;
    private float _targetFOV;
    private float _currentFOV;
    private float _targetZ;
    private float _actualZ;
    private float _curZ;

    private LayerMask _layerMask;
    private Camera _mainCamera;
    
    [SerializeField]
    private float _cameraCollisionSmoothing = 15f;
    [SerializeField]
    private float _shakeSmoothing = 10f;
    [SerializeField]
    private float _camerFOVSmoothing = 5f;

    public float _shakeRecoil = 0.5f;
    public float _shakeMovement = 0.3f;
    public float _shakeMin = 0.1f;

    public float _cameraNormalZ = -2f;

    // Use this for initialization
    void Start () {
        _stateManager = GetComponent<StateManager>();
        _shakeCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ShakeCamera>();
        _camProperties = GameObject.FindGameObjectWithTag("Camera Holder").GetComponent<CameraFollow>();
        _mainCamera = _shakeCamera.gameObject.GetComponent<Camera>();

        _cameraPivot = _camProperties.transform.GetChild(0).transform;
        _cameraTransform = _cameraPivot.GetChild(0).transform;
        // Every layer except the character's own; for example, layer 8 clears bit 256. This keeps
        // all rays off the player, and the mask is shared through StateManager for shooting
        // raycasts.
        _layerMask = ~(1 << gameObject.layer);
        _stateManager._layerMask = _layerMask;
    }
	
	// Update is called once per frame
	void Update () {
        handleInput();
        updateStates();
        handleShake();
        Ray ray = new Ray(_cameraTransform.position, _cameraTransform.forward);
        // The look point is always 20 units along the camera's forward axis. The hit point is the
        // first surface within 100 units, or the look point when nothing is hit.
        _stateManager._lookPosition = ray.GetPoint(20f);

        RaycastHit hitInfo;
        if (Physics.Raycast(ray.origin, ray.direction, out hitInfo, 100f, _layerMask)) {
            _stateManager._lookHitPosition = hitInfo.point;
        } else {
            _stateManager._lookHitPosition = _stateManager._lookPosition;
        }

        cameraCollisions(_layerMask);
        // Eases the camera's local Z toward the collision-limited distance, so a wall pulls the
        // camera in smoothly rather than snapping it.
        _curZ = Mathf.Lerp(_curZ, _actualZ, Time.deltaTime * _cameraCollisionSmoothing);
        _cameraTransform.localPosition = new Vector3(0f, 0f, _curZ);
    }

    private void handleInput() {
        _horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        _vertical = CrossPlatformInputManager.GetAxis("Vertical");
        _mouse1 = CrossPlatformInputManager.GetAxis("Fire1");
        _fire3 = CrossPlatformInputManager.GetAxis("Fire3");
        _mouse2 = ButtonHandlerPressed._buttonState;
        _mouseX = SwipeManager._touchPointer["Horizontal"];
        _mouseY = SwipeManager._touchPointer["Vertical"];
    }

    private void updateStates() {
        // Aiming needs ground contact and the aim button; running is blocked while aiming.
        _stateManager._aiming = _stateManager._onGround && _mouse2 > 0f;
        _stateManager._canRun = !_stateManager._aiming;
        _stateManager._walk = _fire3 > 0f;
        _stateManager._horizontal = _horizontal;
        _stateManager._vertical = _vertical;
        _stateManager._vault =  _vault >= 1f;

        if (_stateManager._aiming) {
            _targetZ = _cameraAimingZ;
            _targetFOV = _aimingFOV;

            // Shooting is allowed only while aiming, with Fire1 past half, and not during a
            // reload.
            if (_mouse1 > 0.5f && !_stateManager._reloading) {
                _stateManager._shoot = true;
            } else {
                _stateManager._shoot = false;
            }
            
        } else {
            _stateManager._shoot = false;
            _targetZ = _cameraNormalZ;
            _targetFOV = _normalFOV;

        }
    }

    private void handleShake() {
        // Reading the bullet count means an empty gun gives no recoil shake or FOV kick.
        if (_stateManager._shoot && _stateManager._handleShooting._currentBullets > 0) {
            _targetShake = _shakeRecoil;
            // updateStates resets _targetFOV every frame, so this 5-degree widening lasts only
            // while firing and never builds up.
            _targetFOV = _targetFOV + 5f;
        } else {
            // Input on either movement axis gives movement shake; standing still falls back to the
            // minimum shake.
            if (_stateManager._vertical != 0)
                _targetShake = _shakeMovement;
            else if (_stateManager._horizontal != 0)
                _targetShake = _shakeMovement;
            else
                _targetShake = _shakeMin;
        }

        _currentShake = Mathf.Lerp(_currentShake, _targetShake, Time.deltaTime * _shakeSmoothing);
        _shakeCamera._positionShakeSpeed = _currentShake;

        _currentFOV = Mathf.Lerp(_currentFOV, _targetFOV, Time.deltaTime * _camerFOVSmoothing);
        _mainCamera.fieldOfView = _currentFOV;
    }

    private void cameraCollisions(LayerMask _localLayerMask) {
        Vector3 _origin = _cameraPivot.TransformPoint(Vector3.zero);
        // This is a direction from the pivot toward the camera's current world position, not a
        // destination point.
        Vector3 _destination = _cameraTransform.TransformPoint(Vector3.zero) - _origin;

        _actualZ = _targetZ;

        RaycastHit hitInfo;
        // The ray only reaches the wanted distance; for example, with _targetZ of -2 and a hit 1.2
        // units away, _actualZ becomes -1.2.
        if (Physics.Raycast(_origin, _destination, out hitInfo, Mathf.Abs(_actualZ), _layerMask)) {
            float _distance = Vector3.Distance(_cameraPivot.position, hitInfo.point);
            _actualZ = -_distance;
        }
    }
    
}
