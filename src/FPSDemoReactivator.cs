/*
 * Every StartDelay seconds and then every TimeDelayToReactivate seconds, turns this object off and
 * back on so its OnEnable logic runs again.
 */
using UnityEngine;

public class FPSDemoReactivator : MonoBehaviour {

    public float StartDelay;
    public float TimeDelayToReactivate = 3;
	
    void Start ()
    {
        InvokeRepeating("Reactivate",StartDelay,TimeDelayToReactivate);
    }
    void Reactivate()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

}
