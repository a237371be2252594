// Stand-in for the Android device side behind AndroidJavaClass: records the calls, shows the dialog plug-in's dialog and presses its buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class AndroidDevice
{
	// "Class.method(arg1, arg2, ...)" per call; strings unquoted, null as null, bools as true/false.
	public static List<string> calls = new List<string> ();
	// The open dialog's openDialog arguments (13 strings), or null.
	public static string[] dialog;

	internal static void Call (string className, string method, object[] args)
	{
		calls.Add (className + "." + method + "(" + string.Join (", ", args.Select (Format)) + ")");
		switch (method) {
		case "openDialog":
			dialog = Array.ConvertAll (args, a => (string)a);
			break;
		case "closeDialog":
		case "closeAllDialog":
			dialog = null;
			break;
		}
	}

	// Presses "positive", "neutral" or "negative": closes the dialog, then sends the button's method with
	// the parameter to the GameObject of that name, as the native side's message to Unity does.
	public static bool Press (string button)
	{
		int index = Array.IndexOf (new[] { "positive", "neutral", "negative" }, button);
		if (dialog == null || index < 0) {
			return false;
		}
		string[] args = dialog;
		dialog = null;
		string objectName = args [3 + index * 3], method = args [4 + index * 3], parameter = args [12];
		if (!string.IsNullOrEmpty (method)) {
			GameObject receiver = GameObject.Find (objectName);
			if (receiver != null) {
				receiver.SendMessage (method, parameter);
			} else {
				Debug.Log ("AndroidDevice: no GameObject " + objectName + " for " + method);
			}
		}
		return true;
	}

	static string Format (object value)
	{
		if (value == null) return "null";
		if (value is bool) return (bool)value ? "true" : "false";
		IFormattable f = value as IFormattable;
		return f != null ? f.ToString (null, CultureInfo.InvariantCulture) : value.ToString ();
	}
}
