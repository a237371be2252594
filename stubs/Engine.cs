// Stand-in for Unity's engine services: Time, Input, KeyCode, Screen, Application, AsyncOperation, Debug, Random and the attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Game time: each PlayerLoop.Step is one frame of 1/60 s.
	public static class Time
	{
		internal const float Frame = 1f / 60f;
		internal static double realTime, gameTime;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return Frame * timeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get { return (float)realTime; } }

		internal static void Advance ()
		{
			realTime += Frame;
			gameTime += deltaTime;
		}

		internal static void Reset ()
		{
			realTime = gameTime = 0.0;
			timeScale = 1f;
		}
	}

	public enum KeyCode
	{
		Escape,
	}

	// Set by PlayerLoop.SetMouse and PlayerLoop.PressKey; edges last for one Step.
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, down, up;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton (int button) { return held; }
		public static bool GetMouseButtonDown (int button) { return down; }
		public static bool GetMouseButtonUp (int button) { return up; }
		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }

		internal static void ClearEdges ()
		{
			down = up = false;
			keysDown.Clear ();
		}
	}

	// Pixels; the host or a test may set other sizes.
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static void Quit () { PlayerLoop.quitCalled = true; }

		// The scene is built at the end of a Step once allowSceneActivation is true.
		public static AsyncOperation LoadLevelAsync (string levelName)
		{
			return PlayerLoop.QueueLoad (levelName);
		}
	}

	public class AsyncOperation
	{
		internal string scene;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}

	// Lines go to Debug.lines; the host prints and clears them.
	public static class Debug
	{
		public static List<string> lines = new List<string> ();

		public static void Log (object message) { lines.Add (message.ToString ()); }
		public static void LogError (object message) { lines.Add ("Error: " + message); }

		public static void LogException (Exception e)
		{
			string at = e.TargetSite == null ? "" : " (at " + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name + ")";
			lines.Add ("Exception: " + e.GetType ().Name + ": " + e.Message + at);
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random ();

		public static int seed { set { rng = new System.Random (value); } }

		// The top is never returned.
		public static int Range (int min, int max) { return rng.Next (min, max); }
	}

	public class HideInInspector : Attribute { }

	public class ExecuteInEditMode : Attribute { }

	public class SerializeField : Attribute { }
}
