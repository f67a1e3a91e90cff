/*
 * Each frame, offsets the local position from the one captured at Start by a smooth random vector
 * scaled per axis by _positionShakeRange. A non-positive speed freezes it at its last offset.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    private Vector3 _position;
    public float _positionShakeSpeed = 0.1f;
    public Vector3 _positionShakeRange = new Vector3(0.1f, 0.1f, 0.1f);

    private void Start()
    {
        this._position = this.transform.localPosition;
    }
    private void Update()
    {
        if (this._positionShakeSpeed > 0.0f)
        {
            this.transform.localPosition = (this._position + Vector3.Scale(SmoothRandom.GetVector3(this._positionShakeSpeed), this._positionShakeRange));
        }
    }
}
