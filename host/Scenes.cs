// The scenes, built in code as a Unity scene would hold them: objects, components and inspector values
// (placeholder art names). Awake and OnEnable wait until a builder returns, then run in creation order, so
// objects are made in dependency order (the mode manager, whose OnEnable initialises the rest, last).
using System.Collections.Generic;
using UnityEngine;
using ObveZa.Android;
using ObveZa.Android.Ad;
using ObveZa.Android.Dialog;
using ObveZa.MonoBehaviour.Camera;

public static class Scenes
{
	/// <summary>
	/// None turns the SceneManager's develop mode off; Program may set another scene from its first
	/// argument before the first scene is built.
	/// </summary>
	public static SceneManager.Scene developScene = SceneManager.Scene.None;

	/// <summary>
	/// Its length sets how many particle materials, and how many names in each block sprite list,
	/// are made.
	/// </summary>
	static readonly string[] colours = { "red", "blue", "green" };

	public static void RegisterAll ()
	{
		// These names are the ones buttons and LoadFirst ask for, such as "Classic" from
		// ClassicButton; Classic and Stage share one builder that the flag switches.
		PlayerLoop.Register ("Title", Title);
		PlayerLoop.Register ("Classic", () => Game (false));
		PlayerLoop.Register ("StageSelect", StageSelect);
		PlayerLoop.Register ("Stage", () => Game (true));
	}

	// ---- helpers ----

