using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player on a fresh save folder, as a phone on first install.
public static class Play
{
	public static void Fresh(string systemLanguage = "English")
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", systemLanguage);
		Session.Start();
	}

	// Runs a player command and fails on any exception the game logged.
	public static string Do(string command)
	{
		string output = Session.Do(command);
		Assert.DoesNotContain("exception:", output);
		return output;
	}

	public static T Find<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
}
