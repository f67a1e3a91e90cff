/*
 * A pooled impact effect: Start disables the fresh instance, and each later enable moves it to the
 * position and rotation the Pool wrote, plays a random clip and the particle system, then disables
 * itself after _lifeInterval seconds, when OnDisable marks it free again.
 */
using UnityEngine;

public class FX_Impact : MonoBehaviour
{
    [SerializeField]
    float _lifeInterval;
    [SerializeField]
    AudioClip[] _localClip;

    [HideInInspector]
    public Vector3 _targetPosition;

    [HideInInspector]
    public Quaternion _targetRotation;

    AudioSource _localAudioSource;

    ParticleSystem _localParticleSystem;

    public bool _availabilityStatus;

    bool _initializationStatus;

    void OnEnable()
    {
        // The first enable comes from instantiation before Start has cached the components, so it
        // is skipped.
        if (!_initializationStatus)
        {
            return;
        }

        _availabilityStatus = false;

        transform.position = _targetPosition;

        transform.rotation = _targetRotation;

        _localAudioSource.PlayOneShot(_localClip[Random.Range(0, _localClip.Length)]);

        _localParticleSystem.Play(true);

        Invoke("disableIntent", _lifeInterval);
    }
    void Start()
    {
        _localAudioSource = gameObject.GetComponent<AudioSource>();

        _localParticleSystem = GetComponent<ParticleSystem>();

        _initializationStatus = true;

        gameObject.SetActive(false);
    }
	public void disableIntent()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		_availabilityStatus = true;
	}
}
