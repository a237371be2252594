// Shared setup: each test gets a fresh PlayerPrefs folder, reset statics, the host's scenes, and helpers
// that play the game as the player does (taps, clicks and drags at the blocks' screen positions).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static readonly int port = Program.FreePort ();
	protected static readonly RankingServer server = new RankingServer (port);
	protected BlockManager bm;

	protected GameTest ()
	{
		PlayerLoop.dataPath = Path.Combine (Path.GetTempPath (), "gametest-" + Guid.NewGuid ().ToString ("N"));
		StageData.stageNumber = -1;
		StageModeManager.starData = null;
		Scenes.developScene = SceneManager.Scene.None;
		ExchangerPluginAndroid.isQuitOnShowNotPossible = null;
		RankingManager.serverUrl = "http://127.0.0.1:" + port + "/";
		UnityEngine.Random.seed = 1;
		UnityEngine.Screen.width = 720;
		UnityEngine.Screen.height = 1280;
		Culture ("en-US");
		AndroidDevice.calls.Clear ();
		AndroidDevice.dialog = null;
		lock (server.scores) {
			server.scores.Clear ();
		}
		Scenes.RegisterAll ();
	}

	public void Dispose ()
	{
		if (Directory.Exists (PlayerLoop.dataPath)) {
			Directory.Delete (PlayerLoop.dataPath, true);
		}
	}

	protected static void Culture (string name)
	{
		CultureInfo.CurrentCulture = new CultureInfo (name);
	}

	// Starts at Title, as the program does, then loads the scene through SceneManager2's fade.
	protected void Open (string scene)
	{
		PlayerLoop.LoadFirst ("Title");
		PlayerLoop.Wait (1.2f);
		if (scene != "Title") {
			SceneManager2.instance.Load (scene);
			PlayerLoop.Wait (1.2f);
			bm = Find<BlockManager> ();
		}
	}

	protected static T Find<T> () where T : Component
	{
		return PlayerLoop.objects.Select (o => o.GetComponent<T> ()).FirstOrDefault (c => c != null);
	}

	protected static void Tap (string name)
	{
		GameObject.Find (name).SendMessage ("OnClick");
		PlayerLoop.Step ();
	}

	protected static void NoExceptions ()
	{
		Assert.DoesNotContain (Debug.lines, l => l.StartsWith ("Exception:"));
	}

	protected static bool Called (string call)
	{
		return AndroidDevice.calls.Any (c => c.Contains (call));
	}

	// Colours by rows from the top: a digit sets a cell, anything else (or nothing) the background,
	// a checkerboard of colours 1 and 2, which has no run, no move and no colour 0.
	protected void Paint (params string[] rows)
	{
		for (int y = 0; y < 9; y++) {
			for (int x = 0; x < 9; x++) {
				string row = y < rows.Length ? rows [y] : "";
				bool digit = x < row.Length && char.IsDigit (row [x]);
				bm.blocks [y, x].ChangeBlockColor (digit ? row [x] - '0' : (x + y) % 2 + 1);
			}
		}
	}

	protected string Colours ()
	{
		return string.Join ("/", Enumerable.Range (0, 9).Select (y => string.Concat (Enumerable.Range (0, 9).Select (x => bm.blocks [y, x].blockColor))));
	}

	// Screen point of a cell, from the blocks' screen positions; fractions and cells off the board too.
	protected Vector3 Cell (float y, float x)
	{
		Vector3 o = Screen (0, 0);
		return o + (Screen (0, 1) - o) * x + (Screen (1, 0) - o) * y;
	}

	Vector3 Screen (int y, int x)
	{
		return bm.eyeCamera.WorldToScreenPoint (bm.blocks [y, x].transform.position);
	}

	protected void Click (float y, float x)
	{
		Vector3 p = Cell (y, x);
		PlayerLoop.SetMouse (p.x, p.y, true);
		PlayerLoop.Step ();
		PlayerLoop.SetMouse (p.x, p.y, false);
		PlayerLoop.Step ();
	}

	protected void Drag (float y1, float x1, float y2, float x2)
	{
		Vector3 a = Cell (y1, x1), b = Cell (y2, x2);
		PlayerLoop.SetMouse (a.x, a.y, true);
		PlayerLoop.Step ();
		for (int i = 1; i <= 3; i++) {
			PlayerLoop.SetMouse (a.x + (b.x - a.x) * i / 3, a.y + (b.y - a.y) * i / 3, true);
			PlayerLoop.Step ();
		}
		PlayerLoop.SetMouse (b.x, b.y, false);
		PlayerLoop.Step ();
	}

	protected static int Scores ()
	{
		lock (server.scores) {
			return server.scores.Count;
		}
	}

	// For work on other threads (the POST): steps frames until done, or 5 s of real time pass.
	protected static bool Until (Func<bool> done)
	{
		for (DateTime end = DateTime.Now.AddSeconds (5); !done () && DateTime.Now < end; Thread.Sleep (10)) {
			PlayerLoop.Step ();
		}
		return done ();
	}
}
