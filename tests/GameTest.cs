using System;
using System.IO;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game from the start on a device of its own: a fresh data folder, nothing installed.
public abstract class GameTest : IDisposable
{
	private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", null);
		Engine.Reset();
	}

	// A script's exception is caught and printed by the engine; a run that printed one fails.
	public void Dispose()
	{
		string exception = Engine.Lines.Find(line => line.StartsWith("[Exception]"));
		Engine.Reset();
		if (Directory.Exists(dataPath)) {
			Directory.Delete(dataPath, true);
		}
		Assert.Null(exception);
	}

	protected static void Boot()
	{
		Scenes.Boot();
		Run("frames 2");
	}

	// Quits, forgets the run and starts the game again on the same device.
	protected static void Restart()
	{
		Run("quit");
		Engine.Reset();
		Boot();
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) {
			Program.Run(command);
		}
	}

	protected static int Count(string text)
	{
		return Engine.Lines.FindAll(line => line.Contains(text)).Count;
	}

	protected static bool Printed(string text)
	{
		return Count(text) > 0;
	}

	protected static T Find<T>(string name)
	{
		return Engine.Find(name).GetComponent<T>();
	}

	protected static int GetPref(string key)
	{
		return SecurePlayerPrefs.GetInt(key, 0, PasswordManager.tableName);
	}

	protected static void SetPref(string key, int value)
	{
		SecurePlayerPrefs.SetInt(key, value, PasswordManager.tableName);
	}
}
