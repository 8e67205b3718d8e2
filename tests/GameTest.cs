using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the tests: a fresh engine and save folder for each test, and the host's scene and commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveFolder;
	protected Commands commands = new Commands();

	protected GameTest()
	{
		Engine.Reset();
		// The texts the tests read are the English ones, and the dates they write are the engine's, whatever the machine's language.
		CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		saveFolder = Path.Combine(Path.GetTempPath(), "cat-card-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
	}

	protected GameManager manager { get { return Scene.gameManager; } }
	protected CatGame game { get { return Scene.catGame; } }

	/// <summary>Starts the game as the host does, and waits for the loading to end.</summary>
	protected void StartGame(bool debug = false, bool tester = false)
	{
		Scene.Build(debug, tester);
		Engine.Run(1.6f);
	}

	/// <summary>Runs host commands, one a line, and returns the output of the last.</summary>
	protected string Do(params string[] lines)
	{
		string output = string.Empty;
		foreach (string line in lines)
			output = commands.Execute(line);
		return output;
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(saveFolder))
			Directory.Delete(saveFolder, true);
	}
}

/// <summary>Shortcuts to the game's objects, as a player finds them on screen.</summary>
public static class Find
{
	/// <summary>The first object of a game branch, by slot.</summary>
	public static GridObject First(CatBranch branch)
	{
		GridObject first = null;
		foreach (GridObject obj in branch.objects)
			if (first == null || obj.branchIndex < first.branchIndex)
				first = obj;
		return first;
	}
}
