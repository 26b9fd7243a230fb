// Practice mode through the host's boot code: sensor putts, the history, the controls.
using System.Globalization;
using UnityEngine;
using Xunit;

public class PracticeTests
{
	/// <summary>
	/// Enters practice from the main menu and allows one second for the scene to load.
	/// </summary>
	static Game Practice()
	{
		Game g = new Game();
		g.Call("Btn_Practice");
		g.Wait(1);
		return g;
	}
	/// <summary>A sensor putt, then time for the roll, the stop check and the reset.</summary>
	static void Putt(Game g, string speedDistAngle) { g.Do("putt " + speedDistAngle); g.Wait(12); }
	/// <summary>History row r: col 1 angle, 2 distance moved, 3 distance remaining.</summary>
	static string Row(Game g, int col, int r) { return g.Text("/Canvas/practice score/Text 0" + col + "-0" + r); }
	/// <summary>
	/// Strips a trailing "m" and parses with a '.' decimal point, so "2.3m" gives 2.3.
	/// </summary>
	static float Num(string s) { return float.Parse(s.TrimEnd('m'), CultureInfo.InvariantCulture); }
	/// <summary>
	/// Putts, then reads column 2 of row 1, the distance moved by the newest putt.
	/// </summary>
	static float Moved(Game g, string putt) { Putt(g, putt); return Num(Row(g, 2, 1)); }
	/// <summary>
	/// Presses the handler that many times, then waits 0.1 s for the screen to update.
	/// </summary>
	static void Press(Game g, string handler, int times) { for (int i = 0; i < times; i++) g.Call(handler); g.Wait(0.1f); }

	[Fact]
	public void ScreenOpensFiveMetresOutWithTheBallOnTheGreen()
	{
		Game g = Practice();
		// Practice opens 5 m from the hole at green speed 0 (3.0 m).
		Assert.Equal("5", g.Text("/Canvas/control distance/control distance txt"));
		Assert.Equal("0(3.0m)", g.Text("/Canvas/control Green/control Green Text "));
		Assert.Equal("5.0m", g.Text("/Canvas/Information bar 01/Text 02"));
		BallCtrl ball = g.Script<BallCtrl>();
		Assert.Equal(5f, ball.GetHoleDistance(), 2);
		RaycastHit hit;
		Assert.True(Physics.Raycast(ball.transform.position, Vector3.down, out hit, Mathf.Infinity));
		Assert.Equal("Green", hit.collider.name);
		// The ray from the ball must hit the green 0.0214 below it, to 3 decimals.
		Assert.Equal(0.0214f, hit.distance, 3);
		Assert.True(g.Logged("[sound] Sound/BG_Bird (loop)"));
		g.NoErrors();
	}

	[Fact]
	public void PuttRollsTowardTheHoleAndFillsTheHistoryNewestFirst()
	{
		Game g = Practice();
		Assert.True(g.Active("/Canvas/ball ready"));
		g.Do("ball");
		g.Wait(0.1f);
		// The ball command hides the ball-ready sign and plays the Ready sound.
		Assert.False(g.Active("/Canvas/ball ready"));
		Assert.True(g.Logged("[sound] Sound/Ready"));
		g.Do("putt 2.0 2.0 0");
		g.Wait(1);
		Assert.NotEqual("0.0m", g.Text("/Canvas/Information bar 01/Text 03"));
		float remain = Num(g.Text("/Canvas/Information bar 01/Text 02"));
		Assert.InRange(remain, 1f, 4.9f);
		// The green controls stay hidden while the ball rolls. They come back after the reset, 12
		// s after the putt.
		Assert.False(g.Active("/Canvas/control Green"));
		g.Wait(11);
		Assert.True(g.Active("/Canvas/control Green") && g.Active("/Canvas/Exit button"));
		Assert.Equal("0.0", Row(g, 1, 1));
		float moved = Num(Row(g, 2, 1));
		Assert.InRange(moved, 2f, 4.5f);
		// For a straight putt, distance moved plus distance remaining comes back to the starting 5
		// m, to one decimal.
		Assert.Equal(5f, moved + Num(Row(g, 3, 1)), 1);
		Assert.True(g.Active("/Canvas/target/TargetBall(Clone)"));
		Putt(g, "2.0 2.0 1");
		Putt(g, "2.0 2.0 -1");
		// The newest putt fills row 1. Angles keep their sign and are multiplied by 1.5, so -1, 1
		// and 0 show as -1.5, 1.5 and 0.0.
		Assert.Equal(new[] { "-1.5", "1.5", "0.0" }, new[] { Row(g, 1, 1), Row(g, 1, 2), Row(g, 1, 3) });
		g.NoErrors();
	}

