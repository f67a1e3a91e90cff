/*
 * Drives a camera rig: this object yaws and trails the player, and the pivot two parents above the
 * main camera tilts. Each late frame it may first swing toward the lowest-valued filtered target,
 * then applies SwipeManager input, then eases toward the player. Lock-on writes back yaw and pivot
 * tilt, so swiping continues from the aimed angles. While ButtonHandlerPressed._buttonState is 1
 * the tilt holds that stored value.
 */
using UnityEngine;
using System.Linq;

public class CameraFollow: MonoBehaviour
{
    [SerializeField]
    string _playerTag , _mainCameraTag;

    [SerializeField]
    float _cameraTurnSpeed , _cameraFollowSpeed , _turnSmoothing , _minXRotation , _manXRotation;

    Transform _playerTransform;
    Camera _mainCamera;
    Transform _pivot;

    float _lookAngle , _tiltAngle, _smoothX, _smoothY, _smoothXVelocity, _smoothYVelocity, _currentRotationalValue;

    [SerializeField] bool _lookAtEnemy;
    [SerializeField] float _smoothTargetRotation;

    InputHandler _localInputHandler;

    void Awake()
    {
        _playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

        _mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        _localInputHandler = GameObject.FindGameObjectWithTag("Player").GetComponent<InputHandler>();

        // Relies on the camera sitting exactly two levels below the pivot transform.
        _pivot = _mainCamera.transform.parent.parent;
    }

    void LateUpdate()
    {
        if(_lookAtEnemy && TargetingManager._filteredTargets.Count > 0)
        {
          smoothTargetRotation();
        }
        handleRotationalMovements();

        smoothFollow();
    }

    void smoothTargetRotation()
    {
        var _sortedTargets = TargetingManager._filteredTargets.OrderBy(x => x.Value);

        // Aims at child 6 of the target with the lowest value in
        // TargetingManager._filteredTargets, so each target needs at least seven children.
        var _direction = _sortedTargets.ElementAt(0).Key.transform.GetChild(6).transform.position - _mainCamera.transform.position;

        Quaternion _rotation = Quaternion.LookRotation(_direction);

        transform.rotation = Quaternion.Slerp(transform.rotation, _rotation, Time.deltaTime * _smoothTargetRotation);

        // Keeps only yaw on the rig and only pitch on the pivot, splitting one look rotation
        // between them.
        transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y, 0.0f);

        _pivot.rotation = Quaternion.Slerp(_pivot.rotation, _rotation, Time.deltaTime * _smoothTargetRotation);

        _pivot.localEulerAngles = new Vector3(_pivot.localEulerAngles.x, 0.0f, 0.0f);

        _lookAngle = transform.localEulerAngles.y;

        _currentRotationalValue = _pivot.localEulerAngles.x;
    }

    void smoothFollow()
    {
        transform.position = Vector3.Lerp(transform.position, _playerTransform.position, Time.deltaTime * _cameraFollowSpeed);
    }


    void handleRotationalMovements()
    {
        var _touchSwipeX = SwipeManager._touchPointer["Horizontal"];
        var _touchSwipeY = SwipeManager._touchPointer["Vertical"];


        if (_turnSmoothing > 0)
        {
            // SmoothDamp eases toward the latest swipe value over roughly _turnSmoothing seconds;
            // zero or less uses the raw value.
            _smoothX = Mathf.SmoothDamp(_smoothX, _touchSwipeX, ref _smoothXVelocity, _turnSmoothing);

            _smoothY = Mathf.SmoothDamp(_smoothY, _touchSwipeY, ref _smoothYVelocity, _turnSmoothing);

        }
        else
        {
            _smoothX = _touchSwipeX;
            _smoothY = _touchSwipeY;
        }

        _lookAngle += _smoothX * _cameraTurnSpeed;

        transform.rotation = Quaternion.Euler(0f, _lookAngle, 0f);

        _tiltAngle -= _smoothY * _cameraTurnSpeed;

        if (ButtonHandlerPressed._buttonState != 1.0f)
        {
            // Clamped only in this branch, so _tiltAngle keeps accumulating unclamped while the
            // button state is 1.
            _tiltAngle = Mathf.Clamp(_tiltAngle, _minXRotation, _manXRotation);

            _pivot.localRotation = Quaternion.Euler(_tiltAngle, 0.0f, 0.0f);
        }
        else
        {
            _pivot.localRotation = Quaternion.Euler(_currentRotationalValue, 0.0f, 0.0f);
        }
    }
}
