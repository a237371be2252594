/*
 * Sets up one stage-select button from its 1-based stageIndex. It shows the index as up to three
 * digit sprites and shows the stage's saved star count. The button unlocks for stage 1, or when
 * the previous stage has stars saved. Init reads StageModeManager.starData, so it loads that
 * first. An unlocked icon sets its TouchMessage to go to "Stage" and send SetStage here, which
 * stores the index in StageData.stageNumber. A locked icon shows lockIcon, hides its stars and
 * drops its TouchMessage.
 */
using UnityEngine;
using ObveZa.Android.Analytics;
using ObveZa.Gulvoid;

public class StageIcon : MonoBehaviour {

	public int stageIndex;

	public tk2dSlicedSprite num1;
	public tk2dSlicedSprite num2;
	public tk2dSlicedSprite num3;

	public GameObject lockIcon;

	public tk2dSlicedSprite star1;
	public tk2dSlicedSprite star2;
	public tk2dSlicedSprite star3;

	private void Start ()
	{
		Init ();
	}

	public void Init ()
	{
		StageModeManager.LoadStarData ();
		InitStageIndex ();
		InitLock ();
		InitStar ();
	}

	private void Update ()
	{
	}

	private void SetStage ()
	{
		StageData.stageNumber = stageIndex;
	}

	private void InitStageIndex ()
	{

		// Below 10 only num1 shows, centred; below 100 num2 and num1 sit at -12 and 12.
		if (stageIndex < 10) {
			num3.gameObject.SetActive (false);
			num2.gameObject.SetActive (false);
			num1.transform.localPosition = new Vector3 (0f, num1.transform.localPosition.y, num1.transform.localPosition.z);
		} else if (stageIndex < 100) {
			num3.gameObject.SetActive (false);
			num2.transform.localPosition = new Vector3 (-12f, num1.transform.localPosition.y, num1.transform.localPosition.z);
			num1.transform.localPosition = new Vector3 (12f, num1.transform.localPosition.y, num1.transform.localPosition.z);
		}

		// Digits come from division and modulo, e.g. 123 gives num_1, num_2, num_3 on num3, num2,
		// num1.
		num3.SetSprite ("num_" + ((stageIndex / 100) % 10));
		num2.SetSprite ("num_" + ((stageIndex / 10) % 10));
		num1.SetSprite ("num_" + ((stageIndex / 1) % 10));
	}

	public bool unlockFlag { get; private set; }

	private void InitLock ()
	{
		unlockFlag |= stageIndex == 1;

		// starData is 0-based per stage, so stageIndex - 2 is the previous stage; stage 3 unlocks
		// when starData[1] > 0. If that entry is missing, the flag keeps its earlier value.
		if (stageIndex - 1 - 1 >= 0 && stageIndex - 1 - 1 < StageModeManager.starData.Count) {
			unlockFlag = StageModeManager.starData[stageIndex - 1 - 1] > 0;
		}
	
		if (unlockFlag) {
			if (lockIcon.activeSelf) {
				lockIcon.SetActive (false);
			}

			TouchMessage touchMessage = GetComponent<TouchMessage> ();
			touchMessage.nextSceneName = "Stage";
			// Adds a send slot when there is none, so index 0 exists below.
			if (touchMessage.sendObjects.Count <= 0) {
				touchMessage.sendObjects.Add (new TouchMessage.SendObject ());
			}

			touchMessage.sendObjects [0].sendObject = gameObject;
			touchMessage.sendObjects [0].methodName = "SetStage";

			// Init runs from StageIconManager and again from Start: one button, so one event a tap.
			AnalyticsButton analyticsButton = GetComponent<AnalyticsButton> ();
			if (analyticsButton == null) {
				analyticsButton = gameObject.AddComponent<AnalyticsButton> ();
			}
			// The label uses the 0-based index, e.g. stage 5 gives Stage_004.
			analyticsButton.label = "Stage_" + (stageIndex-1).ToString ("000");

		} else {
			if (!lockIcon.activeSelf) {
				lockIcon.SetActive (true);
			}

			Destroy (GetComponent<TouchMessage> ());
		}
	}

	public int starTotal { get; private set; }

	private void InitStar ()
	{
		// starData[stageIndex - 1] is this stage's own count; without an entry, starTotal keeps
		// its earlier value, 0 on the first run.
		if (stageIndex - 1 < StageModeManager.starData.Count) {
			starTotal = StageModeManager.starData [stageIndex - 1];
		}

		if (unlockFlag) {
		
			// Only 1 to 3 change sprites, so any higher count shows three stars.
			if (starTotal >= 1) {
				star1.SetSprite ("star_1");
			} 
			if (starTotal >= 2) {
				star2.SetSprite ("star_1");
			}
			if (starTotal >= 3) {
				star3.SetSprite ("star_1");
			}

		} else {
			star1.gameObject.SetActive (false);
			star2.gameObject.SetActive (false);
			star3.gameObject.SetActive (false);
		}
		
	}
	
}
