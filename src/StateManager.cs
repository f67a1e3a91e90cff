/*
 * Holds the player state that the other components read. The public flags, axes and look positions
 * are set elsewhere. This component only caches sibling components at Start and refreshes
 * _onGround every frame.
 */
using UnityEngine;

public class StateManager : MonoBehaviour
{
    public bool _aiming,_canRun,_walk,_shoot,_reloading,_onGround,_vault;
    public float _horizontal,_vertical;
    public Vector3 _lookPosition,_lookHitPosition;

    public LayerMask _layerMask;
    public CharacterAudioManager _characterAudioManager;

    [HideInInspector]
    public HandleShooting _handleShooting;
    [HideInInspector]
    public HandleAnimation _handleAnimation;

    void Start () {
        _characterAudioManager = GetComponent<CharacterAudioManager>();
        _handleShooting = GetComponent<HandleShooting>();
        _handleAnimation = GetComponent<HandleAnimation>();
    }

    void Update () {
        _onGround = isOnGround();
    }

    bool isOnGround()
    {
        bool result = false;
        // Starting 0.05 above the pivot keeps the ray from beginning inside the floor. With a
        // length of 0.5, it reaches 0.45 below the pivot, and only colliders on layers in
        // _layerMask count as ground.
        Vector3 origin = transform.position + new Vector3(0,0.05f,0);
        RaycastHit hit;
        if(Physics.Raycast(origin,-Vector3.up, out hit,0.5f,_layerMask)){
            result = true;
        }

        return result;        
    }

}
