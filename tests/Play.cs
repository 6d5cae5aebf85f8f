using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the start does, and plays it by typed commands.</summary>
public static class Play
{
	/// <summary>A launch on the given PlayerPrefs file (a fresh one when none is given).</summary>
	public static Scene Launch(string prefs = null)
	{
		if (prefs == null)
		{
			prefs = Path.Combine(Path.GetTempPath(), "duel-" + Guid.NewGuid() + ".prefs");
		}
		Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
		Engine.Echo = false;
		Engine.Reset();
		Scene scene = Scene.Build();
		Engine.Step();
		return scene;
	}

	public static string Prefs { get { return Environment.GetEnvironmentVariable("GAME_PREFS"); } }

	public static string Do(params string[] lines) { return string.Concat(lines.Select(Commands.Run)); }

	/// <summary>Ends the program as the start does at the end of input.</summary>
	public static void Quit() { Commands.Quit(); }
}
