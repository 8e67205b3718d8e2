using System;
using UnityEngine;

/// <summary>
/// The host: it does the engine's part for the game's scripts. It builds the scene, runs frames, and
/// reads the player's commands from standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		bool debug = Array.IndexOf(args, "--debug") >= 0;
		bool tester = Array.IndexOf(args, "--tester") >= 0;
		Scene.Build(debug, tester);
		Commands commands = new Commands();
		Engine.Run(0.1f);
		Console.WriteLine(View.Look());
		Engine.Run(1.5f);
		Console.WriteLine();
		Console.WriteLine(View.Look());
		Console.WriteLine("Type help for the commands.");

		string line;
		while (!commands.quit && !Engine.quitRequested)
		{
			if (!Console.IsInputRedirected)
				Console.Write("> ");
			if ((line = Console.ReadLine()) == null)
				break;
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			string output = commands.Execute(line);
			if (output != string.Empty)
				Console.WriteLine(output);
		}
		return 0;
	}
}
