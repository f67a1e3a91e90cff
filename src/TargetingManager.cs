/*
 * Keeps two static dictionaries: one of every registered target with its aim transform, and one of
 * the targets that can be hit now, each with a depth. Each frame, every registered target is
 * rechecked. It passes only if a linecast from the main camera's view centre first hits the target
 * itself and its viewport position lies inside the configured rectangle. The static add and remove
 * methods let other components register targets without a reference.
 * ButtonHandlerPressed._buttonState is set to 1 while at least one target passes, and 0 otherwise.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TargetingManager : MonoBehaviour
{
    
    /// <summary>
    /// These bounds form the accepted viewport rectangle, where 0 to 1 spans the screen. For
    /// example, a minimum of 0.3 and a maximum of 0.7 accept only the middle 40 percent
    /// horizontally.
    /// </summary>
    [SerializeField]
    private float _viewPortPointXMin;
    [SerializeField]
    private float _viewPortPointXMax;
    [SerializeField]
    private float _viewPortPointYMin;
    [SerializeField]
    private float _viewPortPointYMax;

    private CameraFollow _localCameraFollow;
    private Camera _localMainCamera;

    //List of all potential targets
    public static Dictionary<GameObject,Transform> _localAvailableTargets=new Dictionary<GameObject, Transform>();

    //List of potential targets that can currently be targeted
    //Float represents the distance to the object
    public static Dictionary<GameObject,float> _filteredTargets=new Dictionary<GameObject, float>();

    void Start()
    {
        _localCameraFollow=this.gameObject.GetComponent<CameraFollow>();
        // An object tagged MainCamera with a Camera component must exist when Start runs.
        _localMainCamera=GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    void Update()
    {
        processTargetsFilter();
    }

    //Filter out all potential targets for ones that are out of view
    private void processTargetsFilter()
    {   
        if (TargetingManager._localAvailableTargets.Count>0)
        {
            for (int i = 0; i < TargetingManager._localAvailableTargets.Count; i++)
            {
                // ElementAt enumerates the dictionary up to index i. The loop never changes the
                // available-targets dictionary, so the indices stay consistent.
                GameObject _localGameObject=TargetingManager._localAvailableTargets.ElementAt(i).Key.gameObject;

                if(canShoot(_localGameObject))
                {
                    // The depth is recorded only when a target first becomes shootable and is not
                    // refreshed while it stays shootable.
                    if(_filteredTargets.ContainsKey(_localGameObject)==false)
                    {
                        Transform _currentTarget;
                        TargetingManager._localAvailableTargets.TryGetValue(_localGameObject,out _currentTarget);

                        // The z value of a viewport point is the depth in world units along the
                        // camera's forward direction.
                        _filteredTargets.Add(_localGameObject,_localMainCamera.WorldToViewportPoint(_currentTarget.position).z);
                    }
                }
                else
                {
                    if(_filteredTargets.ContainsKey(_localGameObject)==true)
                    {
                        _filteredTargets.Remove(_localGameObject);
                    }
                }
            }
        }

        if(_filteredTargets.Count>0)
        {
            ButtonHandlerPressed._buttonState=1;
        }
        else
        {
            ButtonHandlerPressed._buttonState=0;
        }
    }

    //Check to see if game object can be shot
    private bool canShoot(GameObject _localGameObject)
    {
        // A viewport depth of 0 places the start point at the camera, in the centre of its view.
        Vector3 _localVector3=_localMainCamera.ViewportToWorldPoint(new Vector3(0.5f,0.5f,0));
        RaycastHit _localRaycastHit;

        Transform _targetTransform;
        _localAvailableTargets.TryGetValue(_localGameObject,out _targetTransform);

        // A linecast reports the first collider on the segment, so any object in between fails the
        // check. The collider found must also sit on the registered object itself, not on a child.
        if(Physics.Linecast(_localVector3, _targetTransform.position, out _localRaycastHit))
        {
            if(_localRaycastHit.collider.gameObject==_localGameObject)
            {
                Vector3 _screenPos=_localMainCamera.WorldToViewportPoint(_targetTransform.position);

                if(_screenPos.x>=_viewPortPointXMin && _screenPos.x<=_viewPortPointXMax && _screenPos.y>=_viewPortPointYMin && _screenPos.y<=_viewPortPointYMax)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        //If this point is reached return false
        return false;
    }

    //Adds a potential target if it is not listed yet
    public static void addTarget(GameObject _localGameObject, Transform _localTransform)
    {
        // Repeated registrations are ignored, so the first aim transform given for an object is
        // kept.
        if(_localAvailableTargets.ContainsKey(_localGameObject)==false)
        {
            _localAvailableTargets.Add(_localGameObject,_localTransform);
        }
    }

    public static void removeTarget(GameObject _localGameObject)
    {
        if(_localAvailableTargets.ContainsKey(_localGameObject)==true)
        {
            // Removing the object from both dictionaries keeps the shootable set within the
            // registered set.
            _localAvailableTargets.Remove(_localGameObject);
            _filteredTargets.Remove(_localGameObject);
        }
    }
}
