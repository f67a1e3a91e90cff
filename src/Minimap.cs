/*
 * Converts world positions into map coordinates relative to _target: its right and forward
 * directions are flattened to 2D each late frame so the map turns with it, and points are scaled
 * by _zoomLevel and can be clamped to the map rectangle.
 */
using UnityEngine;

public class Minimap : MonoBehaviour
{
    public Transform _target;

    public float _zoomLevel;

    Rect _mapRect;

    Vector2 _xRotationVector = Vector2.right;
    Vector2 _yRotationVector = Vector2.up;

    void Start()
    {
        _mapRect = GetComponent<RectTransform>().rect;
    }

    void LateUpdate()
    {
        _xRotationVector = new Vector2(_target.right.x, -_target.right.z);
        _yRotationVector = new Vector2(-_target.forward.x, _target.forward.z);
    }

    public Vector2 transformPosition(Vector3 _localPosition)
    {
        var _pointDelta = _localPosition - _target.position;

        Vector2 _point = _pointDelta.x * _xRotationVector;

        _point += _pointDelta.z * _yRotationVector;

        _point *= _zoomLevel; ;

        return _point;
    }

    public Vector2 moveInside(Vector2 _point)
    {
        _point = Vector2.Max(_point, _mapRect.min);

        _point = Vector2.Min(_point, _mapRect.max);

        return _point;
    }
}
