// The board's rules in Classic: which runs clear and what they leave, swaps, falling, combos, hints, levels.
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
	// Per cell: the special type a cell turns into (L, S, B), r if it releases, . otherwise.
	string Marks ()
	{
		// Rows run y from the top (blocks[y, x]). Each row drops its trailing dots, and the whole
		// string drops its trailing slashes, so empty rows before a mark stay as bare slashes: a
		// lone row 4 of "....rrSrr" reads "////....rrSrr".
		return string.Join ("/", Enumerable.Range (0, 9).Select (y => string.Concat (Enumerable.Range (0, 9).Select (x => {
			Block b = bm.blocks [y, x];
			return b.changeType != Block.Type.Normal ? b.changeType.ToString () [0] == 'S' ? 'S' : b.changeType.ToString () [0] : b.releaseFlag ? 'r' : '.';
		})).TrimEnd ('.'))).TrimEnd ('/');
	}

	/// <summary>
	/// A row of five 0s at x 4 to 8 turns its middle cell into S. Six 0s down column 0 from row 3
	/// put S on row 5, the third of them. Five across row 4 meeting five down column 0 put L on the
	/// shared corner (4,0) and an S in the middle of each run. A run of four marks nothing.
	/// </summary>
	[Theory]
	[InlineData (new[] { "", "", "", "", "....00000" }, "////....rrSrr")]
	[InlineData (new[] { "", "", "", "0", "0", "0", "0", "0", "0" }, "///r/r/S/r/r/r")]
	[InlineData (new[] { "", "", "", "", "00000", "0", "0", "0", "0" }, "////LrSrr/r/S/r/r")]
	[InlineData (new[] { "", "", "", "", "0000" }, "")]
	public void JudgeClearsRunsOfFiveAndLeavesSpecialBlocks (string[] board, string marks)
	{
		Open ("Classic");
		Paint (board);
		// The test relies on a raised judgeFlag to have the painted board judged within one Step,
		// with no swap.
		bm.judgeFlag = true;
		PlayerLoop.Step ();
		Assert.Equal (marks, Marks ());
		NoExceptions ();
	}

	/// <summary>
	/// The special block sits at (4,0), the run's first cell. LineRelease's 17 is row 4 plus column
	/// 0, 9 + 9 less the shared cell. SameColorRelease's 6 is the five 0s plus the lone 0 at (0,8).
	/// Bomb's 9 is rows 3 to 5 of columns 0 and 1, clipped at the left edge, plus the run's cells
	/// at x 2 to 4.
	/// </summary>
	[Theory]
	[InlineData (Block.Type.LineRelease, 17, 0f)]
	[InlineData (Block.Type.SameColorRelease, 6, 0f)]
	[InlineData (Block.Type.Bomb, 9, 0f)]
	[InlineData (Block.Type.AddTime, 5, 20f)]
	public void SpecialBlocksInARunReleaseTheirAreaOrAddTime (Block.Type type, int released, float gained)
	{
		Open ("Classic");
		// A zero timeBonus keeps the releases themselves from adding time. The gauge also stands
		// still before the first touch (see Job02), so restTime can leave 30 only through the
		// AddTime block.
		Find<GameManager> ().timeBonus = 0;
		TimeGauge gauge = Find<TimeGauge> ();
		gauge.restTime = 30;
		Paint ("........0", "", "", "", "00000");
		bm.blocks [4, 0].SetType (type);
		bm.judgeFlag = true;
		PlayerLoop.Step ();
		Assert.Equal (released, bm.releaseTotal);
		PlayerLoop.Wait (0.5f);
		Assert.Equal (30 + gained, gauge.restTime);
		NoExceptions ();
	}

	// Moving the 0 at (5,2) up to (4,2) makes a run; every other gesture leaves the colours.
	[Theory]
	[InlineData (false, 5, 2, 4, 2, true)]     // click, then click the neighbour
	[InlineData (false, 5, 2, 3, 2, false)]    // the second click is not a neighbour: caught again
	[InlineData (true, 5, 2, 5, 3, false)]     // a drag that makes no run bounces back
	[InlineData (true, 4, 8, 3.4f, 9.4f, false)] // a drag off the right edge
	public void OnlyASwapThatMakesARunIsTaken (bool drag, float y1, float x1, float y2, float x2, bool taken)
	{
		Open ("Classic");
		Paint ("", "", "", "", "00.00", "..0");
		string before = Colours ();
		if (drag) {
			Drag (y1, x1, y2, x2);
		} else {
			Click (y1, x1);
			Click (y2, x2);
		}
		// 1.5 s covers the swap, the clear and the score. A taken swap scores 5 squared, 25. Every
		// other gesture must leave both the score and all colours as they were.
		PlayerLoop.Wait (1.5f);
		Assert.Equal (taken ? 25 : 0, Find<Score> ().currentValue);
		Assert.Equal (taken, before != Colours ());
		NoExceptions ();
	}

	[Fact]
	public void ASwapWithoutARunBouncesBackAndABoardWithNoMoveClearsWhole ()
	{
		Open ("Classic");
		Paint ();
		string before = Colours ();
		Drag (5, 2, 5, 3);
		PlayerLoop.Wait (0.4f);
		// Partway along x at 0.4 s shows the swap was animated before it bounced, rather than
		// simply refused.
		Assert.InRange (bm.blocks [5, 2].sprite.transform.localPosition.x, 50f, 70f);
		PlayerLoop.Wait (0.6f);
		Assert.Equal (Vector3.zero, bm.blocks [5, 2].sprite.transform.localPosition);
		Assert.Equal (before, Colours ());
		// The whole 81-block board is released at once, so the score is 81 squared, 6561, at combo
		// 1.
		Assert.Equal (81, bm.releaseTotal);
		PlayerLoop.Wait (1.5f);
		Assert.Equal (81 * 81, Find<Score> ().currentValue);
		NoExceptions ();
	}

	string Column (string colours, int x, int from, int to)
	{
		// Reads character x of rows from to to - 1 of a Colours string. For example, Column(c, 0,
		// 0, 4) gives column 0 of rows 0 to 3.
		return string.Concat (colours.Split ('/').Skip (from).Take (to - from).Select (row => row [x]));
	}

	[Fact]
	public void ClearedBlocksAreFilledFromAboveAndNewOnesDropInAtTheTop ()
	{
		Open ("Classic");
		Paint ("", "", "", "", "00000");
		string before = Colours ();
		bm.judgeFlag = true;
		PlayerLoop.Wait (0.3f);
		Assert.Equal (Block.Status.Fall, bm.blocks [0, 0].status);
		PlayerLoop.Wait (1);
		string after = Colours ();
		// Each cleared column moves down by one, so rows 0 to 3 before become rows 1 to 4 after.
		// Column 2 keeps its cell as the new SameColorRelease block, so nothing in it moves.
		foreach (int x in new[] { 0, 1, 3, 4 }) {
			Assert.Equal (Column (before, x, 0, 4), Column (after, x, 1, 5));
		}
		Assert.Equal (Column (before, 2, 0, 9), Column (after, 2, 0, 9));
		Assert.Equal (Block.Type.SameColorRelease, bm.blocks [4, 2].type);
		Assert.All (bm.blocks.Cast<Block> (), b => Assert.Equal (Block.Status.Wait, b.status));
		Assert.Equal (0, bm.fallTotal);
		NoExceptions ();
	}

	[Fact]
	public void AFallThatMakesARunIsAComboScoredReleasesSquaredTimesComboWithTimeBonus ()
	{
		Open ("Classic");
		// Column 0 holds 1,1 above the run and 1,1,1 below it: the fall joins them into five.
		Paint ("", "", "1", "1", "00.00", "1.0", "1", "1", "2");
		TimeGauge gauge = Find<TimeGauge> ();
		gauge.restTime = 30;
		Drag (5, 2, 4, 2);
		// The drag has started the timer (Job02). Stopping it again keeps restTime at 30 plus
		// bonuses alone.
		gauge.stop = true;
		PlayerLoop.Wait (2.5f);
		// The first clear, 5 blocks at combo 1, gives 25; the fall's clear, 5 at combo 2, gives
		// 50. Time gains 0.175 per release and combo step: (5 + 10) × 0.175 = 2.625 s. The label's
		// 10 equals 5 × 2.
		Assert.Equal (5 * 5 * 1 + 5 * 5 * 2, Find<Score> ().currentValue);
		Assert.Equal ("10", Find<Effect> ().label.text);
		Assert.Equal (30 + (5 * 1 + 5 * 2) * 0.175f, gauge.restTime, 3);
		NoExceptions ();
	}

	[Fact]
	public void AfterThreeIdleSecondsTheBoardsOneMoveIsHinted ()
	{
		Open ("Classic");
		Paint ("", "", "", "", "00.00", "..0");
		Drag (8, 7, 8, 8);   // a bounce: the board is searched again once idle
		PlayerLoop.Wait (2.8f);
		Assert.Equal (1f, bm.blocks [5, 2].sprite.transform.localScale.x);
		PlayerLoop.Wait (1.2f);
		float a = 0, b = 0, other = 0;
		// Over forty frames, the largest distance from scale 1 must pass 0.2 for the 0 at (5,2)
		// and for the gap (4,2) it would fill, and must stay 0 at (0,0), which is outside the
		// move.
		for (int i = 0; i < 40; i++) {
			PlayerLoop.Step ();
			a = System.Math.Max (a, Mathf.Abs (bm.blocks [5, 2].sprite.transform.localScale.x - 1));
			b = System.Math.Max (b, Mathf.Abs (bm.blocks [4, 2].sprite.transform.localScale.x - 1));
			other = System.Math.Max (other, Mathf.Abs (bm.blocks [0, 0].sprite.transform.localScale.x - 1));
		}
		Assert.True (a > 0.2f && b > 0.2f && other == 0, a + " " + b + " " + other);
		NoExceptions ();
	}

	[Fact]
	public void LevelThresholdsAccumulateAndGrowPastTheTableWhileTheSpeedIsCapped ()
	{
		Open ("Classic");
		bm.blockReleaseFuncs.Clear ();   // board clears add no score here
		ClassicModeManager classic = Find<ClassicModeManager> ();
		Score score = Find<Score> ();
		// The steps between thresholds are 300, 600, 1000, then 11000, 12000 and 13000, growing by
		// 1000 a level past the table. Speed rises by 0.2 a level from 1.2 and stays at 2.
		int[] thresholds = { 300, 900, 1900, 12900, 24900, 37900 };
		float[] speeds = { 1.2f, 1.4f, 1.6f, 1.8f, 2f, 2f };
		for (int i = 0; i < thresholds.Length; i++) {
			score.currentValue = thresholds [i] - 1;
			PlayerLoop.Wait (0.2f);
			Assert.False (bm.stopFlag);   // no level-up started
			score.currentValue = thresholds [i];
			// 5.1 s covers a whole level-up, which Job03 shows as about 3 s to slide out and 2 s
			// to come back.
			PlayerLoop.Wait (5.1f);
			Assert.Equal ((i + 2).ToString (), classic.levelLabel.text);
			Assert.Equal (speeds [i], Find<TimeGauge> ().speed, 3);
		}
		NoExceptions ();
	}

	[Fact]
	public void BeforeTheFirstMouseUpPauseOpensNoMenu ()
	{
		// Unlike Job05, nothing is clicked first, so the timer has not started.
		Open ("Classic");
		PlayerLoop.Pause ();
		PlayerLoop.Wait (0.4f);
		Assert.True (GameObject.Find ("MenuWindow").transform.localScale.y < 0.01f);
		Assert.False (bm.stopFlag);
		Assert.True (Find<TimeGauge> ().stop);
		NoExceptions ();
	}
}