	[Fact]
	public void SensorAngleTurnsTheBallOneAndAHalfTimesAndBeyond40IsDropped()
	{
		Game g = Practice();
		BallCtrl ball = g.Script<BallCtrl>();
		float yaw = ball.transform.eulerAngles.y;
		g.Do("putt 2.0 2.0 4");
		g.Wait(0.2f);
		// A sensor angle of 4 turns the ball 4 × 1.5 = 6 degrees, to one decimal.
		Assert.Equal(6f, Mathf.DeltaAngle(yaw, ball.transform.eulerAngles.y), 1);
		g.Wait(12);
		Assert.Equal("6.0", Row(g, 1, 1));
		Vector3 at = ball.transform.position;
		g.ClearLog();
		// Angles over 40 are dropped: the ball stays where it is, no hit sound plays, and the
		// history keeps its 6.0 row.
		Putt(g, "2.0 2.0 45");
		Assert.Equal(at, ball.transform.position);
		Assert.False(g.Logged("Sound/Hit"));
		Assert.False(ball.bStart || ball.scpSensor.isShot);
		Assert.Equal("6.0", Row(g, 1, 1));
	}

	[Fact]
	public void StrongerPuttsAndFasterGreensRollFartherAndTheControlsStopAtTheirLimits()
	{
		Game g = Practice();
		Assert.True(Moved(g, "2.0 2.0 0") < Moved(g, "2.5 2.0 0"));
		// One step slower, then two faster than that. The same putt must roll farther on the
		// faster green.
		Press(g, "Btn_green_prev", 1);
		float slow = Moved(g, "2.0 2.0 0");
		Press(g, "Btn_green_next", 2);
		Assert.True(slow < Moved(g, "2.0 2.0 0"));
		// Six steps up from +1 would reach +7, but the speed stops at +5. The twelve steps down
		// then stop at -5.
		Press(g, "Btn_green_next", 6);
		Assert.Equal("+5(4.5m)", g.Text("/Canvas/control Green/control Green Text "));
		Press(g, "Btn_green_prev", 12);
		Assert.Equal("-5(1.8m)", g.Text("/Canvas/control Green/control Green Text "));
		BallCtrl ball = g.Script<BallCtrl>();
		// Seventeen steps from 5 m would reach 22 m, but the distance stops at 20. Twenty-one
		// steps down from 20 stop at 1 m.
		Press(g, "Btn_distance_next", 17);
		Assert.Equal("20", g.Text("/Canvas/control distance/control distance txt"));
		Assert.Equal(20f, ball.GetHoleDistance(), 2);
		Press(g, "Btn_distance_prev", 21);
		Assert.Equal("1m", g.Text("/Canvas/slope Bar/Text 01"));
		Assert.Equal(1f, ball.GetHoleDistance(), 2);
		g.NoErrors();
	}

	[Fact]
	public void LieButtonsTiltAndTurnTheGreenAndResetRestoresIt()
	{
		Game g = Practice();
		float level = Moved(g, "2.0 2.0 0");
		Press(g, "Btn_lie_up", 1);
		// One step uphill shows a slope of 0.01 and an adjusted distance of 5.2 m, and brings up
		// the grid. The same putt then rolls less than on the level green.
		Assert.Equal("0.01(0.0)", g.Text("/Canvas/slope Bar/Text 02"));
		Assert.Equal("5.2m", g.Text("/Canvas/slope Bar/Text 03"));
		Assert.True(g.Active("GridRenderer(Clone)"));
		Assert.True(Moved(g, "2.0 2.0 0") < level);
		// Left sets the side value to -0.5. Two steps right from there give 0.5.
		Press(g, "Btn_lie_left", 1);
		Assert.Equal("0.01(-0.5)", g.Text("/Canvas/slope Bar/Text 02"));
		Press(g, "Btn_lie_right", 2);
		Assert.Equal("0.01(0.5)", g.Text("/Canvas/slope Bar/Text 02"));
		Transform green = g.Find("Green").transform;
		Assert.NotEqual(Quaternion.identity, green.rotation);
		// Reset returns the slope text, the adjusted distance and the green's rotation to level,
		// and removes the grid.
		Press(g, "Btn_lie_reset", 1);
		Assert.Equal("0.00(0.0)", g.Text("/Canvas/slope Bar/Text 02"));
		Assert.Equal("5.0m", g.Text("/Canvas/slope Bar/Text 03"));
		Assert.Equal(Quaternion.identity, green.rotation);
		Assert.False(g.Active("GridRenderer(Clone)"));
		g.NoErrors();
	}

