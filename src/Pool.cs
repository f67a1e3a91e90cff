/*
 * Preallocates fixed pools of bullets, spark impacts and blood impacts and hands them out on
 * request. Each fire method scans its array in order, takes the first entry flagged available,
 * writes the spawn position and direction before activating it so its OnEnable reads fresh values,
 * and stops. If every entry is busy the request does nothing. Entries mark themselves available
 * again in OnDisable.
 */
using UnityEngine;

public class Pool : MonoBehaviour 
{
  [SerializeField]
  GameObject _bulletPrefab , _bulletImpactPrefab , _bloodPrefab;
  
  [SerializeField]
  int _bulletsInstances , _impactInstances , _bloodInstances; 

    Bullet[] _localBullets;

  FX_Impact[] _localImpacts;

  FX_Impact[] _bloodImpacts;

	void Start () 
  {
    // The arrays exist only after this Start has run, and the size fields cap how many shots or
    // effects can be live at once.
    InstantiatePrefabs(_bulletsInstances, _bulletPrefab, ref _localBullets);

    InstantiateFX_Prefabs(_impactInstances, _bulletImpactPrefab, ref _localImpacts);

    InstantiateFX_Prefabs(_bloodInstances, _bloodPrefab, ref _bloodImpacts);
	}
    public void fireBullet(Vector3 _firePosition , Vector3 _lookPostion)
    {
        for (int i = 0; i < _localBullets.Length; i++)
        {

            if (_localBullets[i]._availabilityStatus)
            {

                _localBullets[i]._localInitializationPosition = _firePosition;

                _localBullets[i]._localLookDirection = _lookPostion;

                // Cleared before activation so a second call in the same frame moves on to the
                // next bullet.
                _localBullets[i]._availabilityStatus = false;

                _localBullets[i].gameObject.SetActive(true);

                break;
            }
        }
    }

    public void fireFX_Impact(Vector3 _firePosition , Quaternion _lookRotation)
    {
        for (int i = 0; i < _localImpacts.Length; i++)
        {

            // An impact becomes available only after its Start has disabled it once, since the
            // field defaults to false.
            if (_localImpacts[i]._availabilityStatus)
            {

                _localImpacts[i]._targetPosition = _firePosition;

                _localImpacts[i]._targetRotation = _lookRotation;

                _localImpacts[i]._availabilityStatus = false;

                _localImpacts[i].gameObject.SetActive(true);

                break;
            }
        }
    }

    public void bloodFX_Impact(Vector3 _firePosition , Quaternion _lookRotation)
    {
        for (int i = 0; i < _bloodImpacts.Length; i++)
        {

            if (_bloodImpacts[i]._availabilityStatus)
            {

                _bloodImpacts[i]._targetPosition = _firePosition;

                _bloodImpacts[i]._targetRotation = _lookRotation;

                _bloodImpacts[i]._availabilityStatus = false;

                _bloodImpacts[i].gameObject.SetActive(true);

                break;
            }
        }
    }



    void InstantiatePrefabs(int _unitsToInstantiate, GameObject _prefab, ref Bullet[] _instance)
    {
        _instance = new Bullet[_unitsToInstantiate];

        for (int i = 0; i < _unitsToInstantiate; i++)
        {
            // Instances are created active, so each one's OnEnable and Start run once before it
            // disables itself.
            GameObject _localObject = (GameObject)Instantiate(_prefab, Vector3.zero, Quaternion.identity);

            _instance[i] = _localObject.GetComponent<Bullet>();

            _localObject.transform.parent = transform;
        }
    }


    void InstantiateFX_Prefabs(int _unitsToInstantiate, GameObject _prefab, ref FX_Impact[] _instance)
    {
        _instance = new FX_Impact[_unitsToInstantiate];

        for (int i = 0; i < _unitsToInstantiate; i++)
        {
            GameObject _localObject = (GameObject)Instantiate(_prefab, Vector3.zero, Quaternion.identity);

            _instance[i] = _localObject.GetComponent<FX_Impact>();

            _localObject.transform.parent = transform;
        }
    }


}
