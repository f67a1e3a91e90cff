/*
 * Runs one gameplay scene from saved PlayerPrefs. Awake loads the saved level prefab, places the
 * player, and applies the costume and minimap zoom; dialogs then handle win, lose, pause and quit.
 * Each dialog stops time with timeScale 0 and the paused mixer snapshot, and its close path
 * restores both. OnGameDecision, reached by broadcast, lets only the first decision through until
 * a gold-paid save clears the flag. Win, lose and pause may each show one ad and then block
 * further ads until OnResume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Advertisements;

public class Gamemanager : MonoBehaviour {
	public enum GameDecision
	{
		Win,
		Lose
	}
	[SerializeField]
	private GameObject _dialogs;
	[SerializeField]
	private GameObject _winDialog;
	[SerializeField]
	private GameObject _loseDialog;
	[SerializeField]
	private GameObject _pauseDialog;
	[SerializeField]
	private GameObject _quitDialog;
	[SerializeField]
	private GameObject _nextButton;
	[SerializeField]
	private GameObject _saveActionOptions;
	[SerializeField]
	private GameObject _gameOverOptions;
	[SerializeField]
	private Text _winRewardCash;
	[SerializeField]
	private AudioClip _buttonClick;
	[SerializeField]
	private AudioMixerSnapshot _gameplay;
	[SerializeField]
	private AudioMixerSnapshot _pausedState;
	[SerializeField]
	private AudioClip _goldPurchaseSound;
	[SerializeField]
	private Material[] _localMaterials;
	[SerializeField]
	private GameObject[] _levels;
	[SerializeField]
	private LevelProperties[] _localLevelProperties;
	private Minimap _localMinimap;
	private SkinnedMeshRenderer _localSkinnerMeshRenderer;
	private AudioSource _localAudioSource;
	private PlayerHealth _playerHealth;
	private bool _localGamedecision;
	private GameObject _player;
	[SerializeField]
	private GameObject _admobObject;
	[System.Serializable]
	class LevelProperties
	{
		public Vector3 _playerPosition;
		public float _minimapZoomLevel;
	}
	private bool _quitDialogStatus;
	void Awake()
	{
		// Dialogs here set timeScale to 0 and scene loads such as OnRestart do not restore it, so
		// it is reset on every scene start.
		Time.timeScale = 1f;
		_player = GameObject.FindGameObjectWithTag("Player").gameObject;
		_localSkinnerMeshRenderer = GameObject.FindGameObjectWithTag("BodyCollider").GetComponent<SkinnedMeshRenderer>();
		_localMinimap = GameObject.FindGameObjectWithTag("Minimap").GetComponent<Minimap>();
		ObjectsInstantiations();
		_nextButton.SetActive (PlayerPrefs.GetInt("Level",1) <= 19);
	}

	void ObjectsInstantiations()
	{
		// The saved costume index selects from _localMaterials, defaulting to 0.
		_localSkinnerMeshRenderer.material = _localMaterials[PlayerPrefs.GetInt("Costume",0)];
		// Level is 1-based in PlayerPrefs, so level 1 uses index 0 of both _levels and
		// _localLevelProperties; both arrays must cover the saved level.
		Instantiate (_levels[PlayerPrefs.GetInt("Level",1) - 1],Vector3.zero,Quaternion.identity);
		_player.transform.position = _localLevelProperties[PlayerPrefs.GetInt("Level",1) - 1]._playerPosition;
		_localMinimap._zoomLevel = _localLevelProperties[PlayerPrefs.GetInt("Level",1) - 1]._minimapZoomLevel;
	}

	private bool _adAllowed;

	void Start () 
	{
		_adAllowed = true;
		Advertisement.Initialize ("XXXXXXXX");
		_localAudioSource = gameObject.AddComponent <AudioSource>();
		_playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>();
		_gameplay.TransitionTo(0f);
	}
	// Update is called once per frame
	void Update () 
	{
		// GetKey is true on every frame the key is held, so _quitDialogStatus keeps the dialog
		// from reopening while it is shown.
		if(Input.GetKey(KeyCode.Escape) && !_quitDialogStatus)
		{
			OnQuit();
		}
	}
	public void OnGameDecision(GameDecision _localGameDecision)
	{
		// Once a decision is shown, later broadcasts are ignored; OnSaveYes clears the flag so a
		// new decision can come through.
		if(!_localGamedecision)
		{
			if(_localGameDecision == GameDecision.Win)
			{
				OnWin();
			}
			else{
				OnLose();
			}
		}
	}

	public void moreGames1()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.warrior.terrorist.basecamp");
	}
	public void moreGames2()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sniper.street.war");
	}

	void OnWin()
	{
		// At most one ad until OnResume re-arms _adAllowed; only OnResume sets it true again.
		if (_adAllowed) {
			if (Advertisement.IsReady ()) {
				Advertisement.Show();
			} else {
				AdsManager.Instance.ShowInterstitial();
			}
			_adAllowed = false;
	
		}
		Time.timeScale = 0f;
		_localGamedecision = true;
		_pausedState.TransitionTo(0f);
		_dialogs.SetActive(true);
		_winDialog.SetActive(true);
		// Each win adds the reward cash to the saved cash and grants two gold.
		_winRewardCash.text = ": " + PlayerPrefs.GetInt("Reward Cash",0);
		PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Reward Cash",0) + PlayerPrefs.GetInt("Cash",0));
		PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold",0) + 2);
		// Unlocks the next level only when the current level is the highest unlocked one; e.g.
		// unlocked 3 and level 3 gives 4, unlocked 5 and level 3 stays 5; none past the last level.
		PlayerPrefs.SetInt("Unlock Levels",(PlayerPrefs.GetInt("Unlock Levels",1) <= PlayerPrefs.GetInt("Level",1) && PlayerPrefs.GetInt("Level",1) < _levels.Length) ? PlayerPrefs.GetInt("Level",1) + 1 : PlayerPrefs.GetInt("Unlock Levels",1));
	}

	void OnLose()
	{
		// A different ad source from OnWin is used here, with AdsManager as the fallback.
		if (_adAllowed) {
			if(Heyzap.HZInterstitialAd.IsAvailable()){
				Heyzap.HZInterstitialAd.show();
			}
			else {
			AdsManager.Instance.ShowHeyzappadd();
			}
			_adAllowed = false;

		}
		Time.timeScale = 0f;
		_localGamedecision = true;
		_pausedState.TransitionTo(0f);
		_dialogs.SetActive(true);
		_loseDialog.SetActive(true);
		// A save costs 5 gold, so the save choice appears only when at least 5 gold is saved.
		if(PlayerPrefs.GetInt("Gold",0) >= 5)
		{
			_saveActionOptions.SetActive(true);
		}
		else
		{
			_gameOverOptions.SetActive(true);
		}
	}

	public void OnPause()
	{
		if (_adAllowed) {
			if (Advertisement.IsReady ()) {
				Advertisement.Show();
			} else {
				AdsManager.Instance.ShowStartApp();
			}
			_adAllowed = false;
		}
		_localAudioSource.PlayOneShot(_buttonClick);
		Time.timeScale = 0f;
		_pausedState.TransitionTo(0f);
		_dialogs.SetActive(true);
		_pauseDialog.SetActive(true);
	}

	public void OnNext()
	{
		_localAudioSource.PlayOneShot(_buttonClick);
		// Advances the saved level, then returns to the main menu instead of loading the next
		// level directly.
		PlayerPrefs.SetInt("Level",PlayerPrefs.GetInt("Level",1) + 1);
		Application.LoadLevel("Main Menu");
	}
	public void OnResume()
	{
		// Re-arms one ad for the next win, lose or pause.
		_adAllowed = true;
		_localAudioSource.PlayOneShot(_buttonClick);
		_pauseDialog.SetActive(false);
		_dialogs.SetActive(false);
		_gameplay.TransitionTo(0f);
		Time.timeScale = 1f;
	}
	public void OnMainMenu()
	{
		_localAudioSource.PlayOneShot(_buttonClick);
		Time.timeScale = 1f;
		Application.LoadLevel("Splash");
	}

	public void OnRestart()
	{
		// timeScale is left as it is; the new scene's Awake sets it back to 1.
		Application.LoadLevel("Gameplay");
	}

	public void OnSaveYes()
	{
		_localAudioSource.PlayOneShot(_goldPurchaseSound);
		// Spends the 5 gold checked in OnLose, revives the player and resumes time and gameplay
		// audio.
		PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold",0) - 5);
		_localGamedecision = false;
		_playerHealth.resetPlayerHealth();
		_saveActionOptions.SetActive(false);
		_loseDialog.SetActive(false);
		_dialogs.SetActive(false);
		_gameplay.TransitionTo(0f);
		Time.timeScale = 1f;
	}
	public void OnSaveNo()
	{
		_localAudioSource.PlayOneShot(_buttonClick);
		// Declining the save switches to the plain game-over options.
		_saveActionOptions.SetActive(false);
		_gameOverOptions.SetActive(true);
	}

	public void OnQuit()
	{
		_localAudioSource.PlayOneShot(_buttonClick);
		OnOpenQuitDialg();
	}

	public void OnQuitYes()
	{
		_localAudioSource.PlayOneShot(_buttonClick);
		Application.LoadLevel("Splash");
	}

	public void OnQuitNo()
	{
		_localAudioSource.PlayOneShot(_buttonClick);
		OnCloseQuitDialog();
	}

	void OnOpenQuitDialg()
	{
		// Time stops here even when no other dialog is open, and OnCloseQuitDialog restores it.
		_quitDialogStatus = true;
		Time.timeScale = 0f;
		_dialogs.SetActive(true);
		_quitDialog.SetActive(true);
		_pausedState.TransitionTo(0f);
	}

	void OnCloseQuitDialog()
	{
		_quitDialogStatus = false;
		_quitDialog.SetActive(false);
		// A win, lose or pause dialog under it stays shown, with time stopped.
		if(_winDialog.activeSelf || _loseDialog.activeSelf || _pauseDialog.activeSelf)
			return;
		_dialogs.SetActive(false);
		_gameplay.TransitionTo(0f);
		Time.timeScale = 1f;
	}

}
