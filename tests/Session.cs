using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the example host, its output kept.</summary>
public class Session
{
	public readonly StringWriter Output = new StringWriter();
	public readonly Host Host;

	public Session() { Host = new Host(Output); }

	public Session Run(params string[] lines)
	{
		foreach (string line in lines) Host.Run(line);
		return this;
	}

	/// <summary>Saved prefs, as an earlier run would have left them.</summary>
	public Session Prefs(params (string key, object value)[] prefs)
	{
		foreach ((string key, object value) in prefs)
			if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetFloat(key, (float)value);
		return this;
	}

	/// <summary>Plays on until the condition holds, for at most the given seconds.</summary>
	public Session Until(System.Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.05f) Run("wait 0.05");
		return this;
	}

	/// <summary>Loads a scene as Application.LoadLevel does and lets it start.</summary>
	public Session Open(string scene)
	{
		Engine.LoadScene(scene);
		return Run("wait 0.1");
	}

	public string Log => Output.ToString();
	public GameObject Find(string name) => Host.Find(name);
	public T Get<T>(string name) => Find(name).GetComponent<T>();
	public string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
	public bool Active(string name) => Find(name).activeSelf;
	public bool In(string name, string state) => Get<Animator>(name).GetCurrentAnimatorStateInfo(0).IsName(state);
	public int Count(string text) => System.Text.RegularExpressions.Regex.Matches(Log, System.Text.RegularExpressions.Regex.Escape(text)).Count;
}
