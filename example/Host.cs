// The example host: does Unity's part for the game's scripts. It starts the Splash scene, builds each scene
// that the game loads (Scenes.cs), and turns typed lines into a player's taps, keys, joystick and swipes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
				Engine.Log("cursor " + (Cursor.visible ? "shown" : "hidden") + ", volume " + AudioListener.volume.ToString("F2", CultureInfo.InvariantCulture)
					+ ", time scale " + Time.timeScale.ToString("F2", CultureInfo.InvariantCulture));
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

	/// <summary>What a finger on a button does: calls the method on the object's components, through one of the
	/// scene's buttons that carry the call while it can be pressed.</summary>
	void Tap(string objectName, string method, string argument)
	{
		GameObject target = Find(objectName);
		if (target == null) { Engine.Log("no object " + objectName); return; }
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = behaviour.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
			if (m == null) continue;
			object value = argument;
			Type type = argument == null ? null : m.GetParameters()[0].ParameterType;
			if (type == typeof(GameObject))
			{
				value = Find(argument);
				if (value == null) { Engine.Log("no object " + argument); return; }
			}
			else if (type != null && type != typeof(string))
			{
				try { value = Convert.ChangeType(argument, type, CultureInfo.InvariantCulture); }
				catch (Exception e) when (e is FormatException || e is OverflowException) { Engine.Log("not a " + type.Name + ": " + argument); return; }
			}
			OnClick[] buttons = Engine.SceneObjects.SelectMany(g => g.GetComponents<OnClick>()).Where(c => c._target == objectName && c._method == method).ToArray();
			if (buttons.Length > 0 && !buttons.Any(c => (c._argument == null || c._argument == argument) && c.gameObject.activeInHierarchy && c.GetComponent<Button>().interactable))
			{
				Engine.Log("the button is off: " + method + (argument == null ? "" : " " + argument));
				return;
			}
			if (argument == null) Engine.Send(behaviour, method); else Engine.Send(behaviour, method, value);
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

	/// <summary>One line an object: its name, position, what a player sees or hears of it where it isn't the
	/// default, and its text.</summary>
	static void Show(GameObject g, int depth)
	{
		Transform t = g.transform;
		List<string> seen = new List<string>();
		void see(bool shown, string what) { if (shown) seen.Add(what); }
		bool coloured(Color c) => c.ToString() != Color.white.ToString();
		string number(float f, string format) => f.ToString(format, CultureInfo.InvariantCulture);
		see(Quaternion.Angle(t.rotation, Quaternion.identity) > 0.01f, "rotation " + t.eulerAngles);
		see(t.lossyScale != Vector3.one, "scale " + t.lossyScale);
		see(g.GetComponent<Button>() is Button button && !button.interactable, "off");
		if (g.GetComponent<Image>() is Image image)
		{
			see(image.sprite != null, "sprite " + image.sprite?.name);
			see(coloured(image.color), "colour " + image.color);
			see(image.fillAmount != 1, "fill " + number(image.fillAmount, "F2"));
		}
		RawImage raw = g.GetComponent<RawImage>();
		GUITexture texture = g.GetComponent<GUITexture>();
		Material material = g.GetComponent<Renderer>()?.material;
		Camera camera = g.GetComponent<Camera>();
		string state = g.GetComponent<Animator>()?.currentStateName;
		see(raw != null && coloured(raw.color), "colour " + raw?.color);
		see(texture != null && coloured(texture.color), "colour " + texture?.color);
		see(material != null, "material " + material?.name);
		see(camera != null && camera.fieldOfView != 60, "field of view " + number(camera?.fieldOfView ?? 0, "F1"));
		see(state != null, "state " + state);
		foreach (AudioSource source in g.GetComponents<AudioSource>().Where(x => x.isPlaying))
			seen.Add("playing " + source.clip.name + " " + number(source.volume, "F2"));
		string text = g.GetComponent<Text>()?.text;
		Engine.Log(new string(' ', depth * 2) + g.name + " " + t.position + string.Concat(seen.Select(x => ", " + x)) + (text == null ? "" : " \"" + text + "\""));
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i).gameObject, depth + 1);
	}
}

/// <summary>A button's OnClick call as the scene holds it: the object, the method and its argument.</summary>
public class OnClick : MonoBehaviour
{
	public string _target, _method, _argument;
}
