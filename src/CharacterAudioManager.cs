/*
 * Plays character sounds from StateManager movement: run foley follows input size while moving
 * freely and fades when walking, aiming or reloading. Footsteps fire on a timer whose interval
 * depends on that mode, and gun and named effect sounds play on request.
 */
using UnityEngine;



public class CharacterAudioManager : MonoBehaviour {

	public AudioSource _gunSounds, _runFoley;
	public float _footStepTimer, _walkThreshold, _runThreshold;
	
	public AudioSource _footStep1;
	public AudioClip[] _footStepsClips;
	
	public AudioSource _effectSource;
	
	[System.Serializable]
	public class AudioClipList
	{
		public string _name;
		public AudioClip _clip;
	}
	
	public AudioClipList[] _effectList;
	
	
	StateManager _state;
	
	float _startingVolumeRun;
	
	
	float _characterMovement;
	
	
	void Start()
	{
		_state = GetComponent<StateManager>();
		
		// The inspector volume becomes the ceiling for run foley, which starts silent.
		_startingVolumeRun = _runFoley.volume;
		
		_runFoley.volume = 0;
	}
	
	
	void Update()
	{
		// Diagonal input of 0.7 and 0.7 sums to 1.4 and clamps to full movement 1.
		_characterMovement = Mathf.Abs(_state._horizontal) + Mathf.Abs(_state._vertical);
		_characterMovement = Mathf.Clamp01(_characterMovement);
		
		float _thresholdSampler = 0;
		
		if(!_state._walk && !_state._aiming && !_state._reloading)
		{
			///Control the Run Foley audio;
			_runFoley.volume = _characterMovement * _startingVolumeRun;
			
			_thresholdSampler = _runThreshold;
		}else
		{
			_thresholdSampler = _walkThreshold;
			
			_runFoley.volume = Mathf.Lerp( _runFoley.volume , 0 , Time.deltaTime *2 );
		}
		
		
		if(_characterMovement > 0)
		{
			_footStepTimer += Time.deltaTime;
			
			// With a threshold of 0.3 s a step plays about three times a second while moving.
			if(_footStepTimer > _thresholdSampler)
			{
				playFootSteps();
				_footStepTimer = 0;
			}
		}else
		{
			_footStep1.Stop();
				
		}
		
	}
	
	
	void playFootSteps()
	{
		int _index = Random.Range(0 , _footStepsClips.Length);
		
		_footStep1.PlayOneShot(_footStepsClips[_index]);
		
	}
	
	public void playGunSound()
	{
		_gunSounds.Play();
	}
	
	
	public void playEffect(string _effect)
	{
		AudioClip _target = null;
	
		for(int i = 0 ; i < _effectList.Length ; i++)
		{
			if( string.Equals(_effectList[i]._name , _effect) )
			{
				_target = _effectList[i]._clip;
				break;
			}
		}
		
		// If no entry name matches, the clip set here is null.
		_effectSource.clip = _target;
		
		_effectSource.Play();
	}
	
}
