using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor as well as in play.
/// </summary>
[ExecuteInEditMode]
public class FPSParticleSystemScaler : MonoBehaviour 
{
    public float particlesScale = 1f;
    private float oldScale;
	// Use this for initialization
	void Start () 
    {
        oldScale = particlesScale;
    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
