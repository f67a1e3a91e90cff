/*
 * Main-menu controller that keeps the player's progress in PlayerPrefs and updates the menu UI to
 * match it. Start reads the sound setting, unlocked levels, currency totals and saved weapons, and
 * builds the screen from them. Button handlers then run purchases, upgrades, costume choice, level
 * choice and rewarded ads. Each handler writes the new values back to PlayerPrefs and refreshes
 * the affected panel. The chosen level and the derived weapon stats are saved under fixed keys
 * before OnPlayCampaign loads the "Gameplay" scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;

public class MainMenuManager : MonoBehaviour {

	/// <summary>
	/// Colours for the level buttons: _unlockedColor is put back on a button when it is deselected,
	/// and _seletedColor marks the current level.
	/// </summary>
	[SerializeField]private ButtonAttributes _localButtonAttributes = new ButtonAttributes ();

	[SerializeField]private Image _playButton;
	[SerializeField]private Sprite _campaignImage;
	[SerializeField]private Sprite _playImage;
	[SerializeField]private Text _goldText;
	[SerializeField]private Text _moneyText;
	[SerializeField]private Text _playerLevelText;
	/// <summary>
	/// Indexed by the saved volume cast to int, which is 0 or 1, so the array needs at least two
	/// sprites.
	/// </summary>
	[SerializeField]private Sprite[] _soundIcons;
	[SerializeField]private Image _soundIcon;
	[SerializeField]private GameObject _levelSelection;
	[SerializeField]private GameObject _weaponSelect;
	[SerializeField]private ObjectRotation _localGuns;
	[SerializeField]private ObjectRotation _localRifles;
	[SerializeField]private ObjectRotation _playerBody;
	[SerializeField]private AudioClip _clickSound;

	[SerializeField]private Image _difficultyStars;
	[SerializeField]private Text _levelGainCash;

	/// <summary>
	/// These four per-level arrays are indexed by level number minus one. The button named "3"
	/// reads element 2, so each array needs one entry per level button.
	/// </summary>
	[SerializeField]private float[] _levelDifficultyStars;
	[SerializeField]private float[] _bulletDemageAmmount;
	[SerializeField]private float[] _playerHealth;
	[SerializeField]private int[] _levelCompletionCash;

	private AudioSource _localAudioSource;
	private Stack<GameObject> _openedWindows = new Stack<GameObject>();
	private GameObject _localScene;
	private GameObject _levelContainer;
	/// <summary>
	/// Stays -1 until processNewSelectedLevel parses a level button name. OnPlayCampaign shows the
	/// loading object only when this is 0 or more.
	/// </summary>
	private int _selectedLevel = -1;
	/// <summary>
	/// The level button highlighted most recently; processLastSelectedLevel resets it before
	/// another button is highlighted.
	/// </summary>
	private GameObject _lastSelected;

	[SerializeField]private Text _selectedCostumeText;
	[SerializeField]private string[] _costumeNames;
	[SerializeField]private int[] _costumePrices;
	[SerializeField]private Text _costumePriceText;
	[SerializeField]private Button _costumePurchaseButton;

	/// <summary>
	/// Costume being previewed. It is saved to the "Costume" key only once it is owned (see
	/// checkCostumePurchaseStatus).
	/// </summary>
	private int _currentlySelectedCostume;

	[SerializeField]private weaponPurchaseButtonProperties _gunsPurchase;
	[SerializeField]private weaponPurchaseButtonProperties _riflePurchase;

	[SerializeField]private GunsProperties[] _gunsPorperties;
	[SerializeField]private GunsProperties[] _rifleProperties;

	/// <summary>
	/// The purchase and upgrade handlers read these two references without a null check. Start sets
	/// them through loadDefaultWeapons before any button can fire.
	/// </summary>
	private GunsProperties _currentSelectedGun;
	private GunsProperties _currentlySelectedRifle;

	[SerializeField]private AudioClip _errorSound;
	[SerializeField]private AudioClip _purchaseSound;

	[SerializeField]private GameObject _quitDialog;
	/// <summary>
	/// Input.GetKey is true on every frame the key is held. This flag keeps Update from reopening
	/// the dialog and replaying the click until OnQuitNo clears it.
	/// </summary>
	private bool _quitDialogStatus;
	/// <summary>
	/// Lets OnPlayCampaign show at most one interstitial per instance of this menu; Start sets it
	/// back to true.
	/// </summary>
	bool _adAllowed=true;
	[Serializable]
	public class ButtonAttributes {
		public Color _unlockedColor;
		public Color _lockedColor;
		public Color _seletedColor;
	}

	// Use this for initialization
	void Start () {
		_adAllowed = true;
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		// Invoke delays run on scaled time, so the one-second delay in OnPlayCampaign needs
		// timeScale at 1.
		Time.timeScale = 1;
		// Costume 0 is marked as owned on every start, so there is always at least one owned
		// costume to select.
		PlayerPrefs.SetInt ("Costume#" + 0, 1);
		PlayerPrefs.SetInt ("G19$", 1);
		// Every click, purchase and error sound below plays through this AudioSource, which is
		// added at runtime. Nothing in this class can play a sound before Start runs.
		_localAudioSource = gameObject.AddComponent<AudioSource> ();
		// The level buttons are the children of the first child of _levelSelection. processLevels
		// depends on this field, so it must be set first.
		_levelContainer = _levelSelection.transform.GetChild (0).gameObject;
		defaultSoundSettings ();
		processLevels ();
		processOtherDefaults ();
		loadDefaultWeapons ();
	}

	[SerializeField]private GameObject _loading;
	void Update () {

		// The quit dialog is blocked while the loading object is active, which is once a level has
		// been launched.
		if (Input.GetKey (KeyCode.Escape) && !_quitDialogStatus && !_loading.activeSelf) {
			_quitDialogStatus = true;
			_localAudioSource.PlayOneShot (_clickSound);
			_quitDialog.SetActive (true);
		}
	}

	public void OnQuitYes ()
	{
		_localAudioSource.PlayOneShot (_clickSound);
		Application.Quit ();
	}

	public void OnQuitNo ()
	{
		_localAudioSource.PlayOneShot (_clickSound);
		_quitDialog.SetActive (false);
		_quitDialogStatus = false;
	}

	/// <summary>
	/// Refreshes the level, gold and cash labels from PlayerPrefs. Every handler that changes a
	/// currency calls this afterwards.
	/// </summary>
	public void processOtherDefaults(){
		_playerLevelText.text = "Level:" + PlayerPrefs.GetInt ("Unlock Levels", 1);
		_goldText.text = ": " + PlayerPrefs.GetInt ("Gold", 0);
		_moneyText.text = ": " + PlayerPrefs.GetInt ("Cash", 0);
	}

	private void defaultSoundSettings(){
		AudioListener.volume = PlayerPrefs.GetFloat ("Volume", 1);
		// Volume is stored only as 0 or 1, so the cast picks icon 0 for muted and icon 1 for sound
		// on.
		_soundIcon.sprite = _soundIcons [(int)PlayerPrefs.GetFloat ("Volume", 1)];
	}

	/// <summary>
	/// With "Unlock Levels" at 3, children 0, 1 and 2 get the unlocked colour, become interactable
	/// and show their child 1. Child 2, level 3, is then selected. The container must have at least
	/// that many children, or GetChild throws.
	/// </summary>
	private void processLevels(){

		for(int i = 0;i<PlayerPrefs.GetInt("Unlock Levels",1);i++){
			Image _localImage = _levelContainer.transform.GetChild (i).GetComponent<Image> ();
			Button _localButton = _levelContainer.transform.GetChild (i).GetComponent<Button> ();
			_localButton.transform.GetChild (1).gameObject.SetActive (true);
			_localImage.color = _localButtonAttributes._unlockedColor;
			_localButton.interactable = true;
		}

		// Selects the highest unlocked level by default. processNewSelectedLevel parses the
		// button's name, so each level button must be named with its 1-based number.
		processNewSelectedLevel (_levelContainer.transform.GetChild(PlayerPrefs.GetInt("Unlock Levels",1)-1).gameObject);
	}



	/// <summary>
	/// First press opens the level list and swaps the button to the play sprite. A second press,
	/// while the list is open, shows loading if a level is selected, shows one interstitial per
	/// session, and then schedules the scene load.
	/// </summary>
	public void OnPlayCampaign(){

		_localAudioSource.PlayOneShot (_clickSound);
		if (!_levelSelection.activeSelf) {
			_playButton.sprite = _playImage;
			_levelSelection.SetActive (true);
		} 
		else 
		{
			if (_levelSelection.activeSelf && _selectedLevel >= 0) {
				_loading.SetActive (true);
			} 
			if(_adAllowed) {
				AdsManager.Instance.ShowInterstitial ();
				_adAllowed = false;
			}
				
			// Gameplay runs one second later through Invoke, which goes by the timeScale set in
			// Start.
			Invoke("Gameplay",1f);
		}
	}

	public void Gameplay(){

		Application.LoadLevel ("Gameplay");

	}

	/// <summary>
	/// Opens the weapon panel on its child 0 and hides children 1 and 2.
	/// </summary>
	public void OnWeaponChange(){
		_localAudioSource.PlayOneShot (_clickSound);
		_weaponSelect.SetActive (true);
		_weaponSelect.transform.GetChild (1).gameObject.SetActive (false);
		_weaponSelect.transform.GetChild (2).gameObject.SetActive (false);
		_weaponSelect.transform.GetChild (0).gameObject.SetActive (true);
	}


	/// <summary>
	/// Reads the saved costume three times with the same default, so it must be a valid index into
	/// _costumeNames. Shows that costume's name and texture and sets the purchase button to match.
	/// </summary>
	public void OnCustomize(GameObject _customizeDialog){
		_customizeDialog.SetActive (true);
		_currentlySelectedCostume = PlayerPrefs.GetInt ("Costume", 0);
		_selectedCostumeText.text = _costumeNames [PlayerPrefs.GetInt ("Costume", 0)];
		_playerBody.changeSoilderTexture (PlayerPrefs.GetInt ("Costume", 0));
		checkCostumePurchaseStatus (_currentlySelectedCostume);
		_localAudioSource.PlayOneShot (_clickSound);
	}

	public void OnMoreGames(string _openURL){
		_localAudioSource.PlayOneShot (_clickSound);
		Application.OpenURL (_openURL);
	}

	public void OnSettings(GameObject _dialog){	
		_localAudioSource.PlayOneShot (_clickSound);
		_dialog.SetActive (true);
	}

	public void OnBack(){
		_localAudioSource.PlayOneShot (_clickSound);
		_levelSelection.SetActive (false);
		_playButton.sprite = _campaignImage;
	}

	public void OnGold(GameObject _dialog){
		_localAudioSource.PlayOneShot (_clickSound);
		_dialog.SetActive (true);
	}

	public void OnMoney(GameObject _dialog){
		_localAudioSource.PlayOneShot (_clickSound);
		_dialog.SetActive (true);
	}

	public void OnDialogClose(GameObject _dialog){
		_localAudioSource.PlayOneShot (_clickSound);
		_dialog.SetActive (false);
	}

	/// <summary>
	/// Flips the saved volume: exactly 1 becomes 0, and any other value becomes 1. It then
	/// reapplies it to the listener and the icon.
	/// </summary>
	public void OnSound(){
		_localAudioSource.PlayOneShot (_clickSound);
		PlayerPrefs.SetFloat ("Volume", PlayerPrefs.GetFloat ("Volume", 1) == 1 ? 0 : 1);
		defaultSoundSettings ();
	}

	/// <summary>
	/// Hides the weapon panel's child 0 and reloads the saved weapons, so the panels show current
	/// ownership and upgrade levels before the dialog opens.
	/// </summary>
	public void  weaponSelectionDialog(GameObject _dialog){
		_localAudioSource.PlayOneShot (_clickSound);
		_weaponSelect.transform.GetChild (0).gameObject.SetActive (false);
		loadDefaultWeapons ();
		_dialog.SetActive (true);
	}

	/// <summary>
	/// With no name, finds the gun and rifle whose _gunIndex matches the saved "Gun" and "Rifle"
	/// values. With a name, it searches both arrays for that _gunName and updates whichever array
	/// contains it. If nothing matches, the current selection and panels stay as they were.
	/// </summary>
	private void loadDefaultWeapons(string _weaponName = ""){

		if (_weaponName == string.Empty) {
			int _selectedGunIndex = PlayerPrefs.GetInt ("Gun", 0);
			int _selectedRifleIndex = PlayerPrefs.GetInt ("Rifle", -1);
			for (int i = 0; i < _gunsPorperties.Length; i++) {
				if (_gunsPorperties [i]._gunIndex == _selectedGunIndex) {
					_currentSelectedGun = _gunsPorperties [i];
					_localGuns.changeGun (_gunsPorperties [i]._gunObject);
					updateGunWeaponStatus (_gunsPorperties [i], "Gun");
					break;
				}
			}

			for (int i = 0; i < _rifleProperties.Length; i++) {
				// With no "Rifle" key saved, the default of -1 is replaced by 5, so the rifle
				// whose _gunIndex is 5 is shown.
				if (_rifleProperties [i]._gunIndex == (_selectedRifleIndex == -1 ? 5 : _selectedRifleIndex) ) {
					_currentlySelectedRifle = _rifleProperties [i];
					_localRifles.changeGun (_rifleProperties [i]._gunObject);
					updateGunWeaponStatus (_rifleProperties [i], "Rifle");
					break;
				}
			}
		} else {
			for (int i = 0; i < _gunsPorperties.Length; i++) {
				if (_gunsPorperties [i]._gunName == _weaponName) {
					_currentSelectedGun = _gunsPorperties [i];
					_localGuns.changeGun (_gunsPorperties [i]._gunObject);
					updateGunWeaponStatus (_gunsPorperties [i], "Gun");
					break;
				}
			}

			for (int i = 0; i < _rifleProperties.Length; i++) {
				if (_rifleProperties [i]._gunName == _weaponName) {
					_currentlySelectedRifle = _rifleProperties [i];
					_localRifles.changeGun (_rifleProperties [i]._gunObject);
					updateGunWeaponStatus (_rifleProperties [i], "Rifle");
					break;
				}
			}    
		}
		}

	public void moreGames1(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames.first");
	}

	public void moreGames2(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames.second");
	}

	public void ShowAdForGold() {
		ShowAdGold("rewardedVideoZone");
	}

	/// <summary>
	/// Shows the rewarded ad only if the zone is ready. Otherwise nothing happens and no callback
	/// fires.
	/// </summary>
	private void ShowAdGold(string zone = "rewardedVideoZone") {
		
		ShowOptions options = new ShowOptions();
		options.resultCallback = GoldAdCallbackHandler;
		if (Advertisement.IsReady(zone)) {
			Advertisement.Show(zone, options);
		}

	}

	/// <summary>
	/// Only a finished ad adds the reward, 100 gold, and refreshes the labels. A skipped or failed
	/// ad is only logged.
	/// </summary>
	void GoldAdCallbackHandler(ShowResult result) {

		
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("Ad Finished. Rewarding player...");
			PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold")+100);
			processOtherDefaults ();
			break;
		case ShowResult.Skipped:
			Debug.Log("Ad Skipped");
			break;
		case ShowResult.Failed:
			Debug.Log("Ad failed");
			break;
		}

	}

	public void ShowAdForCash() {
		ShowAdCash("rewardedVideoZone");
	}
	
	private void ShowAdCash(string zone = "rewardedVideoZone") {

		ShowOptions options = new ShowOptions();
		options.resultCallback = CashAdCallbackHandler;
		if (Advertisement.IsReady(zone)) {
			Advertisement.Show(zone, options);
		}

	}
	
	/// <summary>
	/// Same flow as the gold callback, but a finished ad adds 10000 cash.
	/// </summary>
	void CashAdCallbackHandler(ShowResult result) {
		
		
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("Ad Finished. Rewarding player...");
			PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")+10000);
			processOtherDefaults ();
			break;
		case ShowResult.Skipped:
			Debug.Log("Ad Skipped");
			break;
		case ShowResult.Failed:
			Debug.Log("Ad failed");
			break;
		}
		
	}



	/// <summary>
	/// The panel has three states, set by two flags per weapon. The gun name plus "$" means bought
	/// with cash; the name plus "G" means the upgrade panel is unlocked with gold. Not bought:
	/// shows the cash price and a disabled gold button. Bought but locked: saves the weapon as
	/// selected and enables the gold unlock. Unlocked: shows the upgrade panel. Any _type other
	/// than "Gun", including the default "", takes the rifle branch.
	/// </summary>
	private void updateGunWeaponStatus(GunsProperties _localObject,string _type = ""){

		if (_type == "Gun") {
			_gunsPurchase._weaponNameText.text = _localObject._gunName;
			if (PlayerPrefs.GetInt (_localObject._gunName + "$", 0) == 0) {
				_gunsPurchase._cashButton.gameObject.SetActive (true);
				_gunsPurchase._goldButton.gameObject.SetActive (true);
				_gunsPurchase._goldButton.interactable = false;
				_gunsPurchase._updatePanel.SetActive (false);
				_gunsPurchase._cashText.text = _localObject._gunPrice.ToString ();
				_gunsPurchase._goldText.text = _localObject._upgradePanelUnlockCost.ToString ();

			} else if (PlayerPrefs.GetInt (_localObject._gunName + "G", 0) == 0) {

				_gunsPurchase._updatePanel.SetActive (false);
				// Only owned weapons are written to "Gun", so previewing an unbought gun leaves
				// the saved selection unchanged.
				PlayerPrefs.SetInt ("Gun", _localObject._gunIndex);
				_gunsPurchase._cashButton.gameObject.SetActive (false);
				_gunsPurchase._goldButton.gameObject.SetActive (true);
				_gunsPurchase._goldButton.interactable = true;
				_gunsPurchase._goldText.text = _localObject._upgradePanelUnlockCost.ToString ();
				processGunParameters ();

			} else {

				PlayerPrefs.SetInt ("Gun", _localObject._gunIndex);
				_gunsPurchase._updatePanel.SetActive (true);
				_gunsPurchase._goldButton.gameObject.SetActive (false);
				_gunsPurchase._cashButton.gameObject.SetActive (false);
				_gunsPurchase._updatePanel.SetActive (true);
				// Each upgrade stops at level 4, after which it shows "Max". Damage, clip and
				// reload costs are base cost times (level + 1): base 200 at level 2 shows 600.
				// This gun fire-rate label shows the base cost as it is.
				_gunsPurchase._fireRate.text = (int)PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) >= 4 ? "Max" : _localObject._fireRateUpgradeCost.ToString ();
				// Damage, fire-rate and reload levels are stored as floats and cast to int before
				// comparing. Clip level is stored as an int.
				_gunsPurchase._demageRate.text = (int)PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) >= 4 ? "Max" : (_localObject._demageUpgradeCost * ((int)PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) + 1)).ToString ();
				_gunsPurchase._clipRate.text = PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) >= 4 ? "Max" : (_localObject._clipSizeUpgradeCost * (PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) + 1)).ToString ();
				_gunsPurchase._reloadRate.text = (int)PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) >= 4 ? "Max" : (_localObject._reloadTimeUpgradeCost * ((int)PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) + 1)).ToString ();

				// Upgrade buttons turn non-interactable at level 4. The upgrade handlers have no
				// cap of their own, so these flags are what hold levels at 4.
				_gunsPurchase._fireRateUpdateButton.interactable = (int)PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) < 4;
				_gunsPurchase._demageRateUpdateButton.interactable = (int)PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) < 4;
				_gunsPurchase._clipUpdateButton.interactable = PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) < 4;
				_gunsPurchase._reloadUpdateButton.interactable = (int)PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) < 4;

				// Fill is level divided by _totalUpdates; level 2 of 4 gives 0.5. The clip level
				// is an int, so it is cast to float first to avoid integer division.
				_gunsPurchase._clipSizeBar.fillAmount = (float)PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) / _localObject._totalUpdates;
				_gunsPurchase._demageRateBar.fillAmount = PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) / _localObject._totalUpdates;
				_gunsPurchase._fireRateBar.fillAmount = PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) / _localObject._totalUpdates;
				_gunsPurchase._reloadTimeBar.fillAmount = PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) / _localObject._totalUpdates;
				processGunParameters ();
			}
		} else {
			// Rifle branch: the same three states as the gun branch, but it writes to the rifle
			// panel and the "Rifle" key. The rifle fire-rate label is scaled by level, like the
			// other costs.
			_riflePurchase._weaponNameText.text = _localObject._gunName;
			if (PlayerPrefs.GetInt (_localObject._gunName + "$", 0) == 0) {
				_riflePurchase._cashButton.gameObject.SetActive (true);
				_riflePurchase._goldButton.gameObject.SetActive (true);
				_riflePurchase._goldButton.interactable = false;
				_riflePurchase._updatePanel.SetActive (false);
				_riflePurchase._cashText.text = _localObject._gunPrice.ToString ();
				_riflePurchase._goldText.text = _localObject._upgradePanelUnlockCost.ToString ();
			} else if (PlayerPrefs.GetInt (_localObject._gunName + "G", 0) == 0) {
				_riflePurchase._updatePanel.SetActive (false);
				PlayerPrefs.SetInt ("Rifle", _localObject._gunIndex);
				_riflePurchase._cashButton.gameObject.SetActive (false);
				_riflePurchase._goldButton.gameObject.SetActive (true);
				_riflePurchase._goldButton.interactable = true;
				_riflePurchase._goldText.text = _localObject._upgradePanelUnlockCost.ToString ();
				processRifleParameters ();
			} else {
				PlayerPrefs.SetInt ("Rifle", _localObject._gunIndex);
				_riflePurchase._updatePanel.SetActive (true);
				_riflePurchase._goldButton.gameObject.SetActive (false);
				_riflePurchase._cashButton.gameObject.SetActive (false);
				_riflePurchase._updatePanel.SetActive (true);
				_riflePurchase._fireRate.text = (int)PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) >= 4 ? "Max" : (_localObject._fireRateUpgradeCost * ((int)PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) + 1)).ToString ();
				_riflePurchase._demageRate.text = (int)PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) >= 4 ? "Max" : (_localObject._demageUpgradeCost * ((int)PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) + 1)).ToString ();
				_riflePurchase._clipRate.text = PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) >= 4 ? "Max" : (_localObject._clipSizeUpgradeCost * (PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) + 1)).ToString ();
				_riflePurchase._reloadRate.text = (int)PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) >= 4 ? "Max" : (_localObject._reloadTimeUpgradeCost * ((int)PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) + 1)).ToString ();

				_riflePurchase._fireRateUpdateButton.interactable = (int)PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) < 4;
				_riflePurchase._demageRateUpdateButton.interactable = (int)PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) < 4;
				_riflePurchase._clipUpdateButton.interactable = PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) < 4;
				_riflePurchase._reloadUpdateButton.interactable = (int)PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) < 4;

				_riflePurchase._clipSizeBar.fillAmount = (float)PlayerPrefs.GetInt (_localObject._gunName + "cuplevel", 0) / _localObject._totalUpdates;
				_riflePurchase._demageRateBar.fillAmount = PlayerPrefs.GetFloat (_localObject._gunName + "duplevel", 0) / _localObject._totalUpdates;
				_riflePurchase._fireRateBar.fillAmount = PlayerPrefs.GetFloat (_localObject._gunName + "fuplevel", 0) / _localObject._totalUpdates;
				_riflePurchase._reloadTimeBar.fillAmount = PlayerPrefs.GetFloat (_localObject._gunName + "ruplevel", 0) / _localObject._totalUpdates;
				processRifleParameters ();
			}
		}

	}



	/// <summary>
	/// Turns the selected gun's upgrade levels into stats under fixed keys. Clip level 2 with scale
	/// 5 stores 10, and level 0 stores 0. Damage level 1 with multiple 1.5 stores (1+1)*1.5 = 3.
	/// Gun fire rate is always stored as 4.
	/// </summary>
	private void processGunParameters(){
		int _clipLevel = PlayerPrefs.GetInt (_currentSelectedGun._gunName + "cuplevel", 0);
		float _demageRate = PlayerPrefs.GetFloat (_currentSelectedGun._gunName + "duplevel", 0);
		float _reloadTime = PlayerPrefs.GetFloat (_currentSelectedGun._gunName + "ruplevel", 0);
		PlayerPrefs.SetInt ("Gun", _currentSelectedGun._gunIndex);
		PlayerPrefs.SetInt ("GunClipSize", _clipLevel * _currentSelectedGun._clipSizeIncrementScale);
		PlayerPrefs.SetFloat ("GunDemageAmmount", (_demageRate + 1)* _currentSelectedGun._demageRateMultiple);
		PlayerPrefs.SetFloat ("GunReloadTime", _reloadTime * _currentSelectedGun._reloadIncrementScale);
		PlayerPrefs.SetFloat ("GunFireRate", 4);

	}

	/// <summary>
	/// Same derivation for the rifle, which also stores a fire rate.
	/// </summary>
	private void processRifleParameters(){
		int _clipLevel = PlayerPrefs.GetInt (_currentlySelectedRifle._gunName + "cuplevel", 0);
		float _demageRate = PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "duplevel", 0);
		float _reloadTime = PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "ruplevel", 0);
		float _fireRate = PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "fuplevel", 0);
		PlayerPrefs.SetInt ("Rifle", _currentlySelectedRifle._gunIndex);
		PlayerPrefs.SetInt ("RifleClipSize", _clipLevel * _currentlySelectedRifle._clipSizeIncrementScale);
		PlayerPrefs.SetFloat ("RifleDemageAmmount", (_demageRate + 1) * _currentlySelectedRifle._demageRateMultiple);
		PlayerPrefs.SetFloat ("RifleReloadTime", _reloadTime * _currentlySelectedRifle._reloadIncrementScale);

		// Fire-rate level 0 stores 1; any positive level is stored as it is, so level 3 stores 3.
		PlayerPrefs.SetFloat ("RifleFireRate", _fireRate > 0 ? _fireRate : 1);
	}


	/// <summary>
	/// Checks cash against the price and then deducts it. The "$" flag then moves the panel to its
	/// second state, so the price is charged once.
	/// </summary>
	public void gunCashPurchaseEvent(){

		if (PlayerPrefs.GetInt ("Cash", 0) >= _currentSelectedGun._gunPrice) {
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _currentSelectedGun._gunPrice);
			PlayerPrefs.SetInt (_currentSelectedGun._gunName + "$", 1);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentSelectedGun, "Gun");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}
	}
	/// <summary>
	/// Spends gold to set the "G" flag, which opens the upgrade panel on the next status refresh.
	/// </summary>
	public void gunGoldPurchaseEvent(){
		if (PlayerPrefs.GetInt ("Gold", 0) >= _currentSelectedGun._upgradePanelUnlockCost) {
			PlayerPrefs.SetInt ("Gold", PlayerPrefs.GetInt ("Gold", 0) - _currentSelectedGun._upgradePanelUnlockCost);
			PlayerPrefs.SetInt (_currentSelectedGun._gunName + "G", 1);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentSelectedGun, "Gun");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}
	}

	public void rifleCashPurchaseEvent(){

		if (PlayerPrefs.GetInt ("Cash", 0) >= _currentlySelectedRifle._gunPrice) {
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _currentlySelectedRifle._gunPrice);
			PlayerPrefs.SetInt (_currentlySelectedRifle._gunName + "$", 1);		
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentlySelectedRifle, "Rifle");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}
	}
	public void rifleGoldPurchaseEvent(){

		if (PlayerPrefs.GetInt ("Gold", 0) >= _currentlySelectedRifle._upgradePanelUnlockCost) {
			PlayerPrefs.SetInt ("Gold", PlayerPrefs.GetInt ("Gold", 0) - _currentlySelectedRifle._upgradePanelUnlockCost);
			PlayerPrefs.SetInt (_currentlySelectedRifle._gunName + "G", 1);		
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentlySelectedRifle, "Rifle");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}
	}



	/// <summary>
	/// The price uses the level before the increment. With base cost 100, level 0 costs 100 and
	/// level 1 costs 200. Not enough cash plays the error sound and changes nothing.
	/// </summary>
	public void gunDemageRateUpdateEvent(){

		int _purchasePrice = _currentSelectedGun._demageUpgradeCost * ((int)PlayerPrefs.GetFloat (_currentSelectedGun._gunName + "duplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetFloat (_currentSelectedGun._gunName + "duplevel", PlayerPrefs.GetFloat (_currentSelectedGun._gunName + "duplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentSelectedGun, "Gun");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}

	/// <summary>
	/// Same pattern for reload time, priced as reload base cost times (level + 1).
	/// </summary>
	public void gunReloadTimeUpdateEvent(){

		int _purchasePrice = _currentSelectedGun._reloadTimeUpgradeCost * ((int)PlayerPrefs.GetFloat (_currentSelectedGun._gunName + "ruplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetFloat (_currentSelectedGun._gunName + "ruplevel", PlayerPrefs.GetFloat (_currentSelectedGun._gunName + "ruplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentSelectedGun, "Gun");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}

	/// <summary>
	/// Clip level is kept with GetInt/SetInt, unlike the float-stored levels, and the status panel
	/// reads it the same way.
	/// </summary>
	public void gunClipSizeUpdateEvent(){

		int _purchasePrice = _currentSelectedGun._clipSizeUpgradeCost * (PlayerPrefs.GetInt (_currentSelectedGun._gunName + "cuplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetInt (_currentSelectedGun._gunName + "cuplevel", PlayerPrefs.GetInt (_currentSelectedGun._gunName + "cuplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentSelectedGun, "Gun");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}



	/// <summary>
	/// The rifle upgrade handlers mirror the gun ones but act on _currentlySelectedRifle and
	/// refresh the rifle panel.
	/// </summary>
	public void rifleDemageRateUpdateEvent(){

		int _purchasePrice = _currentlySelectedRifle._demageUpgradeCost * ((int)PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "duplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetFloat (_currentlySelectedRifle._gunName + "duplevel", PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "duplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentlySelectedRifle, "Rifle");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}

	public void rifleReloadTimeUpdateEvent(){

		int _purchasePrice = _currentlySelectedRifle._reloadTimeUpgradeCost * ((int)PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "ruplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetFloat (_currentlySelectedRifle._gunName + "ruplevel", PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "ruplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentlySelectedRifle, "Rifle");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}

	public void rifleClipSizeUpdateEvent(){

		int _purchasePrice = _currentlySelectedRifle._clipSizeUpgradeCost * (PlayerPrefs.GetInt (_currentlySelectedRifle._gunName + "cuplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetInt (_currentlySelectedRifle._gunName + "cuplevel", PlayerPrefs.GetInt (_currentlySelectedRifle._gunName + "cuplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentlySelectedRifle, "Rifle");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}

	/// <summary>
	/// Rifle fire-rate upgrade; the new level also feeds "RifleFireRate" when
	/// processRifleParameters runs from the status refresh.
	/// </summary>
	public void rifleFireRateUpdateEvent(){

		int _purchasePrice = _currentlySelectedRifle._fireRateUpgradeCost * ((int)PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "fuplevel", 0) + 1);

		if (PlayerPrefs.GetInt ("Cash", 0) >= _purchasePrice) {
			PlayerPrefs.SetFloat (_currentlySelectedRifle._gunName + "fuplevel", PlayerPrefs.GetFloat (_currentlySelectedRifle._gunName + "fuplevel", 0) + 1);
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _purchasePrice);
			_localAudioSource.PlayOneShot (_purchaseSound);
			processOtherDefaults ();
			updateGunWeaponStatus (_currentlySelectedRifle, "Rifle");
		} else {
			_localAudioSource.PlayOneShot (_errorSound);
		}

	}

	/// <summary>
	/// Swaps the displayed model, then looks the weapon up by the GameObject's name. The object
	/// must be named exactly like its _gunName entry for the panel to update.
	/// </summary>
	public void selectGun(GameObject _gun){
		_localAudioSource.PlayOneShot (_clickSound);
		_localGuns.changeGun (_gun);
		loadDefaultWeapons (_gun.name);
	}

	public void selectRifle(GameObject _rifle){
		_localAudioSource.PlayOneShot (_clickSound);
		_localRifles.changeGun (_rifle);
		loadDefaultWeapons (_rifle.name);
	}

	/// <summary>
	/// Previews any costume. The saved "Costume" changes only if checkCostumePurchaseStatus finds
	/// it owned.
	/// </summary>
	public void selectUniform(int _index){
		_currentlySelectedCostume = _index;
		_localAudioSource.PlayOneShot (_clickSound);
		_playerBody.changeSoilderTexture (_index);	
		_selectedCostumeText.text = _costumeNames [_index];
		checkCostumePurchaseStatus (_index);
	}

	/// <summary>
	/// Unowned: shows the price, and the buy button is interactable only if cash covers it. Owned:
	/// hides the button and saves the previewed costume as the current one.
	/// </summary>
	private void checkCostumePurchaseStatus(int _index){
		if (PlayerPrefs.GetInt ("Costume#" + _index, 0) == 0) {
			_costumePurchaseButton.gameObject.SetActive (true);
			_costumePriceText.text = _costumePrices [_index] + string.Empty;

			if (PlayerPrefs.GetInt ("Cash", 0) >= _costumePrices [_index]) {
				_costumePurchaseButton.interactable = true;
			} else {
				_costumePurchaseButton.interactable = false;
			}
		} else {
			_costumePurchaseButton.gameObject.SetActive (false);
			PlayerPrefs.SetInt ("Costume", _currentlySelectedCostume);
		}

	}

	/// <summary>
	/// Charges the price with no balance check of its own; affordability comes from the button
	/// state set in checkCostumePurchaseStatus. The re-check after marking ownership hides the
	/// button and saves the selection.
	/// </summary>
	public void purchaseCostume(){
		_localAudioSource.PlayOneShot (_purchaseSound);
		PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash", 0) - _costumePrices [_currentlySelectedCostume]);
		PlayerPrefs.SetInt ("Costume#"+_currentlySelectedCostume,1);
		checkCostumePurchaseStatus (_currentlySelectedCostume);
		processOtherDefaults ();
	}

	/// <summary>
	/// Order matters: the previous button is reset before _lastSelected is replaced with the new
	/// one.
	/// </summary>
	public void OnLevelSelection(GameObject _level){
		_localAudioSource.PlayOneShot (_clickSound);
		processLastSelectedLevel ();
		processNewSelectedLevel (_level);
	}

	public void OnInAppCashPuchase(int _ammount){
		_localAudioSource.PlayOneShot (_purchaseSound);
		PlayerPrefs.SetInt ("Cash",PlayerPrefs.GetInt ("Cash",0)+ _ammount);
		processOtherDefaults ();
	}

	public void OnInAppGoldPurchase(int _ammount){
		_localAudioSource.PlayOneShot (_purchaseSound);
		PlayerPrefs.SetInt ("Gold",PlayerPrefs.GetInt ("Gold",0)+ _ammount);
		processOtherDefaults ();
	}

	private void processLastSelectedLevel(){
		if (_lastSelected != null) {
			_lastSelected.GetComponent<Image> ().color = _localButtonAttributes._unlockedColor;
			// Child 0 of a level button is the selection marker, which is only shown on the
			// current level.
			_lastSelected.transform.GetChild (0).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The button name must parse as an int. A non-numeric name throws FormatException, and "0"
	/// indexes -1. With the name "3", element 2 of each per-level array supplies the reward,
	/// difficulty fill, health and bullet-damage values saved for the selected level.
	/// </summary>
	private void processNewSelectedLevel(GameObject _level){
		_selectedLevel = int.Parse (_level.name);
		PlayerPrefs.SetInt ("Reward Cash",_levelCompletionCash[_selectedLevel - 1]);
		print (PlayerPrefs.GetInt ("Reward Cash", 0));
		_level.GetComponent<Image> ().color = _localButtonAttributes._seletedColor;
		_level.transform.GetChild (0).gameObject.SetActive (true);
		_level.transform.GetChild (1).gameObject.SetActive (true);
		_difficultyStars.fillAmount = _levelDifficultyStars [_selectedLevel - 1];
		_levelGainCash.text = ": " + _levelCompletionCash [_selectedLevel - 1];
		PlayerPrefs.SetInt ("Level", int.Parse (_level.name));
		PlayerPrefs.SetFloat ("Player Health", _playerHealth[_selectedLevel - 1]);
		PlayerPrefs.SetFloat ("Bullet Demage", _bulletDemageAmmount[_selectedLevel - 1]);
		_lastSelected = _level;
	}
		
	/// <summary>
	/// The widgets for one weapon category's purchase and upgrade panel. Two instances,
	/// _gunsPurchase and _riflePurchase, are filled by updateGunWeaponStatus.
	/// </summary>
	[Serializable]
	public class weaponPurchaseButtonProperties {

		public Text _weaponNameText;

		public Button _cashButton;
		public Button _goldButton;
		public Text _cashText;
		public Text _goldText;
		public GameObject _updatePanel;

		public Text _clipRate;
		public Text _demageRate;
		public Text _fireRate;
		public Text _reloadRate;

		public Image _clipSizeBar;
		public Image _fireRateBar;
		public Image _demageRateBar;
		public Image _reloadTimeBar;

		public Button _fireRateUpdateButton;
		public Button _reloadUpdateButton;
		public Button _clipUpdateButton;
		public Button _demageRateUpdateButton;
	}

	/// <summary>
	/// Data for one weapon. _gunIndex is the value saved under "Gun" or "Rifle". _gunName is the
	/// prefix for every ownership and upgrade key, and it must match the model's GameObject name.
	/// </summary>
	[Serializable]
	public class GunsProperties {

		public GameObject _gunObject;
		public int _gunIndex;
		public string _gunName;

		public int _gunPrice;
		public int _upgradePanelUnlockCost;

		public int _totalUpdates;
		public int _clipSizeIncrementScale;
		public float _reloadIncrementScale;
		public float _fireRateDivisionScale;
		public float _demageRateMultiple;

		public int _demageUpgradeCost;
		public int _clipSizeUpgradeCost;
		public int _reloadTimeUpgradeCost;
		public int _fireRateUpgradeCost;
	}
}