	[Fact]
	public void GridPointsPastTheGreensEdgeKeepTheirHeight()
	{
		Game g = Practice();
		// A green that ends at the cup, so the grid's rows past it have nothing beneath them.
		g.Find("Green").GetComponent<MeshCollider>().size = new Vector3(60f, 1f, 20f);
		Press(g, "Btn_lie_up", 1);
		// pos_6_14 is a grid point past the shortened green. Its height must not change over the
		// next 10.1 s.
		Transform point = g.Find("GridRenderer(Clone)/pos_6_14").transform;
		float y = point.position.y;
		g.Wait(10.1f);
		Assert.Equal(y, point.position.y, 3);
		g.NoErrors();
	}

	[Fact]
	public void PuttOverTheCupPlaysTheHoleInSoundsAndLogsNothingRemaining()
	{
		Game g = Practice();
		// At speed 3 the straight putt drops in, so the history shows the full 5.0 m moved and 0.0
		// m remaining.
		Putt(g, "3.0 2.0 0");
		Assert.True(g.Logged("[sound] Sound/Effect_Bound_Cup") && g.Logged("[sound] Sound/Voice_NicePut"));
		Assert.False(g.Logged("Voice_awoo"));
		Assert.Equal("0.0m", Row(g, 3, 1));
		Assert.Equal("5.0m", Row(g, 2, 1));
	}

	[Fact]
	public void NearMissThatRollsOnPlaysTheVoiceOnce()
	{
		Game g = Practice();
		// The same speed at angle 1 misses the cup and rolls on, and the voice must play exactly
		// once.
		Putt(g, "3.0 2.0 1");
		Assert.Equal(1, g.Count("[sound] Sound/Voice_awoo"));
		Assert.False(g.Logged("Effect_Bound_Cup"));
	}

	[Fact]
	public void ExitReturnsToTheMainMenu()
	{
		Game g = Practice();
		// Exit goes back to the main menu and removes the practice scoreboard and the ball.
		g.Call("Btn_Exit");
		g.Wait(0.5f);
		Assert.True(g.Active("/Canvas/main button-PRACTICE"));
		Assert.False(g.Active("/Canvas/practice score"));
		Assert.Null(g.Script<BallCtrl>());
		g.NoErrors();
	}

	// ---- rules ----

	[Fact]
	public void AnglesUpTo40AreTakenAndAFourthPuttPushesTheOldestRowOut()
	{
		Game g = Practice();
		// Angles of 40 and -40 are taken and -40.01 is dropped, leaving four accepted putts for
		// three rows. The rows read -2, 2 and -40 times 1.5, and the row for 40 has been pushed
		// out.
		Putt(g, "0.5 1.0 40");
		Putt(g, "0.5 1.0 -40");
		Putt(g, "0.5 1.0 -40.01");
		Putt(g, "0.5 1.0 2");
		Putt(g, "0.5 1.0 -2");
		Assert.Equal(new[] { "-3.0", "3.0", "-60.0" }, new[] { Row(g, 1, 1), Row(g, 1, 2), Row(g, 1, 3) });
	}

	[Fact]
	public void AdjustedDistanceGrowsUphillAndShrinksDownhill()
	{
		Game g = Practice();
		// One step down shows -0.01 and 4.9 m. Three steps up land at 0.02 with 5.4 m. One more
		// metre of distance gives 6.4 m, so the 0.4 m added for the slope holds at 6 m too.
		Press(g, "Btn_lie_down", 1);
		Assert.Equal("-0.01(0.0)", g.Text("/Canvas/slope Bar/Text 02"));
		Assert.Equal("4.9m", g.Text("/Canvas/slope Bar/Text 03"));
		Press(g, "Btn_lie_up", 3);
		Assert.Equal("5.4m", g.Text("/Canvas/slope Bar/Text 03"));
		Press(g, "Btn_distance_next", 1);
		Assert.Equal("6.4m", g.Text("/Canvas/slope Bar/Text 03"));
	}

	[Fact]
	public void StopOffTheTargetBoardDrawsNoMarker()
	{
		Game g = Practice();
		// This weak putt stops more than 2.5 m short, and no marker is drawn on the target board.
		Putt(g, "1.0 1.0 0");
		Assert.True(Num(Row(g, 3, 1)) > 2.5f);
		Assert.False(g.Active("/Canvas/target/TargetBall(Clone)"));
	}
}
