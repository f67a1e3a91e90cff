/*
 * Builds a list of guns from saved PlayerPrefs and lets next/previous UI buttons switch between
 * them. The first gun is always added, and a rifle is added only when one has been saved. Start
 * finds the player's WeaponManager, loads the list, sets the button states and equips entry 0.
 * Each switch passes the selected gun's stats to the WeaponManager and saves its bullet damage
 * back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GunChangeManager : MonoBehaviour {
    [SerializeField] private Button _nextButton;
    [SerializeField] private Button _previousButton;
    [SerializeField] private Image _localWeaponImages;
    [SerializeField] private Sprite _pistolSprite;
    [SerializeField] private Sprite _rifleSprite;

    /// <summary>
    /// Holds GunParameters: index 0 is the gun, and index 1 is the rifle when one was saved.
    /// </summary>
    private ArrayList _localAvailableGuns = new ArrayList();
    GunParameters _localGunParameters;
    GunParameters _localRifleParameters;
    WeaponManager _localWeaponManager;
    int _currentSelectedWeaponIndex;

    private void Start()
    {
        _currentSelectedWeaponIndex = 0;
        _localGunParameters = new GunParameters();
        _localRifleParameters = new GunParameters();
        // Needs an object tagged Player that has a WeaponManager before anything else runs.
        _localWeaponManager = GameObject.FindGameObjectWithTag("Player").GetComponent<WeaponManager>();
        // Must run before changeGun so that index 0 exists in the list.
        processInitials();
        changeGun();
    }

    private void processInitials()
    {
        _localGunParameters._gunIndex = PlayerPrefs.GetInt("Gun");
        _localGunParameters._gunClipSize = PlayerPrefs.GetInt("GunClipSize", 1);
        _localGunParameters._gunBulletDemage = PlayerPrefs.GetFloat("GunDemageAmmount", 1f);
        _localGunParameters._gunReloadInterval = PlayerPrefs.GetFloat("GunReloadTime", 1f);
        // The fire rate is fixed here, unlike the rifle's, which is read from PlayerPrefs.
        _localGunParameters._gunFireRate = 4f;
        _localAvailableGuns.Add(_localGunParameters);

        // A default of -1 means no rifle was saved; any stored value, including 0, adds the rifle.
        if (PlayerPrefs.GetInt("Rifle",-1)!=-1)
        {
            _localRifleParameters._gunIndex = PlayerPrefs.GetInt("Rifle");
            _localRifleParameters._gunClipSize = PlayerPrefs.GetInt("RifleClipSize", 1);
            _localRifleParameters._gunBulletDemage = PlayerPrefs.GetFloat("RifleDemageAmmount", 1f);
            _localRifleParameters._gunReloadInterval = PlayerPrefs.GetFloat("RifleReloadTime", 1f);
            _localRifleParameters._gunFireRate = PlayerPrefs.GetFloat("RifleFireRate", 1f);
            _localAvailableGuns.Add(_localRifleParameters);
        }
        processGunChangeButton();
    }

    private void processGunChangeButton()
    {
        // The list starts at index 0, so Previous begins disabled, and Next stays enabled only
        // when a second gun exists.
        if (_localAvailableGuns.Count >= 2)
        {
            _previousButton.interactable = false;
        }
        else
        {
            _nextButton.interactable     = false;
            _previousButton.interactable = false;
        }
    }

    public void OnNextWeapon()
    {
        // There is no bounds check; disabling Next keeps the index at 0 or 1.
        _currentSelectedWeaponIndex++;
        _nextButton.interactable     = false;
        _previousButton.interactable = true;
        _localWeaponImages.sprite    = _rifleSprite;
        changeGun();
    }

    public void OnPreviousWeapon()
    {
        _currentSelectedWeaponIndex--;
        _previousButton.interactable = false;
        _nextButton.interactable     = true;
        _localWeaponImages.sprite = _pistolSprite;
        changeGun();
    }

    private void changeGun()
    {
        // This local shadows the field of the same name and reads the selected entry.
        GunParameters _localGunParameters = _localAvailableGuns[_currentSelectedWeaponIndex] as GunParameters;

        _localWeaponManager.switchWeapon(_localGunParameters._gunIndex, _localGunParameters._gunClipSize, 
                                        _localGunParameters._gunFireRate,_localGunParameters._gunReloadInterval);
       
            // Runs on every switch, including the first equip from Start.
            PlayerPrefs.SetFloat("Enemy Bullet Demage", _localGunParameters._gunBulletDemage);
    }

    /// <summary>
    /// Plain data holder for one gun's stats.
    /// </summary>
    private class GunParameters {
        public int   _gunIndex;
        public int   _gunClipSize;
        public float _gunBulletDemage;
        public float _gunReloadInterval;
        public float _gunFireRate;
    }
}
