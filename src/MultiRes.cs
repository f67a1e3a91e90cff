/*
 * Scales this object once at start: y becomes _widthToHeightVector.y times width over height, x
 * stays fixed.
 */
using UnityEngine;

public class MultiRes : MonoBehaviour 
{
    [SerializeField]
    Vector2 _widthToHeightVector;

	void Start () 
    {
        setScale();
	}
	
    void setScale()
    {
        float _aspectRatio = (float)Screen.width / Screen.height;

        transform.localScale = new Vector3(_widthToHeightVector.x, _widthToHeightVector.y * _aspectRatio, 1.0f);
    }
}
