// Stage mode: plates, clear blocks, hidden cells, stars and when they are saved, the icons, losing.
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
	void Stage (int number)
	{
		StageData.stageNumber = number;
		Open ("Stage");
	}

	[Fact]
	public void AClearOnAPlateLowersItsLifeAndOnlyTheLastLifeLowersTheTotal ()
	{
		Stage (2);   // plates of life 1, 2, 1 at row 4, columns 2, 4, 6
		// Column 8 keeps a move (swap (8,7) and (8,8)), so the board is not cleared whole.
		string[] board = { "", "", "", "", "..00000.1", "........1", "........1", "....0...1", ".......12" };
		Paint (board);
		bm.judgeFlag = true;
		PlayerLoop.Wait (1.5f);
		Assert.Equal (1, bm.plateTotal);
		Assert.False (bm.blocks [4, 2].plateSprite.gameObject.activeSelf);
		Assert.Equal (new Color (0.8f, 0.8f, 0.8f, 1f), bm.blocks [4, 4].plateSprite.color);

		Paint (board);
		bm.judgeFlag = true;
		PlayerLoop.Wait (1.5f);
		Assert.Equal (0, bm.plateTotal);
		Assert.False (Find<ResultWindow> ().gameObject.activeSelf);   // the clear block is left
		NoExceptions ();
	}

	[Fact]
	public void AClearBlockThatReachesTheBottomRowVanishes ()
	{
		Stage (2);   // clear block a (colour 0) at row 7, column 4
		Assert.True (GameObject.Find ("ClearBlockA").activeSelf);
		Paint ("", "", "", "", "", "", "", "....0", "00000");
		bm.judgeFlag = true;
		PlayerLoop.Wait (0.6f);
		Assert.Equal (Block.Type.ClearBlock, bm.blocks [8, 4].type);
		Assert.Equal (1, bm.clearBlockATotal);
		PlayerLoop.Wait (1.5f);
		Assert.Equal (0, bm.clearBlockATotal);
		Assert.Equal ("0", GameObject.Find ("ClearBlockALabel").GetComponent<TextMesh> ().text);
		Assert.DoesNotContain (bm.blocks.Cast<Block> (), b => b.type == Block.Type.ClearBlock);
		NoExceptions ();
	}

	[Fact]
	public void HiddenCellsAreNeitherCaughtNorSwappedIntoNorPartOfARun ()
	{
		Stage (3);   // hidden cells at row 0, columns 0, 1, 7, 8
		Paint ("00000", ".0");
		Drag (0, 0, 1, 0);
		Drag (1, 1, 0, 1);
		Assert.All (bm.blocks.Cast<Block> (), b => Assert.Equal (Block.Status.Wait, b.status));
		bm.judgeFlag = true;
		PlayerLoop.Step ();
		Assert.Equal (0, bm.releaseTotal);
		NoExceptions ();
	}

	[Fact]
	public void AMoveOnlyThroughAHiddenCellIsNoMoveSoTheBoardIsClearedWhole ()
	{
		Stage (3);
		Paint ("0", ".0000");   // only swapping hidden (0,0) down would make a run
		Drag (8, 7, 8, 8);      // a bounce: the board is searched again once idle
		PlayerLoop.Wait (1);
		Assert.Equal (81 - 4 - 1, bm.releaseTotal);   // all but the hidden cells and the clear block
		NoExceptions ();
	}

	// Stars are 4 x the share of time left; saved for a new stage or a better result only.
	[Theory]
	[InlineData ("", 1, 45f, "3,")]          // better than the 0 read from no data
	[InlineData ("3,", 2, 20f, "3,1,")]      // a stage past the saved list
	[InlineData ("3,2,", 2, 20f, "3,2,")]    // fewer stars on the last saved stage keep the best
	[InlineData ("3,3,", 3, 45f, "3,3,3,")]  // the last stage: retry stays
	public void WinningSavesTheStarsOnlyWhenNewOrBetter (string saved, int stage, float rest, string after)
	{
		PlayerPrefs.SetString ("Stage_StarData", saved);
		Stage (stage);
		Find<TimeGauge> ().restTime = rest;
		bm.plateTotal = bm.clearBlockATotal = bm.clearBlockBTotal = 0;
		PlayerLoop.Step ();
		Assert.Equal (after, PlayerPrefs.GetString ("Stage_StarData"));
		bool last = stage == StageData.plateData.Length;
		Assert.Equal (last ? stage : stage + 1, StageData.stageNumber);
		Assert.Equal (last ? "logo_retry" : "logo_20", Find<ResultWindow> ().retryLogo.spriteName);
		NoExceptions ();
	}

	[Fact]
	public void RunningOutOfTimeLosesSavesAndSendsNothingAndALaterClearDoesNotWin ()
	{
		Stage (1);
		Click (-3, -3);
		Find<TimeGauge> ().restTime = 0.5f;
		PlayerLoop.Wait (2.5f);
		ResultWindow result = Find<ResultWindow> ();
		Assert.Same (Find<StageModeManager> ().gameOverLogo, result.resultLogo);
		Assert.Equal (1f, result.window.transform.localScale.y);
		bm.plateTotal = 0;
		PlayerLoop.Wait (0.5f);
		Assert.Equal ("", PlayerPrefs.GetString ("Stage_StarData"));
		Assert.Equal (1, StageData.stageNumber);
		Assert.Equal ("", PlayerPrefs.GetString ("Ranking_Local"));
		Thread.Sleep (200);
		Assert.Equal (0, Scores ());
		NoExceptions ();
	}

	[Theory]
	[InlineData ("", new[] { 0 })]
	[InlineData ("3,,1,", new[] { 3, 1 })]
	public void TheCommaListIsReadSkippingEmptyEntries (string saved, int[] stars)
	{
		PlayerPrefs.SetString ("Stage_StarData", saved);
		StageModeManager.LoadStarData ();
		Assert.Equal (stars, StageModeManager.starData);
	}

	[Fact]
	public void AStageAfterOneWithNoStarsIsLockedWithItsStarsHiddenAndIgnoresTaps ()
	{
		PlayerPrefs.SetString ("Stage_StarData", "3,0,2,");
		Open ("StageSelect");
		StageIcon icon = GameObject.Find ("Stage003").GetComponent<StageIcon> ();
		Assert.True (icon.lockIcon.activeSelf);
		Assert.False (icon.star1.gameObject.activeSelf);
		Assert.Null (icon.GetComponent<TouchMessage> ());
		Assert.Equal (new[] { "num_3" }, new[] { icon.num1, icon.num2, icon.num3 }.Where (n => n.gameObject.activeSelf).Select (n => n.spriteName));
		icon.SendMessage ("OnClick");
		PlayerLoop.Wait (1.2f);
		Assert.Equal ("StageSelect", Application.loadedLevelName);
		Assert.Equal (-1, StageData.stageNumber);
		NoExceptions ();
	}
}
