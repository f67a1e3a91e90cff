/*
 * Publishes the latest drag delta per axis, scaled by _senstivity, in a static dictionary keyed by
 * the configured axis names; pressing or releasing resets both to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SwipeManager: MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] string _horizontalAxis, _verticalAxis;

    [SerializeField] float _senstivity;

    public static Dictionary<string, float> _touchPointer;

    void Start()
    {
        // Created in Start, so readers such as CameraFollow need this to run first, and its
        // lookups need the axis names to be Horizontal and Vertical.
        _touchPointer = new Dictionary<string, float>();

        _touchPointer.Add(_horizontalAxis, 0.0f);

        _touchPointer.Add(_verticalAxis, 0.0f);
    }
    #region InputHandlers
    public void OnPointerUp(PointerEventData _localEventData)
    {
        _touchPointer[_horizontalAxis] = 0.0f;

        _touchPointer[_verticalAxis] = 0.0f;
    }
    public void OnDrag(PointerEventData _localEventData)
    {
        _touchPointer[_horizontalAxis] = _localEventData.delta.x * _senstivity;

        _touchPointer[_verticalAxis] = _localEventData.delta.y * _senstivity;
    }

    public void OnPointerDown(PointerEventData _localEventData)
    {
        _touchPointer[_horizontalAxis] = 0.0f;

        _touchPointer[_verticalAxis] = 0.0f;
    }
    #endregion
}
