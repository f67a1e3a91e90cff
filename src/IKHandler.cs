/*
 * Blends Animator IK so the character's head and hands follow the camera aim. FixedUpdate keeps
 * the weapon holder on the right shoulder bone and picks a target weight, which is 1 only when
 * aiming, not reloading and facing the aim point. It then eases the look weight toward that target
 * and copies it to the right hand. A lagging aim helper drifts toward the state's look position,
 * and both the weapon holder and the right-hand target's parent turn to face it. OnAnimatorIK then
 * applies the look-at target and both hand goals with these weights.
 */
using UnityEngine;

public class IKHandler : MonoBehaviour {

    public float _lookWeight;
    public float _bodyWeight;
    public float _headWeight;
    public float _clampWeight;

    public Transform _weaponHolder;
    public Transform _rightShoulder;
    public Transform _overriderLookTarget;

    public Transform _rightHandIKTarget;
    public float _rightHandIKWeight;
    public Transform _leftHandIKTarget;
    public Transform _leftHandIkTargetRest;
    public bool _moveLeftToRestPostion;

    public float _leftHandIKWeight;

    private Animator _animator;
    private StateManager _state;
    private float _targetWeight;
    private Transform _aimHelper;

    [HideInInspector]
    public Transform _tempLeftPoint;
    [HideInInspector]
    public Transform _tempLeftRest;

    [HideInInspector]
    public bool _lhik_dis_NotAiming;

    // Use this for initialization
    void Start () {
        // Creates a new scene object for each instance, used only as a smoothed aim point.
        _aimHelper = new GameObject().transform;
        _animator = GetComponent<Animator>();
        _state = GetComponent<StateManager>();

        // The original left-hand targets are saved here because handleAimingMechanism later
        // overwrites _leftHandIKTarget.
        _tempLeftPoint = _leftHandIKTarget;
        _tempLeftRest = _leftHandIkTargetRest;
    }
	
    private void FixedUpdate() {
        // The first pass only fetches the humanoid shoulder bone and skips positioning; later
        // passes snap the weapon holder to it.
        if (_rightShoulder == null) _rightShoulder = _animator.GetBoneTransform(HumanBodyBones.RightShoulder);
        else _weaponHolder.position = _rightShoulder.position;

        if (_state._aiming && !_state._reloading) {
            Vector3 targetDirection = _aimHelper.position - transform.position;
            // Full weight applies only when the aim point is in front of the character (under 90°).
            float angle = Vector3.Angle(transform.forward, targetDirection);
            if (angle < 90)
                _targetWeight = 1f;
            else
                _targetWeight = 0f;
        } else {
            _targetWeight = 0f;
        }

        // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s the lerp factor is 0.1
        // while aiming (slow blend in) and 0.6 otherwise (fast release).
        float _lookSpeed = _state._aiming ? 5f : 30f;
        _lookWeight = Mathf.Lerp(_lookWeight, _targetWeight, Time.deltaTime * _lookSpeed);
        _rightHandIKWeight = _lookWeight;
        // Inverts an Animator curve value: a parameter of 0 gives full left-hand IK, and 1
        // switches it off.
        _leftHandIKWeight = 1 - _animator.GetFloat(Hashes._leftHandIKWeight);
        handleShoulderRotation();
        handleAimingMechanism();
    }

    private void handleShoulderRotation() {
        // The helper moves a fifth of the way per unit of time toward the look point, so the
        // weapon's aim trails the camera slightly.
        _aimHelper.position = Vector3.Lerp(_aimHelper.position, _state._lookPosition, Time.deltaTime * 5);

        _weaponHolder.LookAt(_aimHelper.position);
        _rightHandIKTarget.parent.transform.LookAt(_aimHelper.position);
    }

    private void handleAimingMechanism() {
        // With the rest option on, the left hand goes to the rest target when not aiming;
        // otherwise it always stays on the grip point.
        if (_moveLeftToRestPostion) {
            if (_state._aiming) {
                _leftHandIKTarget = _tempLeftPoint;
            } else {
                _leftHandIKTarget = _tempLeftRest;
            }
        } else {
            _leftHandIKTarget = _tempLeftPoint;
        }
    }

    private void OnAnimatorIK() {
        // Head weight is passed for both head and eyes.
        _animator.SetLookAtWeight(_lookWeight, _bodyWeight, _headWeight, _headWeight, _clampWeight);
        Vector3 lookPosition = _state._lookPosition;
        // An assigned override target replaces the camera look position.
        _animator.SetLookAtPosition(_overriderLookTarget == null ? lookPosition : _overriderLookTarget.position);

        if (_leftHandIKTarget) {
            _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, _leftHandIKWeight);
            _animator.SetIKPosition(AvatarIKGoal.LeftHand, _leftHandIKTarget.position);
            _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, _leftHandIKWeight);
            _animator.SetIKRotation(AvatarIKGoal.LeftHand, _leftHandIKTarget.rotation);
        }

        if (_rightHandIKTarget) {
            _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, _rightHandIKWeight);
            _animator.SetIKPosition(AvatarIKGoal.RightHand, _rightHandIKTarget.position);
            _animator.SetIKRotationWeight(AvatarIKGoal.RightHand, _rightHandIKWeight);
            _animator.SetIKRotation(AvatarIKGoal.RightHand, _rightHandIKTarget.rotation);
        }

    }
}
