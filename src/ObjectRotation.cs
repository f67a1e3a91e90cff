/*
 * Spins a display model around y at a steady rate plus any drag, holding it at -90 degrees on x,
 * and lets UI calls swap the shown gun or the soldier material.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectRotation: MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public Transform _rotationTargert;

	[SerializeField] Material[] _mat;

	[SerializeField]bool _changeMaterial;

	[SerializeField]float _rotationSpeed, _touchSenstivity;

	float _yRotation;

	float _dragMultiplier;	

  [SerializeField]  SkinnedMeshRenderer _skinnedMesh;

	void Update()
	{
		if(_rotationTargert != null)
		{
			// With _rotationSpeed 100 the idle spin is 10 degrees per second; a drag delta of 5 at
			// sensitivity 2 adds 10 degrees per second for that frame.
			_yRotation += (.10f * _rotationSpeed + _dragMultiplier ) * Time.deltaTime;
			// A drag event counts for one frame, so a finger held still adds nothing.
			_dragMultiplier = 0.0f;
		
			_rotationTargert.rotation = Quaternion.Euler(-90.0f , _yRotation , 0.0f);
		
		}else
		{
			_yRotation = 0.0f;
		}


	}
	public void OnBeginDrag(PointerEventData _localEventData)
	{
		_dragMultiplier = 0.0f;
	}
	public void OnDrag(PointerEventData _localEventData)
	{
		_dragMultiplier = _localEventData.delta.x * _touchSenstivity;
	}
	public void OnEndDrag(PointerEventData _localEventData)
	{
		_dragMultiplier = 0.0f;
	}
   public  void changeGun(GameObject _gun)
   {
     _rotationTargert.gameObject.SetActive(false);
     _gun.SetActive(true);
     _rotationTargert = _gun.transform;
   }

   public void changeSoilderTexture(int _index)
   {
    _skinnedMesh.material = _mat[_index];
   }
}
