// The host's part: Unity's player for a console — loads the first scene, runs frames and turns typed commands into time, taps, keys and touches.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const string Help = "commands: wait SECONDS | click NAME | key KEYCODE [SECONDS] | axis NAME VALUE | drag DX | enter NAME | exit NAME | hit NAME | move X Y Z | screen | quit";

	public static int Main(string[] args)
	{
		// The prefs file is placed next to the program and set before any scene is registered or
		// loaded, so every read and the final Save use this one path.
		PlayerPrefs.path = Path.Combine(AppContext.BaseDirectory, "game.prefs");
		Scenes.Register();
		Application.LoadLevel(0);
		// Host.Frame is called once before any input is read, so the first command acts on the
		// scene as it stands after that frame.
		Host.Frame();

		// When input comes from a file or pipe, the help and prompt are left out and each command
		// is echoed after "> ", so the output reads as a transcript of the script.
		bool echo = Console.IsInputRedirected;
		if (!echo) Console.WriteLine(Help);
		while (!Application.quitRequested)
		{
			if (!echo) Console.Write("> ");
			string line = Console.ReadLine();
			// A null line means input has ended. The loop exits and execution still reaches the
			// save below.
			if (line == null) break;
			line = line.Trim();
			// Blank lines and lines starting with "#" are skipped before the echo, so scripts can
			// hold comments that never appear in the output.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (echo) Console.WriteLine("> " + line);
			if (!Run(line)) break;
		}
		// Like Unity's player, which writes PlayerPrefs when the game quits: on quit, at the end of the input, or when the game quits itself.
		PlayerPrefs.Save();
		// This message is printed only when the game itself asked to quit. It is not printed for
		// the quit command or for the end of input.
		if (Application.quitRequested) Console.WriteLine("The game quit.");
		return 0;
	}

	// Runs one command; false for quit.
	static bool Run(string line)
	{
		// Splitting with a null separator array breaks on any whitespace, and empty entries are
		// dropped. Main skips blank lines, so part[0] always exists here.
		string[] part = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string command = part[0].ToLowerInvariant();
		// rest is everything after the first word, with its inner spaces kept, so "click btn play"
		// gives the name "btn play" while part holds the single words.
		string rest = line.Substring(part[0].Length).Trim();
		string problem = null;
		try
		{
			switch (command)
			{
				case "wait":
					// Each case sets problem rather than printing. The single print after the
					// switch then reports a usage line, a failed lookup or an error the same way.
					if (part.Length != 2 || !Number(part[1], out float seconds)) problem = "usage: wait SECONDS";
					else Host.Wait(seconds);
					break;
				case "click":
					if (rest.Length == 0) problem = "usage: click NAME";
					else if (!Host.Click(rest)) problem = "no active object named " + rest;
					break;
				case "key":
					// Enum.TryParse also accepts numeric strings and ignores case, so "escape"
					// works. IsDefined then rejects a number such as "9999" that names no KeyCode.
					if (part.Length < 2 || !Enum.TryParse(part[1], true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key)) problem = "usage: key KEYCODE [SECONDS] (Escape, U)";
					else if (part.Length == 3 && Number(part[2], out float hold)) Host.Key(key, hold);
					else Host.Key(key);
					break;
				case "axis":
					if (part.Length != 3 || !Number(part[2], out float value)) problem = "usage: axis NAME VALUE (Horizontal, Vertical, Jump)";
					else Host.Axis(part[1], value);
					break;
				case "drag":
					if (part.Length != 2 || !Number(part[1], out float dx)) problem = "usage: drag DX (pixels; the camera orbits)";
					else Host.Drag(dx);
					break;
				// These Host calls return a problem message, or null when nothing went wrong, so
				// their result is stored straight into problem.
				case "enter": problem = rest.Length == 0 ? "usage: enter NAME" : Host.Enter(rest); break;
				case "exit": problem = rest.Length == 0 ? "usage: exit NAME" : Host.Exit(rest); break;
				case "hit": problem = rest.Length == 0 ? "usage: hit NAME" : Host.Hit(rest); break;
				case "move":
					if (part.Length != 4 || !Number(part[1], out float x) || !Number(part[2], out float y) || !Number(part[3], out float z)) problem = "usage: move X Y Z";
					else problem = Host.Move(x, y, z);
					break;
				case "screen": Console.WriteLine(Host.Screen()); break;
				case "quit": return false;
				default: problem = Help; break;
			}
		}
		catch (Exception e) { problem = "error: " + e; }
		if (problem != null) Console.WriteLine(problem);
		return true;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same on every system locale. NumberStyles.Float
	/// allows a sign, a decimal point, an exponent and surrounding whitespace, but not thousands
	/// separators.
	/// </summary>
	static bool Number(string s, out float value) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value); }
}
