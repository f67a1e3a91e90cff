/*
 * Tracks player health and shows it on screen. Max health and per-hit damage come from
 * PlayerPrefs, with defaults of 500 and 5. Each hit raises the alpha of a red damage overlay,
 * which Update fades back to zero, and shrinks the health bar's x scale to the remaining fraction.
 * At zero health, a static death flag is set and a Lose decision is broadcast to the managers
 * object once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour {

    /// <summary>
    /// Static, so other scripts can read the death state without a reference.
    /// </summary>
    public static bool _playerDeath = false;
    [SerializeField]
    private float _demageDecreaseRate;
    [SerializeField]
    private float _demageInflictRate;

    private float _playerBulletDemangeAmmount;

    private Transform _healthBar;
    private RawImage _demageSprite;
    private float _playerMaxHealth;

    private GameObject _gameManager;
    private float _localPlayerCurrentHealth;

    private bool _globalBroadCastStatus;

    // Use this for initialization
    void Start () {
        // Static, so a death in an earlier scene is cleared here.
        _playerDeath = false;
        _playerMaxHealth = PlayerPrefs.GetFloat("Player Health", 500f);
        _localPlayerCurrentHealth = _playerMaxHealth;
        _demageSprite = GameObject.FindGameObjectWithTag("Demage Sprite").GetComponent<RawImage>();
        _healthBar = GameObject.FindGameObjectWithTag("Health Bar").GetComponent<Transform>();
        _playerBulletDemangeAmmount = PlayerPrefs.GetFloat("Bullet Demage", 5f);
        _gameManager = GameObject.FindGameObjectWithTag("Managers").gameObject;
    }
	
	// Update is called once per frame
	void Update () {
        _demageSprite.color = Color.Lerp(_demageSprite.color, new Color(_demageSprite.color.r, _demageSprite.color.g, _demageSprite.color.b, 0f), Time.deltaTime * _demageDecreaseRate);
    }

    public void applyDemage() {
        _demageSprite.color = new Color(_demageSprite.color.r, _demageSprite.color.g, _demageSprite.color.b, _demageSprite.color.a + _demageInflictRate);
        decreaseHealth();
    }

    private void decreaseHealth() {
        // With the defaults, each hit removes 5 of 500, so the bar goes to 0.99 after one hit and
        // the player dies on the hundredth.
        _localPlayerCurrentHealth = _localPlayerCurrentHealth - _playerBulletDemangeAmmount;

        if (_localPlayerCurrentHealth > 0f) {
            _healthBar.localScale = new Vector3(_localPlayerCurrentHealth/_playerMaxHealth, 1, 1);
        } else {
            _healthBar.localScale = new Vector3(0, 1, 1);
            _playerDeath = true;
            globalBroadCastMessage();
        }
    }

    public void globalBroadCastMessage() {
        // The flag limits the Lose broadcast to one per death; later hits below zero send nothing
        // until resetPlayerHealth clears it.
        if (!_globalBroadCastStatus) {
            _gameManager.BroadcastMessage("OnGameDecision", Gamemanager.GameDecision.Lose);
            _globalBroadCastStatus = true;
        }
    }

    public void resetPlayerHealth() {
        _localPlayerCurrentHealth = _playerMaxHealth;
        _healthBar.localScale = new Vector3(1, 1, 1);
        _playerDeath = false;
        _globalBroadCastStatus = false;
    }

}
