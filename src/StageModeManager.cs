/*
 * Runs stage mode on top of GameManager and owns the per-stage star store. Each frame it checks
 * for a result, restarts a stopped timer on mouse release, and mirrors the three clear-block
 * counters to labels. A stage ends in game over when time runs out, or in a clear when plates and
 * all clear-block counters reach zero. A clear scores stars from the time left, saves the count if
 * it is better, and turns retry into a next-stage button. starData is a static 0-based list, one
 * entry per stage, stored in ZDatabase as comma-separated text.
 */
using UnityEngine;
using ObveZa.Gulvoid;
using ObveZa.Android.Analytics;
using System.Collections.Generic;

public class StageModeManager : GameManager {

	public static List<int> starData;

	private const string StarDataSaveName = "Stage_StarData";

	private void Start ()
	{
		LoadStarData ();
		Init ();
	}

	private bool resultFlag;

	private void Update ()
	{
		UpdateResult ();
		UpdateTimer ();
		UpdateClearBlock ();
	}

	public GameObject clearBlockA;
	public TextMesh clearBlockARestLabel;
	public GameObject clearBlockB;
	public TextMesh clearBlockBRestLabel;
	public GameObject clearBlockC;
	public TextMesh clearBlockCRestLabel;

	private void UpdateTimer ()
	{
		// The timer resumes only on mouse release while no result is up and the block manager
		// isn't stopped.
		if (!resultFlag && timeGauge.stop && !blockManager.stopFlag && Input.GetMouseButtonUp (0)) {
			timeGauge.stop = false;
		}
	}

	private void UpdateResult ()
	{
		// The inactive-window check makes the game-over window open once, and resultFlag then
		// blocks the clear path.
		if (timeGauge.restTime <= 0 && !resultWindow.gameObject.activeSelf) {

			resultWindow.rankingSendFlag = false;
			resultWindow.resultLogo = gameOverLogo;

			resultWindow.Open ();
			blockManager.stopFlag = true;

			resultFlag = true;
		}
		if (blockManager.plateTotal <= 0 
			&& blockManager.clearBlockATotal <= 0 
			&& blockManager.clearBlockBTotal <= 0 
			&& blockManager.clearBlockCTotal <= 0) {
			// resultFlag stops a clear after a time-out, and the window check stops a second open.
			if (!resultWindow.gameObject.activeSelf && !resultFlag) {

				resultWindow.rankingSendFlag = false;
				resultWindow.resultLogo = clearLogo;

				blockManager.stopFlag = true;
				timeGauge.stop = true;

				// Stars are four times restTime over maxTime, truncated toward zero by the int
				// cast.
				int starTotal = (int)(4 * (timeGauge.restTime / timeGauge.maxTime));
				if (StageData.stageNumber >= 0) {
					// Saves when this stage has no entry yet or beats the stored count; the first
					// test short-circuits, so the index is in range when read.
					if (StageData.stageNumber - 1 > starData.Count - 1 || starTotal > starData [StageData.stageNumber - 1]) {
						SaveStarData (StageData.stageNumber, starTotal);
					}
				}

				// Except on the last stage in plateData, retry advances stageNumber; after
				// clearing stage 4 the label reads Stage_004, matching StageIcon's label for stage
				// 5.
				if (StageData.stageNumber != StageData.plateData.Length) {
					resultWindow.retryButton.nextSceneSame = true;
					resultWindow.retryLogo.spriteName = "logo_20";

					StageData.stageNumber++;

					AnalyticsButton analyticsButton = resultWindow.retryButton.gameObject.AddComponent<AnalyticsButton> ();
					analyticsButton.category = "Stage";
					analyticsButton.action = "Click";
					analyticsButton.label = "Stage_" + (StageData.stageNumber-1).ToString ("000");

				}

				resultWindow.Open ();
				resultFlag = true;
			}
		}
	}

	private void UpdateClearBlock ()
	{
		clearBlockARestLabel.text = blockManager.clearBlockATotal.ToString ();
		if (blockManager.clearBlockATotal > 0 && !clearBlockA.activeSelf) {
			clearBlockA.SetActive (true);
		}

		clearBlockBRestLabel.text = blockManager.clearBlockBTotal.ToString ();
		if (blockManager.clearBlockBTotal > 0 && !clearBlockB.activeSelf) {
			clearBlockB.SetActive (true);
		}

		clearBlockCRestLabel.text = blockManager.clearBlockCTotal.ToString ();
		if (blockManager.clearBlockCTotal > 0 && !clearBlockC.activeSelf) {
			clearBlockC.SetActive (true);
		}

	}

	/// <summary>
	/// The list loads only once per process. The block after it moves older per-stage "StageNNN" flags
	/// into starData and runs again only while "Stage002" is true.
	/// </summary>
	public static void LoadStarData ()
	{
		if (starData == null) {
			starData = new List<int> ();

			string str = MonoSingleton<ZDatabase>.instance.ReadString (StarDataSaveName);

            // An empty read becomes "0", giving starData a single entry of 0.
            if (str.Length <= 1)
            {
                str += "0";
            }

			string[] split = str.Split (new char[]{ ',' });

			for (int i = 0; i < split.Length; i++) {
				// The trailing comma that SaveStarData writes leaves an empty last piece, which is
				// skipped here.
				if (string.IsNullOrEmpty (split [i])) {
					continue;
				}
				starData.Add (int.Parse (split [i]));
			}

		}

		if (MonoSingleton<ZDatabase>.instance.ReadBool ("Stage002", false)) {
			int i = 1;
			while (true) {
		
				// Checks flags from Stage001 upward and stops at the first false one. Each true
				// stage saves its StageNNN_StarTotal, default 1, under that stage number.
				if (MonoSingleton<ZDatabase>.instance.ReadBool ("Stage" + i.ToString ("000"), false)) {
					int starTotal = MonoSingleton<ZDatabase>.instance.ReadInt ("Stage" + i.ToString ("000") + "_StarTotal", 1);
					SaveStarData (i, starTotal);
				} else {
					break;
				}
		
				i++;
			}
			MonoSingleton<ZDatabase>.instance.Write ("Stage002", false);
		}

	}

	public static void SaveStarData (int stageNumber, int starTotal)
	{
		List<int> tmpStarData = new List<int> ();
		
		// Copies starData with starTotal at index stageNumber - 1, e.g. [3,2] with stage 3, 1
		// gives [3,2,1], and with stage 2, 1 gives [3,1].
		for (int i = 0; i < starData.Count || i == stageNumber - 1; i++) {
			if (i == stageNumber - 1) {
				tmpStarData.Add (starTotal);
			} else if (i < starData.Count) {
				tmpStarData.Add (starData [i]);
			}
		}
		
		starData.Clear ();
		starData = tmpStarData;
		
		string str = string.Empty;
		for (int i = 0; i < tmpStarData.Count; i++) {
			// Each value is followed by a comma, e.g. [3,1] is written as "3,1,".
			str += starData [i].ToString () + ",";
		}
		
		MonoSingleton<ZDatabase>.instance.Write (StarDataSaveName, str);
	}

}