	static GameObject Child (GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = new GameObject (name);
		// The parent is set first, so the position that follows is local to the parent.
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	static TextMesh Text (GameObject parent, string name, float x, float y, string text = "")
	{
		// The text defaults to empty, so a label shows nothing until the game sets it.
		TextMesh t = Child (parent, name, x, y).AddComponent<TextMesh> ();
		t.text = text;
		return t;
	}

	static UISprite Sprite (GameObject parent, string name, float x, float y, string sprite, float alpha = 1f)
	{
		UISprite s = Child (parent, name, x, y).AddComponent<UISprite> ();
		s.spriteName = sprite;
		s.alpha = alpha;
		return s;
	}

	/// <summary>
	/// T must be a tk2dSprite type, so the stage icon's tk2dSlicedSprite digits and stars come from
	/// the same helper.
	/// </summary>
	static T Tk2d<T> (GameObject parent, string name, string sprite, float x = 0, float y = 0) where T : tk2dSprite
	{
		T s = Child (parent, name, x, y).AddComponent<T> ();
		s.SetSprite (sprite);
		return s;
	}

	static ParticleSystem Particle (GameObject parent, string name, string material)
	{
		GameObject go = Child (parent, name);
		ParticleSystem p = go.AddComponent<ParticleSystem> ();
		// The particle's material is only a named Material on a Renderer beside it.
		go.AddComponent<Renderer> ().material = new Material { name = material };
		return p;
	}

	static TouchMessage Button (GameObject parent, string name, float x, float y, string nextScene = null)
	{
		TouchMessage t = Child (parent, name, x, y).AddComponent<TouchMessage> ();
		// Null leaves the button without a scene to load; buttons that only send messages are made
		// that way.
		t.nextSceneName = nextScene;
		return t;
	}

	static TouchMessage.SendObject Send (GameObject to, string method)
	{
		TouchMessage.SendObject s = new TouchMessage.SendObject ();
		s.sendObject = to;
		s.methodName = method;
		return s;
	}

	static Window MakeWindow (GameObject go, params GameObject[] tweenInvisible)
	{
		Window w = go.AddComponent<Window> ();
		w.openCloseTime = 0.3f;
		// sendGameObjects starts empty so callers can add close messages to it, as Game does for
		// the menu window.
		w.tweenInvisibleObjects = new List<GameObject> (tweenInvisible);
		w.sendGameObjects = new List<Window.SendGameObject> ();
		return w;
	}

	// 720 x 1280 screen, orthographic size 640: one world unit is one pixel, origin at the centre.
	static Camera MainCamera ()
	{
		GameObject go = new GameObject ("Main Camera");
		// z -10 puts the camera in front of everything built at z 0.
		go.transform.position = new Vector3 (0, 0, -10);
		Camera cam = go.AddComponent<Camera> ();
		cam.orthographic = true;
		cam.orthographicSize = 640;
		Aspect aspect = go.AddComponent<Aspect> ();
		aspect.target = cam;
		// Width 9 and height 16 match the 720 by 1280 picture.
		aspect.width = 9;
		aspect.height = 16;
		return cam;
	}

	static List<string> Names (string prefix, int count)
	{
		List<string> list = new List<string> ();
		for (int i = 0; i < count; i++) {
			// Names ("block", 3) gives block_0, block_1, block_2.
			list.Add (prefix + "_" + i);
		}
		return list;
	}

	// ---- Title ----

	static void Title ()
	{
		Camera cam = MainCamera ();

		// Kept across loads.
		GameObject sm2 = new GameObject ("SceneManager2");
		SceneManager2 sceneManager2 = sm2.AddComponent<SceneManager2> ();
		// Global sits on the same object as SceneManager2; Render reads Global.scene for the scene
		// line.
		sm2.AddComponent<Global> ();
		sceneManager2.fadeSprite = Tk2d<tk2dSprite> (sm2, "Fade", "fade_black");
		// Starts fully transparent, so the screen shows no fade until its alpha rises.
		sceneManager2.fadeSprite.color = new Color (0f, 0f, 0f, 0f);
		sceneManager2.fadeTime = 0.5f;

		GameObject metaps = new GameObject ("MetapsManager");
		metaps.AddComponent<MetapsManager> ().applicationCode = "METAPS-APP-0001";
		Child (metaps, "ExchangerPluginAndroid").AddComponent<ExchangerPluginAndroid> ();

		GameObject dialogs = new GameObject ("DialogManager");
		dialogs.AddComponent<DialogManager> ();
		GameObject back = Child (dialogs, "AndroidBackButton");
		AndroidBackButton backButton = back.AddComponent<AndroidBackButton> ();
		// Both answers are sent to the back-button object's own Positive and Negative methods.
		backButton.positiveGameObject = back;
		backButton.positiveMethod = "Positive";
		backButton.negativeGameObject = back;
		backButton.negativeMethod = "Negative";

		GameObject icons = new GameObject ("DirectTapIconManager");
		DirectTapIconManager iconManager = icons.AddComponent<DirectTapIconManager> ();
		iconManager.isShow = true;
		iconManager.id = "DIRECTTAP-0001";
		iconManager.camera = cam;
		GameObject iconTarget = Child (icons, "DirectTapIconTarget", 0, -380);
		// With one world unit per pixel the scale makes the target 600 by 120 pixels, centred 380
		// below the middle.
		iconTarget.transform.localScale = new Vector3 (600, 120, 1);
		iconTarget.AddComponent<DirectTapIconTarget> ().autoStart = true;

		GameObject mediation = new GameObject ("MediationManager");
		MediationManager mediationManager = mediation.AddComponent<MediationManager> ();
		mediationManager.id = "MEDIATION-0001";
		mediationManager.camera = cam;
		mediationManager.autoStart = true;
		mediationManager.target = Child (mediation, "MediationTarget", 0, -590);
		// The banner target spans the full 720-pixel width, 590 below the centre, near the bottom
		// edge of a 1280-pixel screen that ends 640 down.
		mediationManager.target.transform.localScale = new Vector3 (720, 100, 1);

		// This scene's own objects.
		GameObject load = new GameObject ("LoadManager");
		LoadManager loadManager = load.AddComponent<LoadManager> ();
		loadManager.background = Sprite (load, "LoadBackground", 0, 0, "fade_black");
		// Starts opaque black; HostScreen reports its alpha as load-fade while it is enabled.
		loadManager.background.color = new Color (0f, 0f, 0f, 1f);

		GameObject title = new GameObject ("TitleScreen");
		UISprite logo = Sprite (title, "Logo", 0, 300, "logo_title");
		// Breath settings: move 10 up and down at speed 1, scale by 0.05 at speed 2, and rotate
		// about z by 3 at speed 1.
		BreathMove breath = logo.gameObject.AddComponent<BreathMove> ();
		breath.posMoveRadius = new Vector3 (0, 10, 0);
		breath.posMoveSpeed = new Vector3 (0, 1, 0);
		breath.sclMoveRadius = new Vector3 (0.05f, 0.05f, 0);
		breath.sclMoveSpeed = new Vector3 (2, 2, 0);
		breath.rotMoveRadius = new Vector3 (0, 0, 3);
		breath.rotMoveSpeed = new Vector3 (0, 0, 1);
		Button (title, "ClassicButton", 0, -50, "Classic");
		// These scene names must match RegisterAll: "Classic" builds Game (false) and
		// "StageSelect" builds the stage list.
		Button (title, "StageButton", 0, -200, "StageSelect");

		GameObject ranking = new GameObject ("RankingScreen");
		GameObject rankingObject = Child (ranking, "RankingManager");
		RankingManager rankingManager = rankingObject.AddComponent<RankingManager> ();
		rankingManager.rankingIndex = new List<RankingIndex> ();
		for (int i = 0; i < RankingManager.RANKING_MAX; i++) {
			// Rows stand 90 apart from y 450 down: the first at 450, the third at 270; the "00"
			// format names them Rank01, Rank02 and so on.
			GameObject row = Child (rankingObject, "Rank" + (i + 1).ToString ("00"), 0, 450 - i * 90);
			RankingIndex index = row.AddComponent<RankingIndex> ();
			index.number = Text (row, "No", -300, 0);
			index.name = Text (row, "Name", -200, 0);
			index.point = Text (row, "Score", 0, 0);
			index.date = Text (row, "Date", 150, 0);
			index.country = Text (row, "Country", 280, 0);
			index.flag = Sprite (row, "Flag", 320, 0, "");
			rankingManager.rankingIndex.Add (index);
		}

		// Made after the load manager and both screen roots, which it refers to.
		GameObject sm = new GameObject ("SceneManager");
		SceneManager sceneManager = sm.AddComponent<SceneManager> ();
		// Develop mode is on only when a scene other than None was given.
		sceneManager.develop = new SceneManager.Develop (developScene != SceneManager.Scene.None, developScene);
		sceneManager.scene = SceneManager.INIT_SCENE;
		sceneManager.sceneObject = new SceneManager.SceneObject[] {
			new SceneManager.SceneObject (title, SceneManager.Scene.Title),
			new SceneManager.SceneObject (ranking, SceneManager.Scene.Ranking),
		};
		sceneManager.load = loadManager;
		// The two managers refer to each other, so both links are set after both exist.
		loadManager.scene = sceneManager;
	}

	// ---- StageSelect ----

	static void StageSelect ()
	{
		MainCamera ();
		GameObject root = new GameObject ("StageSelect");
		// The manager comes first, so its Start clones the template before the template's own Start.
		GameObject managerObject = Child (root, "StageIconManager");
		StageIconManager manager = managerObject.AddComponent<StageIconManager> ();
		manager.spanX = 130;
		manager.spanY = 150;
		manager.xTotal = 5;
		// One icon per entry of StageData.plateData.
		manager.total = StageData.plateData.Length;

		GameObject iconObject = Child (root, "StageIcon", -260, 400);
		iconObject.AddComponent<TouchMessage> ();
		StageIcon icon = iconObject.AddComponent<StageIcon> ();
		// num1 sits right and num3 left; HostScreen reads them num3, num2, num1 to print the
		// digits left to right.
		icon.num1 = Tk2d<tk2dSlicedSprite> (iconObject, "Num1", "num_0", 24, 10);
		icon.num2 = Tk2d<tk2dSlicedSprite> (iconObject, "Num2", "num_0", 0, 10);
		icon.num3 = Tk2d<tk2dSlicedSprite> (iconObject, "Num3", "num_0", -24, 10);
		icon.lockIcon = Sprite (iconObject, "Lock", 0, 0, "icon_lock").gameObject;
		// Stars start as "star_0"; HostScreen counts only "star_1" as earned.
		icon.star1 = Tk2d<tk2dSlicedSprite> (iconObject, "Star1", "star_0", -30, -40);
		icon.star2 = Tk2d<tk2dSlicedSprite> (iconObject, "Star2", "star_0", 0, -40);
		icon.star3 = Tk2d<tk2dSlicedSprite> (iconObject, "Star3", "star_0", 30, -40);
		manager.iconBase = icon;
	}

	// ---- Classic and Stage ----

	static void Game (bool stageMode)
	{
		Camera cam = MainCamera ();

		// Time, score, effect and labels.
		GameObject ui = new GameObject ("UI");
		GameObject gaugeObject = Child (ui, "TimeGauge", 0, 500);
		TimeGauge timeGauge = gaugeObject.AddComponent<TimeGauge> ();
		// Sixty seconds; HostScreen prints the rest time against this.
		timeGauge.maxTime = 60;
		timeGauge.bar = Sprite (gaugeObject, "TimeBar", 0, 0, "gauge_bar").transform;
		Score score = Child (ui, "Score", 200, 580).AddComponent<Score> ();
		score.numberLabel = Text (score.gameObject, "ScoreLabel", 0, 0, "0");
		Effect effect = Child (ui, "Effect", 0, 420).AddComponent<Effect> ();
		effect.label = Text (effect.gameObject, "EffectLabel", 0, 0);
		// The level label and level-up logo exist only in classic mode; in stage mode they stay
		// null and are handed to no manager.
		TextMesh levelLabel = stageMode ? null : Text (ui, "LevelLabel", -250, 580, "1");
		UISprite levelUpLogo = stageMode ? null : Sprite (ui, "ClearLogo", 0, 800, "logo_levelup");
		GameObject filter = Child (ui, "Filter");
		filter.AddComponent<UISprite> ().spriteName = "filter";

		// The result window: logos, then the window that opens after the logo has faded in.
		GameObject resultObject = Child (ui, "ResultWindow");
		ResultWindow result = resultObject.AddComponent<ResultWindow> ();
		// The three result logos start at alpha 0, so the sprite list leaves them out until they
		// fade in.
		UISprite resultLogo = Sprite (resultObject, "ResultLogo", 0, 300, "logo_result", 0f);
		UISprite clearLogo = Sprite (resultObject, "StageClearLogo", 0, 300, "logo_clear", 0f);
		UISprite gameOverLogo = Sprite (resultObject, "GameOverLogo", 0, 300, "logo_gameover", 0f);
		GameObject panel = Child (resultObject, "ResultPanel");
		TextMesh resultScore = Text (panel, "ResultScoreLabel", 0, 100);
		TouchMessage retry = Button (panel, "RetryButton", -150, -200);
		retry.nextSceneSame = true;
		// The score label and retry button are passed as the window's tween-invisible objects.
		result.window = MakeWindow (panel, resultScore.gameObject, retry.gameObject);
		result.score = score;
		result.scoreLabel = resultScore;
		result.resultLogo = resultLogo;
		result.Filter = filter;
		result.retryButton = retry;
		result.retryLogo = Sprite (retry.gameObject, "RetryLogo", 0, 0, "logo_retry");
		// Scores go to the ranking only from classic mode.
		result.rankingSendFlag = !stageMode;

		// The board: the template block holds its sprite, particles, sounds, plate and hide sprites.
		GameObject board = new GameObject ("Board");
		BlockManager blockManager = board.AddComponent<BlockManager> ();
		GameObject blockObject = Child (board, "BlockBase", -280, 280);
		// The template block, which the block manager takes as blockBase below.
		Block block = blockObject.AddComponent<Block> ();
		block.blockManager = blockManager;
		block.timeGauge = timeGauge;
		block.gravity = -3000;
		block.sprite = Tk2d<tk2dSprite> (blockObject, "Sprite", "block_0");
		block.particle = Particle (blockObject, "Particle", "particle_0");
		block.bonusParticle = Particle (blockObject, "BonusParticle", "particle_0");
		block.fallFinishSound = Child (blockObject, "FallSound").AddComponent<AudioSource> ();
		block.releaseSound = Child (blockObject, "ReleaseSound").AddComponent<AudioSource> ();
		block.plateSprite = Tk2d<tk2dSprite> (blockObject, "Plate", "plate");
		block.plateExplosion = Particle (block.plateSprite.gameObject, "PlateExplosion", "particle_plate");
		block.hideSprite = Tk2d<tk2dSprite> (blockObject, "Hide", "hide");
		block.particleMaterials = new List<Material> ();
		foreach (string c in colours) {
			block.particleMaterials.Add (new Material { name = "particle_" + c });
		}
		block.spriteNames = Names ("block", colours.Length);
		block.spriteNamesLineRelease = Names ("block_line", colours.Length);
		block.spriteNamesSameColorRelease = Names ("block_color", colours.Length);
		block.spriteNamesBomb = Names ("block_bomb", colours.Length);
		block.spriteNamesAddTime = Names ("block_time", colours.Length);
		// Three clear-block names, block_clear_0 to block_clear_2, the same names ClearCounter
		// gives the A, B and C icons.
		block.spriteNamesClearBlock = Names ("block_clear", 3);
		blockManager.eyeCamera = cam;
		blockManager.blockBase = block;
		// A 9 by 9 board with blocks 70 apart; the template's -280 is -4 times 70, so nine columns
		// 70 apart from there would end at 280, centred on the screen.
		blockManager.blockTotalX = 9;
		blockManager.blockTotalY = 9;
		blockManager.blockOffsetX = 70;
		blockManager.blockOffsetY = 70;

		// The menu window: opened when the app goes to the background.
		GameObject menu = new GameObject ("MenuWindow");
		TouchMessage resume = Button (menu, "ResumeButton", 0, 50);
		Window menuWindow = MakeWindow (menu, resume.gameObject);
		// Resume sends Close to the menu object, which holds the Window.
		resume.sendObjects.Add (Send (menu, "Close"));

		// The mode manager, made last: its OnEnable initialises all of the above.
		GameObject managerObject = new GameObject ("GameManager");
		GameManager manager;
		if (stageMode) {
			StageModeManager stage = managerObject.AddComponent<StageModeManager> ();
			// out writes each label straight into the manager's field; A, B and C sit at x -240,
			// -120 and 0 on the top row.
			stage.clearBlockA = ClearCounter (ui, "A", -240, out stage.clearBlockARestLabel);
			stage.clearBlockB = ClearCounter (ui, "B", -120, out stage.clearBlockBRestLabel);
			stage.clearBlockC = ClearCounter (ui, "C", 0, out stage.clearBlockCRestLabel);
			manager = stage;
		} else {
			ClassicModeManager classic = managerObject.AddComponent<ClassicModeManager> ();
			classic.levelLabel = levelLabel;
			classic.ClearLogo = levelUpLogo;
			classic.levelUpScore = new int[] { 300, 600, 1000 };
			classic.levelUpAddTimerSpeed = 0.2f;
			classic.maxTimerSpeed = 2;
			manager = classic;
		}
		// Set through the base type, so both modes get the same shared objects.
		manager.blockManager = blockManager;
		manager.resultWindow = result;
		manager.resultLogo = resultLogo;
		manager.clearLogo = clearLogo;
		manager.gameOverLogo = gameOverLogo;
		manager.menuWindow = menuWindow;
		manager.timeGauge = timeGauge;
		manager.score = score;
		manager.effect = effect;

		Window.SendGameObject stopFinish = new Window.SendGameObject ();
		stopFinish.gameObject = managerObject;
		stopFinish.closeCompleteSendMethod = "StopFinish";
		// When the menu window finishes closing, StopFinish is sent to the mode manager's object.
		menuWindow.sendGameObjects.Add (stopFinish);
	}

	// A stage's clear-block counter: hidden until the stage has blocks of that colour.
	static GameObject ClearCounter (GameObject ui, string letter, float x, out TextMesh label)
	{
		GameObject counter = Child (ui, "ClearBlock" + letter, x, 580);
		// letter[0] - 'A' maps A, B, C to 0, 1, 2, so B's icon is block_clear_1.
		Sprite (counter, "ClearBlock" + letter + "Icon", -30, 0, "block_clear_" + (letter[0] - 'A'));
		label = Text (counter, "ClearBlock" + letter + "Label", 20, 0, "0");
		// Inactive, so HostScreen's listings, which go through Active, skip it until the stage
		// makes it active.
		counter.SetActive (false);
		return counter;
	}
}
