/*
 * Keeps a UI marker on the minimap: it reparents under the object tagged Minimap, then each late
 * frame projects its target's world position onto the map and clamps it inside the map rectangle.
 */
using UnityEngine;

public class Blip : MonoBehaviour
{
    public Transform _target;


    [SerializeField]
    Minimap _localMap;

    RectTransform _localRectTransform;

    void Start()
    {
        Transform _map = GameObject.FindGameObjectWithTag("Minimap").transform;

        transform.parent = _map;

        transform.localEulerAngles = Vector3.zero;

        // Looked up after reparenting, so the search starts from the new Minimap parent.
        _localMap = GetComponentInParent<Minimap>();

        _localRectTransform = GetComponent<RectTransform>();

        _localRectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    void LateUpdate()
    {
        var _point = _localMap.transformPosition(_target.position);

        _point = _localMap.moveInside(_point);

        _localRectTransform.localPosition = _point;
    }
}
