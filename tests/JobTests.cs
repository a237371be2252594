// One test a job of shared/DESIGN.md, through the host's scenes and the player loop.
using System.Linq;
using ObveZa.MonoBehaviour.Camera;
using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
	[Fact]
	public void Job01_TitleFadesInThenATapLoadsClassicBehindTheFade ()
	{
		PlayerLoop.LoadFirst ("Title");
		PlayerLoop.Step ();
		// One frame in, the title's buttons are not there yet; by 1.2 s they are, and the
		// LoadManager has switched itself off.
		Assert.Null (GameObject.Find ("ClassicButton"));
		PlayerLoop.Wait (1.2f);
		Assert.NotNull (GameObject.Find ("ClassicButton"));
		Assert.False (Find<LoadManager> ().gameObject.activeSelf);

		SceneManager2 fader = SceneManager2.instance;
		Tap ("ClassicButton");
		PlayerLoop.Wait (0.25f);
		// The scene is still Title while the fade is half way, so the swap happens behind the
		// fade.
		Assert.Equal ("Title", Application.loadedLevelName);
		Assert.InRange (fader.fadeSprite.color.a, 0.4f, 0.6f);
		PlayerLoop.Wait (1f);
		Assert.Equal ("Classic", Application.loadedLevelName);
		Assert.Null (GameObject.Find ("TitleScreen"));
		// The same fader instance carries over into Classic and finishes fading back to clear.
		Assert.Same (fader, SceneManager2.instance);
		Assert.Equal (0f, fader.fadeSprite.color.a, 4);
		NoExceptions ();
	}

	[Fact]
	public void Job02_ADragThatMakesFiveClearsThemScoresAndStartsTheTimer ()
	{
		Open ("Classic");
		Assert.Equal (0, bm.releaseTotal);
		Assert.True (bm.blocks.Cast<Block> ().All (b => b.status == Block.Status.Wait));
		Paint ("", "", "", "", "00.00", "..0");
		TimeGauge gauge = Find<TimeGauge> ();
		Assert.True (gauge.stop);

		Drag (5, 2, 4, 2);
		// The drag starts the timer by itself, with no frame stepped in between.
		Assert.False (gauge.stop);
		PlayerLoop.Wait (1.5f);
		Assert.Equal (Block.Type.SameColorRelease, bm.blocks [4, 2].type);
		Assert.Equal (25, Find<Score> ().currentValue);
		Assert.Equal ("25", Find<Score> ().numberLabel.text);
		NoExceptions ();
	}

	[Fact]
	public void Job03_ReachingTheThresholdSlidesTheBoardOutAndBackAndRaisesTheLevel ()
	{
		Open ("Classic");
		ClassicModeManager classic = Find<ClassicModeManager> ();
		TimeGauge gauge = Find<TimeGauge> ();
		// A restTime of 10 shows that the level-up sets the gauge to 60 rather than adding to what
		// was left.
		gauge.restTime = 10;
		Find<Score> ().currentValue = 300;
		PlayerLoop.Wait (3);
		Assert.Equal (-800f, bm.transform.localPosition.y);
		Assert.Equal ("2", classic.levelLabel.text);
		Assert.Equal (1.2f, gauge.speed, 3);
		Assert.Equal (60f, gauge.restTime);
		PlayerLoop.Wait (2);
		Assert.Equal (0f, bm.transform.localPosition.y);
		Assert.False (bm.stopFlag);
		// After the level-up the gauge is stopped again, as it is at the start of play.
		Assert.True (gauge.stop);
		NoExceptions ();
	}

	[Fact]
	public void Job04_TimeUpOpensTheResultSavesAndSendsTheScoreAndShowsTheOfferWall ()
	{
		Open ("Classic");
		// Cell (-3,-3) lies off the 9 by 9 board. The click starts the timer without moving a
		// block, so restTime can run out.
		Click (-3, -3);
		Find<TimeGauge> ().restTime = 1;
		PlayerLoop.Wait (1.1f);
		ResultWindow result = Find<ResultWindow> ();
		Assert.True (result.gameObject.activeSelf);
		Assert.True (Called ("showFullScreen(false, false)"));
		Assert.True (bm.stopFlag);
		PlayerLoop.Wait (1.5f);
		Assert.Equal (1f, result.resultLogo.alpha);
		Assert.Equal (1f, result.window.transform.localScale.y);
		Assert.NotNull (GameObject.Find ("RetryButton"));
		string score = Find<Score> ().currentValue.ToString ();
		Assert.Equal (score, result.scoreLabel.text);
		Assert.StartsWith ("Player\t" + score + "\t", PlayerPrefs.GetString ("Ranking_Local"));
		// The send is waited for until exactly one form has reached the test's ranking server; its
		// score and name fields are checked next.
		Assert.True (Until (() => Scores () == 1));
		Assert.Equal (score, server.scores [0] ["score"]);
		Assert.Equal ("Player", server.scores [0] ["name"]);
		NoExceptions ();
	}

	[Fact]
	public void Job05_PauseWhileTheTimerRunsOpensTheMenuAndResumeGoesOn ()
	{
		Open ("Classic");
		Click (-3, -3);
		TimeGauge gauge = Find<TimeGauge> ();
		PlayerLoop.Pause ();
		PlayerLoop.Wait (0.4f);
		Window menu = GameObject.Find ("MenuWindow").GetComponent<Window> ();
		Assert.Equal (1f, menu.transform.localScale.y);
		Assert.True (bm.stopFlag);
		// restTime must hold through a whole second of pause, so the gauge does not drain behind
		// the menu.
		float rest = gauge.restTime;
		PlayerLoop.Wait (1);
		Assert.Equal (rest, gauge.restTime);

		Tap ("ResumeButton");
		PlayerLoop.Wait (0.4f);
		Assert.False (bm.stopFlag);
		Assert.False (gauge.stop);
		NoExceptions ();
	}

	[Fact]
	public void Job06_IconsLockUntilThePreviousStageHasStarsAndATapStartsTheStage ()
	{
		// The comma list holds one star count per cleared stage, in order. "2," gives stage 1 two
		// stars and stage 2 none, so icons 1 and 2 open and icon 3 stays locked.
		PlayerPrefs.SetString ("Stage_StarData", "2,");
		Open ("StageSelect");
		StageIcon[] icons = { Icon ("Stage001"), Icon ("Stage002"), Icon ("Stage003") };
		Assert.Equal (new[] { true, true, false }, icons.Select (i => !i.lockIcon.activeSelf));
		Assert.Equal (new[] { "star_1", "star_1", "star_0" }, new[] { icons [0].star1, icons [0].star2, icons [0].star3 }.Select (s => s.spriteName));
		Assert.Equal ("star_0", icons [1].star1.spriteName);

		// Clearing the log first lets Assert.Single count only the event sent by this tap.
		AndroidDevice.calls.Clear ();
		Tap ("Stage002");
		Assert.Equal (2, StageData.stageNumber);
		Assert.Single (AndroidDevice.calls, c => c.Contains ("sendEvent") && c.EndsWith ("Stage_001)"));
		PlayerLoop.Wait (1.2f);
		Assert.Equal ("Stage", Application.loadedLevelName);
		Assert.Equal (3, Find<BlockManager> ().plateTotal);
		NoExceptions ();
	}

	protected static StageIcon Icon (string name)
	{
		return GameObject.Find (name).GetComponent<StageIcon> ();
	}

	[Fact]
	public void Job07_ClearingTheStagesPlatesWinsWithStarsSavedAndRetryBecomesTheNextStage ()
	{
		StageData.stageNumber = 1;
		Open ("Stage");
		Assert.Equal (3, bm.plateTotal);
		// Moving the 0 at (5,4) up into (4,4) completes x 2 to 6 of row 4. The test expects that
		// one clear to take all three of stage 1's plates.
		Paint ("", "", "", "", "..00.00", "....0");
		Find<TimeGauge> ().restTime = 50;
		Drag (5, 4, 4, 4);
		PlayerLoop.Wait (2);
		Assert.Equal (0, bm.plateTotal);
		ResultWindow result = Find<ResultWindow> ();
		Assert.True (result.gameObject.activeSelf);
		Assert.Same (Find<StageModeManager> ().clearLogo, result.resultLogo);
		Assert.Equal ("3,", PlayerPrefs.GetString ("Stage_StarData"));
		// stageNumber moves on to 2 at the win, so the retry button, shown with logo_20, starts
		// the next stage.
		Assert.Equal (2, StageData.stageNumber);
		Assert.Equal ("logo_20", result.retryLogo.spriteName);
		NoExceptions ();
	}

	[Fact]
	public void Job08_OldStageFlagsMoveIntoTheCommaListOnceAndItIsReadOnTheNextRun ()
	{
		// These are old-style keys: a flag per cleared stage and its star total. Opening
		// StageSelect must fold them into "2,3,", in stage order.
		PlayerPrefs.SetInt ("Stage001", 1);
		PlayerPrefs.SetInt ("Stage001_StarTotal", 2);
		PlayerPrefs.SetInt ("Stage002", 1);
		PlayerPrefs.SetInt ("Stage002_StarTotal", 3);
		Open ("StageSelect");
		Assert.Equal (3, Icon ("Stage002").starTotal);
		Assert.False (Icon ("Stage003").lockIcon.activeSelf);
		Assert.Equal ("2,3,", PlayerPrefs.GetString ("Stage_StarData"));
		// The default 0 shows the old flag no longer holds 1, so the move is not made a second
		// time.
		Assert.Equal (0, PlayerPrefs.GetInt ("Stage002"));

		// starData is static, so it is cleared to make LoadStarData read the saved string afresh.
		StageModeManager.starData = null;
		PlayerLoop.LoadFirst ("Title");
		StageModeManager.LoadStarData ();
		Assert.Equal (new[] { 2, 3 }, StageModeManager.starData);
		NoExceptions ();
	}

	[Fact]
	public void Job09_TheRankingScreenShowsTheLocalRankingBestFirst ()
	{
		RankingManager.SaveLocalScore ("Ann", "100", "2024-01-01 10:00:00", "JP");
		RankingManager.SaveLocalScore ("Bob", "300", "2024-01-02 10:00:00", "US");
		RankingManager.SaveLocalScore ("Cid", "100", "2024-01-03 10:00:00", "GB");
		// developScene sends the opening of Title straight to the ranking screen, which is why no
		// title button is found.
		Scenes.developScene = SceneManager.Scene.Ranking;
		Open ("Title");
		string[] rows = Find<RankingManager> ().rankingIndex.Take (4).Select (r =>
			string.Join ("|", r.number.text, r.name.text, r.point.text, r.date.text, r.country.text, r.flag.spriteName)).ToArray ();
		Assert.Equal ("1|Bob|300|2024-01-02 10:00:00|US|US", rows [0]);
		Assert.Equal ("2|Ann|100|2024-01-01 10:00:00|JP|JP", rows [1]);
		// Ann and Cid both have 100, and Ann, saved first, is expected ahead.
		Assert.StartsWith ("3|Cid|", rows [2]);
		// Rows past the saved entries have every text and the flag sprite empty or null.
		Assert.Equal ("|||||", rows [3]);
		Assert.Null (GameObject.Find ("ClassicButton"));
		NoExceptions ();
	}

	[Fact]
	public void Job10_TheBackButtonOpensTheExitDialogNoClosesItYesQuits ()
	{
		Open ("Title");
		PlayerLoop.PressKey (KeyCode.Escape);
		PlayerLoop.Step ();
		Assert.Equal (new[] { "Exit the app?", "Yes", "No" }, new[] { AndroidDevice.dialog [0], AndroidDevice.dialog [2], AndroidDevice.dialog [8] });
		Assert.True (AndroidDevice.Press ("negative"));
		Assert.False (PlayerLoop.quitCalled);
		// A second Escape after No must open the dialog again before Yes quits.
		PlayerLoop.PressKey (KeyCode.Escape);
		PlayerLoop.Step ();
		Assert.True (AndroidDevice.Press ("positive"));
		Assert.True (PlayerLoop.quitCalled);
		NoExceptions ();
	}

	[Fact]
	public void Job11_TheOfferWallStartsAndTheAdsArePlacedOverTheirTargets ()
	{
		Open ("Title");
		string[] calls = AndroidDevice.calls.ToArray ();
		Assert.Contains ("com.metaps.UnityWrapper.start(METAPS-APP-0001, 2, false)", calls);
		int create = System.Array.IndexOf (calls, "ObveZa.Android.Ad.DirectTapIconManager.Create(DIRECTTAP-0001, 60, 960, 660, 1080)");
		// The range from 0 to one below Show's index asserts both that Create was logged and that
		// it came before Show. A missing Create gives -1 and fails.
		Assert.InRange (create, 0, System.Array.IndexOf (calls, "ObveZa.Android.Ad.DirectTapIconManager.Show()") - 1);
		Assert.Contains ("ObveZa.Android.Ad.MediationManager.Create(MEDIATION-0001, 0, 1180, 720, 1280)", calls);
		NoExceptions ();
	}

	[Fact]
	public void Job12_TheCameraViewportKeepsItsAspectAndFollowsChanges ()
	{
		Screen.height = 1600;
		PlayerLoop.LoadFirst ("Title");
		PlayerLoop.Step ();
		Camera cam = Find<Camera> ();
		// A 1600-high screen is taller than the kept shape, so the viewport takes the full width
		// and 0.8 of the height, centred with 0.1 bars.
		Assert.Equal (new[] { 0f, 0.1f, 1f, 0.8f }, Rect (cam), new Near ());
		// The icon sits 160 higher than in Job11 (1120 against 960), the 0.1 bar of a 1600-high
		// screen.
		Assert.True (Called ("DirectTapIconManager.Create(DIRECTTAP-0001, 60, 1120, 660, 1240)"));
		Find<Aspect> ().height = 24;
		PlayerLoop.Step ();
		// With height 24 the kept shape is narrower than the screen, so the viewport fills the
		// height and trims the sides: 5/6 wide with 1/12 at each side.
		Assert.Equal (new[] { 1 / 12f, 0f, 5 / 6f, 1f }, Rect (cam), new Near ());
		NoExceptions ();
	}

	static float[] Rect (Camera cam)
	{
		return new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height };
	}

	class Near : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals (float a, float b) { return Mathf.Abs (a - b) < 0.0001f; }
		/// <summary>
		/// A constant hash keeps the comparer consistent with Equals, since floats within 0.0001 of
		/// each other must not hash apart.
		/// </summary>
		public int GetHashCode (float f) { return 0; }
	}

	[Fact]
	public void Job13_TheTitleLogoBreathesAroundItsStartValues ()
	{
		Open ("Title");
		Transform logo = GameObject.Find ("Logo").transform;
		float minY = 1e9f, maxY = -1e9f, maxScale = 0;
		for (int i = 0; i < 420; i++) {
			PlayerLoop.Step ();
			minY = System.Math.Min (minY, logo.localPosition.y);
			maxY = System.Math.Max (maxY, logo.localPosition.y);
			maxScale = System.Math.Max (maxScale, logo.localScale.x);
			Assert.Equal (0f, logo.localPosition.x);
			// Rotation follows height: at y 310, the top of the swing, z is 10 × 0.3 = 3 degrees;
			// at the start value 300 it is 0.
			Assert.Equal ((logo.localPosition.y - 300) * 0.3f, logo.localEulerAngles.z, 2);
		}
		Assert.Equal (290f, minY, 1);
		Assert.Equal (310f, maxY, 1);
		Assert.Equal (1.05f, maxScale, 3);
		NoExceptions ();
	}

	[Fact]
	public void Job14_GetInstanceReturnsTheLastInstanceWoken ()
	{
		PlayerLoop.LoadFirst ("Title");
		new GameObject ("A").AddComponent<UnityObjectSingleton> ();
		UnityObjectSingleton b = new GameObject ("B").AddComponent<UnityObjectSingleton> ();
		GameObject sleeping = new GameObject ("C");
		sleeping.SetActive (false);
		// An inactive object's component is not woken by AddComponent, so GetInstance still gives
		// b until SetActive(true) wakes c.
		UnityObjectSingleton c = sleeping.AddComponent<UnityObjectSingleton> ();
		Assert.Same (b, UnityObjectSingleton.GetInstance ());
		sleeping.SetActive (true);
		Assert.Same (c, UnityObjectSingleton.GetInstance ());
	}
}
