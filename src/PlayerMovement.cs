/*
 * Moves a Rigidbody character each physics step from the axes, look position and flags that
 * StateManager holds. Input is projected onto the flattened forward and right of the InputHandler
 * camera transform. It is applied as a force only while grounded. The body then turns toward the
 * move direction, or toward the look position while aiming. The collider friction and the body
 * drag are switched between the idle-on-ground state and the moving or airborne states.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    InputHandler _ih;
    StateManager _states;
    Rigidbody _rigidbody;
    Vector3 _lookPosition,_storeDirection;

    public float 
    _runSpeed,
    _walkSpeed,
    _aimSpeed,    // speed of player 
    _speedMultiplier,
    _rotateSpeed,  // speed of player turn to face direction of movement
    _turnSpeed;

    float _vertical,_horizontal;
    Vector3 _lookDirection;
    PhysicMaterial _zFriction , _mFriction;
    Collider _collider;

    void Start () {
        _ih = GetComponent<InputHandler>();
        _states = GetComponent<StateManager>();
        _rigidbody = GetComponent<Rigidbody>();
        _collider = GetComponent<Collider>();
        // Zero friction lets the force-driven body slide and fall without catching on surfaces.
        // The full-friction material below keeps it still when idle on a slope.
        _zFriction = new PhysicMaterial();
        _zFriction.dynamicFriction = 0f;
        _zFriction.staticFriction = 0f;

        _mFriction = new PhysicMaterial();
        _mFriction.dynamicFriction = 1f;
        _mFriction.staticFriction = 1f;
    }

    void FixedUpdate () {

        _lookPosition = _states._lookPosition;                      // down from StateManager 
        _lookDirection = _lookPosition - transform.position;        // vector direction of player to look Direction  

        _horizontal = _states._horizontal;  // from StateManager 
        _vertical = _states._vertical;
        bool _ground = _states._onGround;   // from StateManager 


        // control player physics material
        // for jumping and moving on slopped floor 
        if(_horizontal != 0 || _vertical != 0 || !_ground)
            _collider.material = _zFriction;
        else
            _collider.material = _mFriction;

        // player movement direction 
        Vector3 v = _ih._cameraTransform.forward * _vertical; // Z 
        Vector3 h = _ih._cameraTransform.right * _horizontal; // X
        // Removing the y part discards camera pitch, so looking up or down does not push the
        // player into or away from the ground.
        v.y = 0; h.y = 0;

        // move 
        handleMovement(h,v,_ground);
        handleRotation(h,v,_ground);

        // High drag on the ground stops the body soon after input ends. Zero drag in the air
        // leaves jumps and falls unslowed.
        if(_ground)
            _rigidbody.drag = 4f;
        else 
            _rigidbody.drag = 0f;
    }

    void handleMovement(Vector3 h, Vector3 v, bool _ground){

        // No force is added in the air. The sum is normalized so diagonal input is no faster than
        // straight input, and zero input gives a zero vector and no push.
        if(_ground)
            _rigidbody.AddForce((h + v).normalized * speed()); 
    }


    void handleRotation(Vector3 h, Vector3 v, bool _ground){

        if(_states._aiming){
            // Zeroing y keeps the body upright, turning it only around the vertical axis.
            _lookDirection.y = 0;
            Quaternion rotation = Quaternion.LookRotation(_lookDirection);
            // rotate the player 
            transform.rotation = Quaternion.Slerp(_rigidbody.rotation,rotation, Time.deltaTime * _rotateSpeed);
        }else{
            _storeDirection = transform.position + h + v;  // direction to look when not aimin
            Vector3 lookDirection = _storeDirection - transform.position;    
            lookDirection.y = 0;
            // Turning happens only while there is input, so the body keeps its last facing when
            // idle.
            if(_horizontal != 0 || _vertical != 0 ){   
                float angle = Vector3.Angle(transform.forward,lookDirection);   
                if(angle != 0){
                    // check for turn left or right 
                    float turn = Quaternion.Angle(transform.rotation,Quaternion.LookRotation(lookDirection));
                    if(turn != 0)
                        _rigidbody.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookDirection),Time.deltaTime * _rotateSpeed);
                }
            }
        }
    }

    /// <summary>
    /// Aiming outranks walking or reloading, which outrank running. For example, aiming with
    /// _aimSpeed 2 and _speedMultiplier 10 yields a force magnitude of 20.
    /// </summary>
    float speed(){  // return the speed muliplied with multiplier 
        float x = 0;
        if(_states._aiming)
            x = _aimSpeed;
        else if(_states._walk || _states._reloading)
            x = _walkSpeed;
        else
            x = _runSpeed;
        x *= _speedMultiplier;
        return x;
    }
}
