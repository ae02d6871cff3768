// The start: loads the first scene (or the one named on the command line), then runs the frame
// loop on the commands read from standard input, one a line, and exits at the end of input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main(string[] args) {
		// Host events go to standard output, so every log line, each scene load (as "scene
		// <name>") and each shown label becomes a line that a driving script can read back.
		Host.Logged += Console.WriteLine;
		Host.SceneLoaded += name => Console.WriteLine("scene " + name);
		Host.LabelShown += Console.WriteLine;
		// Both flags are set before Boot, so the first scene's scripts already see the platform
		// chosen by --phone or --desktop.
		Application.isMobilePlatform = args.Contains("--phone");
		Manager.isDesktop = args.Contains("--desktop");
		// The scene is the first argument that does not start with "--"; with none, Logo is used.
		Scenes.Boot(args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Logo");
		string line;
		while((line = Console.ReadLine()) != null) Commands.Run(line);
	}
}

public static class Commands {
	/// <summary>
	/// Parsed with the invariant culture, so "0.5" reads the same on any locale; a malformed number
	/// throws out of Run.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Seconds become whole frames of Host.Step, rounded, with at least one; if Host.Step were
	/// 0.02, then 0.1 s gives 5 frames and 0 gives 1.
	/// </summary>
	static void Frames(float seconds) {
		var count = Math.Max(1, (int)Math.Round(seconds / Host.Step));
		for(var i = 0; i < count; i++) Host.Update();
	}

	/// <summary>
	/// Replaces the touch list with finger 0 alone in the given phase, so every frame run here sees
	/// exactly that one touch.
	/// </summary>
	static void Finger(Vector2 position, TouchPhase phase, float seconds = 0) {
		Host.touches = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
		Frames(seconds);
	}

	public static void Run(string line) {
		// rest is the trimmed text after the command word, used whole by click and type, so names
		// and text may contain spaces.
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return;
		var rest = line.Trim().Substring(words[0].Length).Trim();
		switch(words[0]) {
			case "wait":
				Frames(Number(words[1]));
				break;
			case "hold":
			case "press":
				// Key names parse case-insensitively into KeyCode. hold keeps the key down for the
				// given seconds and press for one frame; press then runs one more frame with the
				// key up, so the release is seen.
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
				Host.keys.Add(key);
				Frames(words[0] == "hold" ? Number(words[2]) : 0);
				Host.keys.Remove(key);
				if(words[0] == "press") Frames(0);
				break;
			case "click":
				// A missing object, or one without a Button, only prints a message; one frame runs
				// either way.
				var button = GameObject.Find(rest)?.GetComponent<Button>();
				if(button == null) Console.WriteLine("no button " + rest);
				else button.Click();
				Frames(0);
				break;
			case "mouse":
				Host.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
				// The button stays held at that position for the optional seconds, or for one
				// frame when they are absent, then one more frame runs with it released.
				Host.mouseHeld = true;
				Frames(words.Length > 3 ? Number(words[3]) : 0);
				Host.mouseHeld = false;
				Frames(0);
				break;
			case "look":
				// One frame of mouse movement by (dx, dy), with the pointer moved by the same
				// amount.
				Host.mouseDelta = new Vector2(Number(words[1]), Number(words[2]));
				Host.mousePosition += (Vector3)Host.mouseDelta;
				Frames(0);
				break;
			case "touch":
			case "drag":
				// Began at the first point; drag then adds a Moved frame at the second point, and
				// at is updated so the later phases stay there.
				var at = new Vector2(Number(words[1]), Number(words[2]));
				Finger(at, TouchPhase.Began);
				if(words[0] == "drag") Finger(at = new Vector2(Number(words[3]), Number(words[4])), TouchPhase.Moved);
				// held is the index of the optional hold seconds: 3 for "touch x y s", 5 for "drag
				// x1 y1 x2 y2 s"; after Ended the list is emptied so later frames see no finger.
				var held = words[0] == "drag" ? 5 : 3;
				if(words.Length > held) Finger(at, TouchPhase.Stationary, Number(words[held]));
				Finger(at, TouchPhase.Ended);
				Host.touches = new Touch[0];
				break;
			case "type":
				// When TouchScreenKeyboard.Type returns false, the text is given for one frame as
				// inputString and then confirmed with a Return press; otherwise only one frame
				// runs.
				if(!TouchScreenKeyboard.Type(rest)) {
					Host.inputString = rest;
					Frames(0);
					Run("press Return");
				} else Frames(0);
				break;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
		}
	}
}
