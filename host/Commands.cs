// The typed commands: what the player does, in screen pixels (origin bottom left) and game seconds.
using System;
using System.Globalization;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Returned for an unknown verb, a missing argument or a number that will not parse, since all
	/// three reach the end of Do.
	/// </summary>
	const string Usage = "commands: wait S | click X Y | drag X1 Y1 X2 Y2 | tap NAME | key NAME | pause | dialog positive|neutral|negative | show";

	public static string Run (string line)
	{
		// Null separators split on any whitespace and RemoveEmptyEntries drops the gaps, so "
		// click 10  20 " gives three words; a blank line gives none, skips Do and only renders the
		// screen.
		string[] a = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string note = a.Length == 0 ? null : Do (a);
		string screen = HostScreen.Render ();
		return note == null ? screen : note + "\n" + screen;
	}

	static float N (string s)
	{
		// InvariantCulture makes "1.5" parse the same on any locale; text that is not a number
		// throws FormatException, which Do turns into the usage line.
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	// Runs one command; returns a note for the screen, or null.
	static string Do (string[] a)
	{
		try {
			switch (a [0].ToLowerInvariant ()) {
			case "wait":
				PlayerLoop.Wait (N (a [1]));
				return null;
			case "click":
				Press (N (a [1]), N (a [2]));
				Release (N (a [1]), N (a [2]));
				return null;
			case "drag":
				float x1 = N (a [1]), y1 = N (a [2]), x2 = N (a [3]), y2 = N (a [4]);
				Press (x1, y1);
				// Five equal steps with the button held, one frame each: from (0,0) to (100,50)
				// the mouse visits (20,10), (40,20) and so on up to (100,50), then is released
				// there.
				for (int i = 1; i <= 5; i++) {
					PlayerLoop.SetMouse (x1 + (x2 - x1) * i / 5f, y1 + (y2 - y1) * i / 5f, true);
					PlayerLoop.Step ();
				}
				Release (x2, y2);
				return null;
			case "tap":
				// The rest of the line is rejoined with single spaces, so object names that
				// contain spaces can be typed.
				string name = string.Join (" ", a, 1, a.Length - 1);
				GameObject target = GameObject.Find (name);
				if (target == null) {
					return "no active object named " + name;
				}
				target.SendMessage ("OnClick");
				PlayerLoop.Step ();
				return null;
			case "key":
				KeyCode key;
				if (!Enum.TryParse (a [1], true, out key)) {
					return "unknown key " + a [1];
				}
				PlayerLoop.PressKey (key);
				PlayerLoop.Step ();
				return null;
			case "pause":
				PlayerLoop.Pause ();
				return null;
			case "dialog":
				bool pressed = AndroidDevice.Press (a [1].ToLowerInvariant ());
				PlayerLoop.Step ();
				return pressed ? null : "no dialog open (or no such button)";
			case "show":
				return null;
			}
		} catch (IndexOutOfRangeException) {
		} catch (FormatException) {
		}
		return Usage;
	}

	static void Press (float x, float y)
	{
		PlayerLoop.SetMouse (x, y, true);
		PlayerLoop.Step ();
	}

	static void Release (float x, float y)
	{
		PlayerLoop.SetMouse (x, y, false);
		PlayerLoop.Step (3);
	}
}
