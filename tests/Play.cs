using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the example does: a fresh start at a scene, then typed command lines.
/// </summary>
static class Play
{
	public static void Start(string scene)
	{
		Scenes.Register();
		Run(() => Engine.Start(scene));
	}

	/// <summary>Runs the lines and returns what they printed.</summary>
	public static string Run(params string[] lines)
	{
		return Run(() =>
		{
			foreach (string line in lines) Commands.Run(line);
		});
	}

	static string Run(System.Action action)
	{
		TextWriter console = System.Console.Out;
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			System.Console.SetOut(console);
		}
		return output.ToString();
	}

	public static T Get<T>(string path) where T : Component
	{
		return Commands.Find(path).GetComponent<T>();
	}

	public static bool Shown(string path)
	{
		return Commands.Find(path).activeInHierarchy;
	}

	public static int Count(string name)
	{
		int count = 0;
		foreach (GameObject root in Engine.Roots)
		{
			if (root.name == name) count++;
		}
		return count;
	}
}
