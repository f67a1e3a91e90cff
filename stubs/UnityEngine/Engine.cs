// Stand-in for the Unity player itself: the scene's objects, the messages Unity sends by name (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, ...), Invoke, Destroy, Instantiate's cloning and scene
// loading. The host (example/) builds scenes and steps frames through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Where the game's log lines, sounds and other device output go.</summary>
		public static TextWriter Out = Console.Out;
		/// <summary>The host's scene builder: builds the named scene and says whether it knows it.</summary>
		public static Func<string, bool> SceneBuilder;
		public static string SceneName;
		public static bool QuitRequested;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<(MonoBehaviour target, string method, float time, float repeat)> _invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object target, float time)> _destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static string _pendingScene;
		static int _hold;
		static float _fixedTime;

		public static void Log(string line) => Out.WriteLine(line);

		/// <summary>Clears everything a run keeps: the scene, time, input, saved prefs and the random seed.</summary>
		public static void Reset()
		{
			Unload();
			Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0; _fixedTime = 0;
			_pendingScene = null; SceneName = null; QuitRequested = false;
			PlayerPrefs.DeleteAll();
			Input.Release();
			AudioListener.volume = 1;
			Cursor.visible = true;
			Random.InitState(0);
			Physics.Reset();
		}

		public static IEnumerable<GameObject> SceneObjects => Objects.Where(g => !g._destroyed);

		internal static void Register(GameObject g) => Objects.Add(g);

		/// <summary>Takes a built object tree out of the scene, as a prefab asset that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject root)
		{
			foreach (GameObject g in Tree(root)) { g._asset = true; Objects.Remove(g); _behaviours.RemoveAll(b => b.gameObject == g); }
			return root;
		}

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform._children.ToList())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b)
			{
				_behaviours.Add(b);
				if (_hold == 0 && b.gameObject.activeInHierarchy) Wake(b);
			}
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b._awoken) { b._awoken = true; Send(b, "Awake"); }
			if (!b._enabled && b.gameObject.activeInHierarchy) { b._enabled = true; Send(b, "OnEnable"); }
		}

		/// <summary>Sends Awake and OnEnable to the object and its children that are now active.</summary>
		internal static void Activate(GameObject g)
		{
			if (_hold > 0 || !g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g._components.OfType<MonoBehaviour>().ToList())
				if (g.activeInHierarchy) Wake(b);
			foreach (Transform child in g.transform._children.ToList())
				if (child.gameObject._activeSelf) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject g)
		{
			if (_hold > 0) return;
			foreach (GameObject o in Tree(g))
			{
				foreach (Renderer r in o._components.OfType<Renderer>()) Camera.Hide(r);
				foreach (MonoBehaviour b in o._components.OfType<MonoBehaviour>().ToList())
					if (b._enabled) { b._enabled = false; Send(b, "OnDisable"); }
			}
		}

		internal static void Destroy(Object o)
		{
			if (o == null) return;
			if (o is Component c)
			{
				c._destroyed = true;
				c.gameObject._components.Remove(c);
				if (c is MonoBehaviour b) { if (b._enabled) { b._enabled = false; Send(b, "OnDisable"); } Drop(b); }
				return;
			}
			GameObject g = (GameObject)o;
			bool wasActive = g.activeInHierarchy;
			List<GameObject> tree = Tree(g).ToList();
			foreach (GameObject t in tree) t._destroyed = true;
			if (wasActive)
				foreach (GameObject t in tree)
				{
					foreach (Renderer r in t._components.OfType<Renderer>()) Camera.Hide(r);
					foreach (MonoBehaviour b in t._components.OfType<MonoBehaviour>().ToList())
						if (b._enabled) { b._enabled = false; Send(b, "OnDisable"); }
				}
			foreach (GameObject t in tree)
			{
				foreach (Component k in t._components) { k._destroyed = true; if (k is MonoBehaviour b) Drop(b); }
				Objects.Remove(t);
			}
			g.transform._parent?._children.Remove(g.transform);
		}

		static void Drop(MonoBehaviour b)
		{
			_behaviours.Remove(b);
			_invokes.RemoveAll(i => i.target == b);
		}

		internal static void DestroyLater(Object o, float seconds) => _destroys.Add((o, Time.time + seconds));

		internal static void Invoke(MonoBehaviour b, string method, float time, float repeat) => _invokes.Add((b, method, Time.time + time, repeat));
		internal static void CancelInvoke(MonoBehaviour b, string method) => _invokes.RemoveAll(i => i.target == b && (method == null || i.method == method));

		/// <summary>Calls the named method, public or private, if the behaviour has one, as Unity's messages do.
		/// An exception is written out and the game goes on.</summary>
		public static void Send(object target, string method, params object[] args)
		{
			Type type = target.GetType();
			if (!_methods.TryGetValue((type, method), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == method && x.GetParameters().Length <= Math.Max(args.Length, 0))
						.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				_methods[(type, method)] = m;
			}
			if (m != null) Try(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : args), type.Name + "." + method);
		}

		/// <summary>Runs game code; an exception is written out, as Unity's console shows it, and the game goes on.</summary>
		internal static void Try(Action action, string where)
		{
			try { action(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException) e = e.InnerException;
				Log(e.GetType().Name + ": " + e.Message + " (" + where + ")");
				string at = e.StackTrace?.Split('\n').FirstOrDefault();
				if (at != null) Log("  " + at.Trim());
			}
		}

		/// <summary>Copies a game object tree as Instantiate does; references into the tree point at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			_hold++;
			GameObject root = CloneTree(original, null, map, pairs);
			root.name = original.name + "(Clone)";
			foreach ((Component from, Component to) in pairs) Serializer.CopyFields(from, to, map);
			_hold--;
			return root;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, _activeSelf = original._activeSelf };
			foreach (Component c in original._components)
			{
				Component k = c is Transform && c.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(c.GetType());
				map[c] = k;
				pairs.Add((c, k));
			}
			map[original] = copy;
			copy.transform._parent = parent;
			parent?._children.Add(copy.transform);
			foreach (Transform child in original.transform._children) CloneTree(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		/// <summary>Builds the named scene: the old scene's objects are disabled and destroyed first.</summary>
		public static void LoadScene(string name)
		{
			Unload();
			SceneName = name;
			_hold++;
			bool known = SceneBuilder != null && SceneBuilder(name);
			_hold--;
			if (!known) { Log("Scene \"" + name + "\" is not built yet."); return; }
			foreach (GameObject g in Objects.Where(g => g.transform.parent == null).ToList()) Activate(g);
		}

		static void Unload()
		{
			foreach (GameObject g in Objects.Where(g => g.transform.parent == null).ToList()) Destroy(g);
			Objects.Clear(); _behaviours.Clear(); _invokes.Clear(); _destroys.Clear();
		}

		internal static void RequestScene(string name) => _pendingScene = name;

		/// <summary>One frame: Start, fixed steps with physics, Update, due invokes, animators, LateUpdate and
		/// visibility; a requested scene loads after it.</summary>
		public static void Frame()
		{
			float delta = 1f / 60 * Time.timeScale;
			Time.time += delta;
			Time.deltaTime = delta;
			for (bool started = true; started;)
			{
				started = false;
				foreach (MonoBehaviour b in _behaviours.ToList())
					if (!b._started && !b._destroyed && b.gameObject.activeInHierarchy) { b._started = true; started = true; Send(b, "Start"); }
			}
			while (_fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
			{
				_fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Live()) Send(b, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = delta;
			foreach (MonoBehaviour b in Live()) Send(b, "Update");
			RunInvokes();
			foreach (Animator a in Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Animator>()).ToList())
				if (a.gameObject.activeInHierarchy) a.Step(delta);
			foreach (MonoBehaviour b in Live()) Send(b, "LateUpdate");
			Camera.UpdateVisibility();
			Input.Release();
			if (_pendingScene != null) { string scene = _pendingScene; _pendingScene = null; LoadScene(scene); }
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (MonoBehaviour b in _behaviours.ToList())
				if (b._started && !b._destroyed && b.gameObject.activeInHierarchy) yield return b;
		}

		static void RunInvokes()
		{
			for (int guard = 0; guard < 1000; guard++)
			{
				int i = _invokes.FindIndex(x => x.time <= Time.time + 1e-6f);
				if (i < 0) break;
				var due = _invokes[i];
				_invokes.RemoveAt(i);
				if (due.repeat > 0) _invokes.Add((due.target, due.method, due.time + due.repeat, due.repeat));
				Send(due.target, due.method);
			}
			foreach (var d in _destroys.Where(d => d.time <= Time.time + 1e-6f).ToList()) { _destroys.Remove(d); Destroy(d.target); }
		}
	}
}
