/*
 * Stores the per-weapon scene references and stats set in the inspector, and shows one weapon at a
 * time. Awake caches sibling components, adds its own AudioSource and hides every listed weapon.
 * switchWeapon hides the current weapon, then points the IK, shooting and audio components at the
 * chosen entry's transforms, animator, clips, fire rate and ammo, and shows it. The caller's extra
 * values adjust the clip size, fire rate and reload speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponManager : MonoBehaviour
{
    public int _weaponIndex;
    [System.Serializable]
    public class WeaponReferenceBase
    {
        public string _weaponID;
        [Space(10)]
        public GameObject _weaponModel,_ikHolder;
        [Space(10)]
        public Animator _modelAnimator;
        [Space(10)]
        public Transform _rightHandTarget,_leftHandTarget,_leftHandTargetRest,_lookTarget;
        [Space(10)]
        public ParticleSystem _muzzle;
        [Space(10)]
        public Transform _bulletSpawner;
        [Space(10)]
        public WeaponStats _weaponStats;
        [Space(10)]
        public bool _moveToRest;
        public bool _dis_lhik_notAiming;
    }

    [System.Serializable]
    public class WeaponStats
    {
        public int _currentBullets,_maxBullets;
        public float _fireRate;
        public bool _autoGun=true;  // can gun fire cois you press and hold trigger 
        public AudioClip _shootSound;
        public AudioClip _reloadSound;
    }
	
    [SerializeField]
    private AudioClip _localWeaponChangeSound;

    private WeaponReferenceBase _currentWeapon;
    private IKHandler _ikHandler;
    private HandleShooting _handleShooting;
    private CharacterAudioManager _audioManager;
    private AudioSource _localAudioSource;
    private Animator _localAnimator;

    public List<WeaponReferenceBase> _weapons = new List<WeaponReferenceBase>(); 

    private void Awake()
    {
        _ikHandler=this.GetComponent<IKHandler>();
        _handleShooting=this.GetComponent<HandleShooting>();
        _audioManager=this.GetComponent<CharacterAudioManager>();

        // This AudioSource is created at runtime and used only for the weapon change sound.
        _localAudioSource=this.gameObject.AddComponent<AudioSource>();
        _localAnimator=this.GetComponent<Animator>();

        closeAllWeapons();
    }


    //Turn off all weapons from list
    private void closeAllWeapons()
    {
        // Every entry needs both its model and its IK holder assigned, or hiding them fails.
        for(int i=0; i < _weapons.Count; i++)
        {
            _weapons[i]._weaponModel.SetActive(false);
            _weapons[i]._ikHolder.SetActive(false);
        }
    }

    //Can to switch weapons
    public void switchWeapon(int _weaponIndex,int _weaponClipSize, float _weaponFireRate, float _weaponReloadSpeed)
    {
        _localAudioSource.PlayOneShot(_localWeaponChangeSound);

        if(_currentWeapon != null)
        {
            _currentWeapon._weaponModel.SetActive(false);
            _currentWeapon._ikHolder.SetActive(false);
        }

        // Reload animation speed is 1 plus the given value, so 0 keeps the normal rate and 0.5
        // plays reloads 1.5 times faster.
        _localAnimator.SetFloat(Hashes._reloadSpeed,1f+_weaponReloadSpeed);
        // An index outside the list throws here, after the sound has played and the previous
        // weapon has been hidden.
        WeaponReferenceBase weapon = _weapons[_weaponIndex];
        _ikHandler._rightHandIKTarget = weapon._rightHandTarget;
        _ikHandler._leftHandIKTarget = weapon._leftHandTarget;
        _ikHandler._leftHandIkTargetRest = weapon._leftHandTargetRest;
        _ikHandler._moveLeftToRestPostion = weapon._moveToRest;
        _ikHandler._tempLeftPoint = weapon._leftHandTarget;
        _ikHandler._tempLeftRest = weapon._leftHandTargetRest;
        
        if(weapon._lookTarget){
            _ikHandler._overriderLookTarget = weapon._lookTarget;
        }else{
            _ikHandler._overriderLookTarget = null;
        }

        // If no model animator is set, the Animator on the IK holder is used instead.
        if(weapon._modelAnimator){
            _handleShooting._animator = weapon._modelAnimator;
        }else{
            _handleShooting._animator = weapon._ikHolder.GetComponent<Animator>();
        }

        // The stat is multiplied by 4 and divided by the given value. For example, a stat of 0.1
        // and an argument of 2 give 0.2.
        _handleShooting._fireRate=(weapon._weaponStats._fireRate*4f)/_weaponFireRate;
        _handleShooting._bulletSpawnPoint = weapon._bulletSpawner;
        // The current bullets and the magazine count both start at the maximum plus the given clip
        // size, so each switch refills the weapon.
        _handleShooting._currentBullets = weapon._weaponStats._maxBullets+_weaponClipSize;
        _handleShooting._muzzle = weapon._muzzle;
        _handleShooting._magzineCount = weapon._weaponStats._maxBullets+_weaponClipSize;
        _handleShooting._autoShooting = weapon._weaponStats._autoGun;
        _audioManager._gunSounds.clip = weapon._weaponStats._shootSound;
        // Index 1 of _effectList receives the reload clip, so the list needs at least two entries.
        _audioManager._effectList[1]._clip = weapon._weaponStats._reloadSound;
        // The parameter shadows the field, so this. is what stores the selected index.
        this._weaponIndex=_weaponIndex;
    
        weapon._weaponModel.SetActive(true);
        weapon._ikHolder.SetActive(true);
        // Remembering this entry lets the next switch hide it.
        _currentWeapon = weapon;
    }
}
