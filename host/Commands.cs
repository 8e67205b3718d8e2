/*
 * Parses one line of input into a lower-cased command word and a trimmed argument, then hands it
 * to View, FingerGestures, GUI, AndroidDialog or Engine. Commands that drive the game end in
 * Settle, which runs InputFrames, keeps stepping frames while a gesture is busy, and then reports
 * new engine errors. Errors keeps a static index into Engine.errors, so each error is reported
 * once across all commands. Only the quit command sets quit, which the caller's input loop checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's commands: the player's touches, clicks and answers, the view of the scene, and time.
/// After each input a few frames run.
/// </summary>
public class Commands
{
	/// <summary>The time run after each input.</summary>
	public const float InputFrames = 0.5f;

	public const string Help =
		"look              what the screen shows: state, texts, tappable objects, roof, branches, pop-ups, dialogs, store, food, sounds\n" +
		"tap NAME          tap an object by its name (tap with no name taps empty space)\n" +
		"drag FROM TO      drag from one object to another (TO may be 'none')\n" +
		"scroll DY         drag on empty space by DY (positive scrolls up)\n" +
		"gui LABEL         click an on-screen debug button by its label\n" +
		"answer BUTTON     answer an open native dialog by its button's label\n" +
		"wait SECONDS      let time pass\n" +
		"help              this list\n" +
		"quit              leave";

	public bool quit { get; private set; }

	public string Execute(string line)
	{
		// A count of 2 keeps everything after the first word as one argument, so "drag Cat Nest"
		// gives "drag" and "Cat Nest"; the remainder is trimmed again below in case extra spaces
		// separate it from the command.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return string.Empty;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		// Only the command word is case-insensitive; object names, labels and button texts keep
		// their case.
		switch (words[0].ToLowerInvariant())
		{
		case "look":
			return View.Look();
		case "tap":
			return Tap(arg);
		case "drag":
			return Drag(arg);
		case "scroll":
			float dy;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
				return "scroll needs a number";
			// A scroll is a drag with no start or end object, from the origin to (0, dy).
			FingerGestures.Drag(null, Vector3.zero, new Vector2(0, dy), null);
			return Settle();
		case "gui":
			GUI.Click(arg);
			return Settle();
		case "answer":
			// Iterates over a copy of the open dialogs, and the first dialog that accepts the
			// label ends the search.
			foreach (AndroidDialog dialog in AndroidDialog.open.ToArray())
				if (dialog.Answer(arg))
					return Settle();
			return "no open dialog has a button '" + arg + "'";
		case "wait":
			float seconds;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
				return "wait needs a number of seconds";
			// Runs exactly the requested time, without Settle's wait for gestures; zero is
			// accepted and negative values are rejected above.
			Engine.Run(seconds);
			return Errors();
		case "help":
			return Help;
		case "quit":
			quit = true;
			return string.Empty;
		default:
			return "unknown command '" + words[0] + "' (help lists them)";
		}
	}

	string Tap(string name)
	{
		GameObject target = null;
		if (name != string.Empty)
		{
			// An unknown name returns before any frame runs; an empty name keeps target null and
			// taps empty space.
			target = Find(name);
			if (target == null)
				return "no object named '" + name + "'";
		}
		// A touch reaches only what is on screen.
		string note = target != null && (!View.Visible(target) || FingerGestures.Pick(target) == null) ? name + " is not tappable here: the tap lands on nothing\n" : string.Empty;
		// An off-screen or unpickable target still produces a tap, but on nothing, and frames
		// still run after it.
		FingerGestures.Tap(note == string.Empty ? target : null);
		return note + Settle();
	}

	string Drag(string arg)
	{
		string[] names = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (names.Length != 2)
			return "drag needs FROM and TO";
		GameObject from = Find(names[0]);
		GameObject to = names[1] == "none" ? null : Find(names[1]);
		if (from == null || (to == null && names[1] != "none"))
			return "no object named '" + (from == null ? names[0] : names[1]) + "'";
		if (!View.Visible(from) || (to != null && !View.Visible(to)))
			return "not on screen: " + (!View.Visible(from) ? names[0] : names[1]);
		// With TO as "none", the drag ends 250 units below FROM, so FROM at (100, 0, 0) ends at
		// (100, -250, 0).
		Vector3 end = to != null ? to.transform.position : from.transform.position + new Vector3(0, -250, 0);
		FingerGestures.Drag(from, from.transform.position, end, to);
		return Settle();
	}

	/// <summary>An active object of the scene by name, or by the name of its clone.</summary>
	public static GameObject Find(string name)
	{
		// Falls back to the "(Clone)" suffix that instantiated copies carry, so "Cat" also finds
		// "Cat(Clone)".
		return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
	}

	string Settle()
	{
		Engine.Run(InputFrames);
		// Extra single frame steps let a gesture finish, so the reply describes its outcome.
		while (FingerGestures.busy)
			Engine.Run(Engine.FrameStep);
		return Errors();
	}

	/// <summary>
	/// Index of the first entry in Engine.errors that has not been reported yet.
	/// </summary>
	static int shownErrors;

	/// <summary>Errors the game raised since the last command, as the engine's console shows them.</summary>
	static string Errors()
	{
		// If the error list has shrunk, counting starts again from its first entry.
		if (Engine.errors.Count < shownErrors)
			shownErrors = 0;
		StringBuilder sb = new StringBuilder();
		for (; shownErrors < Engine.errors.Count; shownErrors++)
			sb.AppendLine("error: " + Engine.errors[shownErrors].Split('\n')[0]);
		if (Engine.quitRequested)
			sb.AppendLine("the game quit");
		return sb.ToString().TrimEnd();
	}
}
