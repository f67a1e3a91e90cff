// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, MonoBehaviour, Transform,
// RectTransform): a hierarchy of game objects with components, tags, layers, activation and Unity's null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		[NonSerialized] internal bool _destroyed;

		public virtual string name { get => _name; set => _name = value; }

		/// <summary>Unity's null: a destroyed object equals null and tests false.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a._destroyed, bNull = (object)b == null || b._destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives the name alone, unlike Unity, whose ToString adds the type in parentheses after
		/// the name.
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object o) => Engine.Destroy(o);
		public static void Destroy(Object o, float seconds) => Engine.DestroyLater(o, seconds);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned in this stub: a Component throws
			// InvalidCastException here, unlike Unity, which clones the component's object and
			// returns the copied component.
			GameObject clone = Engine.Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Activate(clone);
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform => (Transform)_components[0];
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy =>
			!_destroyed && !_asset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal Component Attach(Component c)
		{
			c._gameObject = this;
			if (c is Transform && _components.Count > 0)
			{
				// A RectTransform takes the place of the plain Transform, as it does on UI objects.
				Transform old = transform, t = (Transform)c;
				t._parent = old._parent;
				t._children.AddRange(old._children);
				foreach (Transform child in t._children) child._parent = t;
				if (t._parent != null) t._parent._children[t._parent._children.IndexOf(old)] = t;
				_components[0] = t;
			}
			else _components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
		/// <summary>
		/// Searches inactive objects too in this stub, unlike Unity, whose GetComponentInParent
		/// skips inactive GameObjects by default.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>() => Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			if (value) { _activeSelf = true; Engine.Activate(this); }
			else { bool was = activeInHierarchy; _activeSelf = false; if (was) Engine.Deactivate(this); }
		}

		public void BroadcastMessage(string method, object argument)
		{
			foreach (GameObject g in Engine.Tree(this).Where(g => g.activeInHierarchy).ToList())
				foreach (MonoBehaviour b in g._components.OfType<MonoBehaviour>().ToList())
					Engine.Send(b, method, argument);
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject.transform;
		public string tag => _gameObject.tag;
		public override string name { get => _gameObject.name; set => _gameObject.name = value; }
		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public void BroadcastMessage(string method, object argument) => _gameObject.BroadcastMessage(method, argument);
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _enabled, _started;

		public void Invoke(string method, float time) => Engine.Invoke(this, method, time, 0);
		public void InvokeRepeating(string method, float time, float repeatRate) => Engine.Invoke(this, method, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }
		public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
		/// <summary>
		/// Multiplies scales per axis and ignores rotation, so it differs from Unity's lossyScale
		/// when a rotated parent has non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public Transform parent
		{
			get => _parent;
			set
			{
				// Keeps the world pose, as Unity does.
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				_parent?._children.Remove(this);
				_parent = value;
				_parent?._children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				_localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
		}
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
		public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// A settable field in this stub, unlike Unity, where rect is read-only and computed from
		/// anchors and size.
		/// </summary>
		public Rect rect;
	}
}
