// Scene flow (SceneManager2, LoadManager, TouchMessage), the ranking and the breathing's delay.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Appends the letter of each of its methods that a message reaches, so a test can read the order
/// of sent messages from log.
/// </summary>
public class Recorder : MonoBehaviour
{
	public string log = "";
	void A () { log += "A"; }
	void B () { log += "B"; }
}

public class FlowTests : GameTest
{
	[Fact]
	public void ASecondLoadDuringALoadIsIgnoredAndLoadWorksAgainAfterIt ()
	{
		Open ("Title");
		SceneManager2.instance.Load ("Classic");
		PlayerLoop.Step ();
		// This call arrives one frame into the first load, while that load is still under way, and
		// must be dropped.
		SceneManager2.instance.Load ("StageSelect");
		PlayerLoop.Wait (1.2f);
		Assert.Equal ("Classic", Application.loadedLevelName);
		SceneManager2.instance.Load ("StageSelect");
		PlayerLoop.Wait (1.2f);
		Assert.Equal ("StageSelect", Application.loadedLevelName);
		NoExceptions ();
	}

	[Fact]
	public void ASceneChangeFadesOutSwapsTheRootsAndFadesInOnRealTime ()
	{
		Open ("Title");
		LoadManager load = Find<LoadManager> ();
		// With timeScale 0 game time stands still, so only a fade driven by real time can pass the
		// checks below.
		Time.timeScale = 0;
		Global.scene.SceneChange (SceneManager.Scene.Ranking);
		PlayerLoop.Wait (0.25f);
		// Alpha near 0.5 at 0.25 s means the fade-out is half done and the old roots are still in
		// place.
		Assert.InRange (load.background.color.a, 0.4f, 0.6f);
		Assert.NotNull (GameObject.Find ("ClassicButton"));
		PlayerLoop.Wait (0.3f);
		Assert.Equal (LoadManager.Mode.FadeIn, load.mode);
		Assert.Null (GameObject.Find ("ClassicButton"));
		Assert.NotNull (GameObject.Find ("RankingManager"));
		Assert.Equal (SceneManager.Scene.Ranking, Global.scene.scene);
		PlayerLoop.Wait (0.6f);
		Assert.Equal (LoadManager.Mode.None, load.mode);
		Assert.False (load.gameObject.activeSelf);
		NoExceptions ();
	}

	/// <summary>
	/// With no next scene and nothing to reload, Classic stays and the recorder survives. A named
	/// scene, or a reload of the same one, destroys the recorder.
	/// </summary>
	[Theory]
	[InlineData (null, false, "Classic", false)]
	[InlineData ("StageSelect", false, "StageSelect", true)]
	[InlineData (null, true, "Classic", true)]
	public void ATouchSendsItsMessagesInOrderThenLoadsTheNextOrTheSameScene (string next, bool same, string scene, bool loaded)
	{
		Open ("Classic");
		Recorder rec = new GameObject ("Recorder").AddComponent<Recorder> ();
		TouchMessage touch = new GameObject ("Button").AddComponent<TouchMessage> ();
		// B goes in before A, so the log "BA" proves list order, not name order.
		touch.sendObjects.Add (new TouchMessage.SendObject { sendObject = rec.gameObject, methodName = "B" });
		touch.sendObjects.Add (new TouchMessage.SendObject { sendObject = rec.gameObject, methodName = "A" });
		touch.nextSceneName = next;
		touch.nextSceneSame = same;
		touch.SendMessage ("OnClick");
		Assert.Equal ("BA", rec.log);
		PlayerLoop.Wait (1.2f);
		Assert.Equal (scene, Application.loadedLevelName);
		// Unity's == on a destroyed object gives true, so this reads whether a scene load took the
		// recorder with it.
		Assert.Equal (loaded, rec == null);
		NoExceptions ();
	}

	[Fact]
	public void AScoreThatCannotBeSentIsLogged ()
	{
		// Port 1 on the local address should have no listener, so sending the score fails.
		RankingManager.serverUrl = "http://127.0.0.1:1/";
		Open ("Classic");
		Click (-3, -3);
		Find<TimeGauge> ().restTime = 0.1f;
		PlayerLoop.Wait (1.5f);
		Assert.True (Until (() => Debug.lines.Any (l => l.StartsWith ("Error: RegistScoreServer"))));
		NoExceptions ();
	}

	[Fact]
	public void TheLocalRankingKeepsTheBestTen ()
	{
		for (int i = 1; i <= 10; i++) {
			RankingManager.SaveLocalScore ("P" + i, (i * 100).ToString (), "d", "JP");
		}
		RankingManager.SaveLocalScore ("Low", "50", "d", "JP");
		RankingManager.SaveLocalScore ("Top", "2000", "d", "JP");
		// Each entry is one line of tab-separated fields with the name first. The trailing newline
		// is trimmed so that splitting gives no empty entry. 50 falls below all ten; 2000 pushes
		// out P1's 100.
		string[] names = PlayerPrefs.GetString ("Ranking_Local").TrimEnd ('\n').Split ('\n').Select (l => l.Split ('\t') [0]).ToArray ();
		Assert.Equal (new[] { "Top", "P10", "P9", "P8", "P7", "P6", "P5", "P4", "P3", "P2" }, names);
	}

	[Fact]
	public void BreathingWaitsForItsStartTime ()
	{
		PlayerLoop.LoadFirst ("Title");
		GameObject go = new GameObject ("Breather");
		go.transform.localPosition = new Vector3 (5, 0, 0);
		BreathMove breath = go.AddComponent<BreathMove> ();
		// The swing's time counts from startTime, so at 1.4 s it is 0.4 s into the motion.
		breath.startTime = 1;
		breath.posMoveRadius = new Vector3 (10, 0, 0);
		breath.posMoveSpeed = new Vector3 (2, 0, 0);
		PlayerLoop.Wait (0.9f);
		Assert.Equal (5f, go.transform.localPosition.x);
		PlayerLoop.Wait (0.5f);
		Assert.InRange (go.transform.localPosition.x, 11.5f, 12.5f);   // 5 + 10 sin(2 * 0.4 s)
	}

	[Fact]
	public void BreathingAtAFractionalSpeedSwingsWithoutAJump ()
	{
		PlayerLoop.LoadFirst ("Title");
		GameObject go = new GameObject ("Breather");
		BreathMove breath = go.AddComponent<BreathMove> ();
		breath.posMoveRadius = new Vector3 (10, 0, 0);
		breath.posMoveSpeed = new Vector3 (0.5f, 0, 0);
		float last = 0, jump = 0;
		// 600 frames at the 1/60 s step the bound assumes cover 10 s, about four fifths of one
		// period of 10 sin(0.5 t), which is about 12.6 s.
		for (int i = 0; i < 600; i++) {
			PlayerLoop.Step ();
			jump = System.Math.Max (jump, Mathf.Abs (go.transform.localPosition.x - last));
			last = go.transform.localPosition.x;
		}
		Assert.InRange (jump, 0.01f, 10 * 0.5f / 60 * 1.01f);   // the steepest step of 10 sin(0.5 t)
	}
}
