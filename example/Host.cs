// The example host: does Unity's part for the game's scripts. It starts the Splash scene, builds each scene
// that the game loads (Scenes.cs), and turns typed lines into a player's taps, keys, joystick and swipes.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class Host
{
	public Host(TextWriter output)
	{
		Engine.Reset();
		Engine.Out = output;
		CrossPlatformInputManager.Reset();
		Engine.SceneBuilder = Scenes.Build;
		// The project's physics setting: shots and line checks meet bodies, not the enemies' alert triggers.
		Physics.queriesHitTriggers = false;
	}

	public void Start() => Engine.LoadScene("Splash");

	public static void Main()
	{
		Host host = new Host(Console.Out);
		host.Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			host.Run(line);
		}
	}

	/// <summary>Runs one command line.</summary>
	public void Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		string rest(int from) => string.Join(" ", words.Skip(from));
		switch (words[0])
		{
			case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
				for (int i = 0; i < Math.Round(seconds * 60) && !Engine.QuitRequested; i++) Engine.Frame();
				break;
			case "tap" when words.Length >= 3:
				Tap(words[1], words[2], words.Length > 3 ? rest(3) : null);
				break;
			case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
				Input.Hold(key);
				Engine.Frame();
				break;
			case "axis" when words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
				CrossPlatformInputManager.SetAxis(words[1], value);
				break;
			case "down" when words.Length == 2:
				Pointer(words[1], new PointerEventData(), "OnPointerDown", "OnBeginDrag");
				break;
			case "drag" when words.Length == 4 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
				&& float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy):
				Pointer(words[1], new PointerEventData { delta = new Vector2(dx, dy) }, "OnDrag");
				break;
			case "up" when words.Length == 2:
				Pointer(words[1], new PointerEventData(), "OnEndDrag", "OnPointerUp");
				break;
			case "show":
				foreach (GameObject root in Engine.SceneObjects.Where(g => g.transform.parent == null && g.activeSelf)) Show(root, 0);
				break;
			case "prefs":
				foreach (string pref in PlayerPrefs.Lines) Engine.Log(pref);
				break;
			case "quit":
				Engine.QuitRequested = true;
				break;
			default:
				Engine.Log("unknown command: " + line.Trim());
				break;
		}
	}

	/// <summary>The scene's object of that name, an active one first.</summary>
	public static GameObject Find(string name) =>
		Engine.SceneObjects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

	/// <summary>What a button's OnClick does: calls the method on the object's components.</summary>
	void Tap(string objectName, string method, string argument)
	{
		GameObject target = Find(objectName);
		if (target == null) { Engine.Log("no object " + objectName); return; }
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = behaviour.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
			if (m == null) continue;
			if (argument == null) { Engine.Send(behaviour, method); return; }
			Type type = m.GetParameters()[0].ParameterType;
			object value = argument;
			if (type == typeof(GameObject))
			{
				value = Find(argument);
				if (value == null) { Engine.Log("no object " + argument); return; }
			}
			else if (type != typeof(string)) value = Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
			Engine.Send(behaviour, method, value);
			return;
		}
		Engine.Log("no method " + method + " on " + objectName);
	}

	/// <summary>A finger on the object: sends the pointer and drag events to its handlers.</summary>
	void Pointer(string objectName, PointerEventData data, params string[] events)
	{
		GameObject target = Find(objectName);
		if (target == null) { Engine.Log("no object " + objectName); return; }
		foreach (string e in events)
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
				Engine.Send(behaviour, e, data);
	}

	static void Show(GameObject g, int depth)
	{
		Vector3 p = g.transform.position;
		string text = g.GetComponent<UnityEngine.UI.Text>()?.text;
		Engine.Log(new string(' ', depth * 2) + g.name + " " + p + (text == null ? "" : " \"" + text + "\""));
		for (int i = 0; i < g.transform.childCount; i++)
			if (g.transform.GetChild(i).gameObject.activeSelf) Show(g.transform.GetChild(i).gameObject, depth + 1);
	}
}
