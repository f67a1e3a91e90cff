using UnityEngine;

public class MouseLock : MonoBehaviour {


	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Set every frame, so the cursor hides again if anything shows it. It is not locked.
        Cursor.visible = false;
	}
}
