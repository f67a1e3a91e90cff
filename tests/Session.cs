using System.IO;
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

	public string Log => Output.ToString();
}
