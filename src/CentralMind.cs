/*
 * Coordinates the enemies under this object. At start it registers every child that carries an
 * Enemy, plays a random opening clip and shows the kill counter. The first alert from any enemy
 * plays a sighting clip and alerts every registered enemy once. Each reported death removes that
 * enemy from the registry and raises the counter. Reaching _enemiesToKill schedules a single win
 * broadcast to the game manager after _gameOverInterval.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class CentralMind : MonoBehaviour {
	[SerializeField]
	private int _enemiesToKill;
	[SerializeField]
	private float _gameOverInterval;
	[SerializeField]
	private AudioClip[] _gameStartEnemyClips;
	[SerializeField]
	private AudioClip _enemySighted;
	private int _localKill;
	private bool _broadCastStatus;
	private AudioSource _localAudioSource;
	[HideInInspector]
	public bool _centralMindAlertStatus;
	private Text _killCount;
	private Gamemanager _gameManager;
	private Dictionary<GameObject,Enemy> _localAvailableEnemies = new Dictionary<GameObject, Enemy>();
	// Use this for initialization
	void Start () {
		_killCount = GameObject.FindGameObjectWithTag ("Kill").GetComponent<Text>();
		// Only direct children are scanned, so deeper descendants with an Enemy are not
		// registered.
		getAvailableEnemies ();
		_localKill = 0;
		_localAudioSource = GetComponent <AudioSource>();
		// Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
		// picked; an empty array makes this index fail.
		_localAudioSource.PlayOneShot(_gameStartEnemyClips[Random.Range(0,_gameStartEnemyClips.Length)]);
		_gameManager = GameObject.FindGameObjectWithTag ("Managers").GetComponent<Gamemanager>();
		_killCount.text = "Enemies" + _localKill + "/" + _enemiesToKill;
	}

	public void alertAvailableUnits()
	{
		if(!_centralMindAlertStatus)
		{
			_localAudioSource.PlayOneShot(_enemySighted);
			// Set before the loop, since Enemy.localAlert calls back here.
			_centralMindAlertStatus = true;
			for(int _localIndex = 0; _localIndex < _localAvailableEnemies.Count; _localIndex++)
			{
				_localAvailableEnemies.ElementAt(_localIndex).Value.localAlert();
			}
		}
	}

	void getAvailableEnemies()
	{
		for(int _localIndex = 0; _localIndex < transform.childCount; _localIndex++)
		{
			if(transform.GetChild(_localIndex).GetComponent<Enemy>() != null)
			{
				_localAvailableEnemies.Add(transform.GetChild(_localIndex).gameObject,transform.GetChild(_localIndex).GetComponent<Enemy>());
			}
		}
	}

	public void localUnitDeath(GameObject _localObjectReference)
	{
		if(_localAvailableEnemies.ContainsKey(_localObjectReference))
		{
			_localAvailableEnemies.Remove(_localObjectReference);
		}
		// The kill still counts when the object was not in the registry.
		_localKill += 1;
		_killCount.text = "Enemies" + _localKill + "/" + _enemiesToKill;
		// _broadCastStatus stops later kills from scheduling the win a second time.
		if(_localKill >= _enemiesToKill && !_broadCastStatus)
		{
			Invoke("globalBroadCast",_gameOverInterval);
			_broadCastStatus = true;
		}
	}

	public void globalBroadCast()
	{
		_gameManager.BroadcastMessage("OnGameDecision",Gamemanager.GameDecision.Win);
	}



}
