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
}
