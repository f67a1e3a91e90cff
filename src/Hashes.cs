/*
 * Turns Animator parameter names into integer hashes once in Awake, and keeps them in static
 * fields that other components use for SetBool and GetFloat. Each field stays zero until an
 * instance's Awake has run, so a Hashes component must be active before any component uses the
 * hashes.
 */
using UnityEngine;

public class Hashes : MonoBehaviour {

    public static int _aim;
    public static int _forward;
    public static int _sideways;
    public static int _reloading;
    public static int _reload;
    public static int _leftHandIKWeight;
    public static int _fire;
    public static int _alertHash;
    public static int _patrolHash;

    public static int _idleHash;
    public static int _shootHash;

    //Enemy
    public static int _moving;
    public static int _standing;
    public static int _vault;
    public static int _vaultFeed;
    public static int _reloadSpeed;

    private void Awake() {
        _aim = Animator.StringToHash("Aim");
        _forward = Animator.StringToHash("Forward");
        _sideways = Animator.StringToHash("Sideways");
        _reloading = Animator.StringToHash("Reloading");
        _reload = Animator.StringToHash("Reload");
        // The field name differs from the parameter string it hashes; the string must match the
        // Animator controller exactly.
        _leftHandIKWeight = Animator.StringToHash("LeftHandIKWeighOverride");
        _fire = Animator.StringToHash("Fire");
        _alertHash = Animator.StringToHash("Alert");
        _patrolHash = Animator.StringToHash("Patrol");
        _idleHash = Animator.StringToHash("Idle");
        _shootHash = Animator.StringToHash("Shoot");

        _moving = Animator.StringToHash("Moving");
        _standing = Animator.StringToHash("Standing");
        _vault = Animator.StringToHash("Vault");
        _vaultFeed = Animator.StringToHash("Vault Feed");
        _reloadSpeed = Animator.StringToHash("Reload Speed");
    }
}
