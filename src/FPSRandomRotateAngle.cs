/*
 * Each time the object is enabled, it adds a random whole-degree angle from 0 to 359 on each
 * selected axis to the current orientation, so rotations build up over repeated enables.
 */
using UnityEngine;

public class FPSRandomRotateAngle : MonoBehaviour {

    public bool RotateX = false; 
    public bool RotateY = false; 
    public bool RotateZ = true; 

    private Transform t;
	void Awake () 
    {
        t = transform;
	}

	void OnEnable () 
    {
        Vector3 angle = Vector3.zero;
        if (RotateX)
            angle.x= (Random.Range(0,360));
        if(RotateY)
            angle.y = (Random.Range(0,360));
        if(RotateZ)
            angle.z=(Random.Range(0,360));
        t.Rotate(angle); 
	}
}
