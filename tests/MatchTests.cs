// Match play: from the match setup through the holes to the score card and back.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	/// <summary>
	/// Every lookup of the match screen's UI objects starts with this prefix.
	/// </summary>
	const string UI = "GAMEPLAY_PUTTINGMATCH/";

	/// <summary>Main menu, the match setup, then its start button with that many players.</summary>
	static Game Start(int players, int holes = 18, float concede = 0.5f)
	{
		Game g = new Game();
		// These static settings are set before the match starts, so each test chooses its own hole
		// count and concede distance.
		SelectMatchPlayManager.m_gameHoleNum = holes;
		SelectMatchPlayManager.m_concedeValue = concede;
		g.Call("Btn_Match");
		// The setup scene gets one second to load before its manager is looked up.
		g.Wait(1f);
		Assert.NotNull(g.Script<SelectMatchPlayManager>());
		g.Call("clickStartMatch", players);
		g.Wait(0.5f);
		return g;
	}

	/// <summary>The sensor reports the ball and a straight putt; runs until the ball has stopped and been scored.</summary>
	static void Putt(Game g, float speed, float after = 0.5f)
	{
		// Clearing the log first means the StopCheck search below can only find this putt's stop.
		g.ClearLog();
		g.Do("ball");
		g.Wait(0.2f);
		// The putt command takes speed, distance and angle. Invariant culture writes 1.5 as "1.5"
		// on any machine culture.
		g.Do("putt " + speed.ToString(CultureInfo.InvariantCulture) + " 3 0");
		// Polls in 0.1 s steps, at most 400 times (40 game seconds), and ends as soon as the stop
		// check is logged.
		for (int i = 0; i < 400 && !g.Logged("=== StopCheck ==="); i++) g.Wait(0.1f);
		Assert.True(g.Logged("=== StopCheck ==="), "the ball never stopped");
		// The extra wait covers scoring and the turn change. The score card test passes 6.5 s so
		// that the hole-out sequence can finish.
		g.Wait(after);
	}

	static string Shots(Game g, int player) { return g.Text(UI + "USERS/Player" + player + "/Shot"); }
	/// <summary>
	/// The ball's material shows whose turn it is: ball-w for player 1 and ball-b for player 2 in
	/// these two-player tests.
	/// </summary>
	static string BallColour(Game g) { return g.Script<BallCtrl>().GetComponent<Renderer>().material.name; }

	[Fact]
	public void StartOpensHoleOneAndTheGuidesGiveTheAimHint()
	{
		Game g = Start(2);
		Assert.Equal("PRACTICE GREEN", g.Text(UI + "TopBar/CourseName"));
		Assert.Equal("1 HOLE", g.Text(UI + "TopBar/Hole"));
		Assert.Equal("18 HOLE GAME", g.Text(UI + "TopBar/HoleGame"));
		Assert.Equal("0(3.0m)", g.Text(UI + "control Green/Speed"));
		// A fresh hole starts each player's shot count at 2 and score at 0. On this par-4 hole,
		// holing out at 3 shots then scores 3 - 4 = -1.
		Assert.Equal(new[] { "2", "0", "2", "0" }, new[] { Shots(g, 1), g.Text(UI + "USERS/Player1/Score"), Shots(g, 2), g.Text(UI + "USERS/Player2/Score") });
		Assert.False(g.Active(UI + "USERS/Player3"));
		Vector3 ball = g.Script<BallCtrl>().transform.position;
		// The ball must sit within 5 cm of one of the two tee markers.
		Assert.Contains(new[] { "04_TEE_SHOT_POS_01", "04_TEE_SHOT_POS_02" }, t => Vector3.Distance(g.Find(t).transform.position, ball) < 0.05f);
		Assert.Equal("Material/ball-w", BallColour(g));
		Assert.False(g.Active(UI + "PGArrow"));

		// The guides get five seconds to roll out and settle.
		g.Wait(5f);
		PuttingGuide[] guides = Engine.AllActive().Select(o => o.GetComponent<PuttingGuide>()).Where(p => p != null).ToArray();
		// Twenty-one guides are expected, and all of them must have moved more than 1 m from the
		// ball.
		Assert.Equal(21, guides.Length);
		Assert.All(guides, p => Assert.True(Vector3.Distance(p.transform.position, ball) > 1f));
		// A flat green: the straight guide stops nearest the cup.
		Assert.Equal("Hit Straight", g.Text(UI + "PGArrow/PGMsg"));
		Assert.Equal(0f, g.Script<MatchPlayManager>().m_anglePG);
		Assert.False(g.Active(UI + "PGArrow/PGHoleCupLeft") || g.Active(UI + "PGArrow/PGHoleCupRight"));
		g.NoErrors();
	}

	[Fact]
	public void APuttCountsAStrokeAndTheFarthestPlayerPuttsNext()
	{
		Game g = Start(2);
		// Player 1 putts first: the shot count goes from 2 to 3, and the ball turns to ball-b for
		// player 2.
		g.Wait(1f);
		Putt(g, 1.5f);
		Assert.Equal("3", Shots(g, 1));
		Assert.Equal("2", Shots(g, 2));
		Assert.Equal("Material/ball-b", BallColour(g));
		Assert.True(g.Logged("[sound] Sound/Voice_Putting_1"));
		// Player 2 barely moves the ball, stays the farther one, and putts again.
		Putt(g, 0.3f);
		Assert.Equal("3", Shots(g, 2));
		Assert.Equal("Material/ball-b", BallColour(g));
		// Player 2 has putted twice and is still not holed out, so the turn stays with player 2.
		Assert.False(SelectMatchPlayManager.getUserForCurrentHole(2).m_isHoleOut);
		Putt(g, 0.3f);
		Assert.Equal("4", Shots(g, 2));
		g.NoErrors();
	}

	[Fact]
	public void ABallInTheCupHolesOutWithItsScoreAgainstPar()
	{
		Game g = Start(1);
		// A speed of 4 reaches the cup. Three shots on par 4 gives the -1 birdie checked below.
		Putt(g, 4f);
		Assert.Equal("3", Shots(g, 1));
		Assert.True(g.Logged("[sound] Sound/Effect_Bound_Cup"));
		foreach (string s in new[] { "Birdie", "Birdie_End", "Birdie_Fanfare" }) Assert.True(g.Logged("[sound] Sound/" + s), s);
		Assert.StartsWith("score/birdie/", g.Sprite(UI + "ScoreMsg"));
		Assert.True(SelectMatchPlayManager.getUserForHole(1, 1).m_isHoleOut);
		Assert.Equal(-1, SelectMatchPlayManager.getUserForHole(1, 1).m_currentScore);
		g.NoErrors();
	}

	[Fact]
	public void KeySPuttsWithTheGuidesForceAndAngle()
	{
		Game g = Start(1);
		g.Wait(5f);
		MatchPlayManager m = g.Script<MatchPlayManager>();
		BallCtrl ball = g.Script<BallCtrl>();
		// The test expects the guide's force to be under 40 before the key press.
		Assert.True(m.m_forcePG < 40f);
		g.ClearLog();
		// Key s starts the putt at once, with no sensor reading. It uses the guide's force and 1.5
		// times its angle, the same factor a sensor angle gets (4 degrees turns the ball 6 in
		// practice).
		g.Do("key s");
		Assert.True(ball.bStart);
		Assert.Equal(m.m_forcePG, ball._force);
		Assert.Equal(m.m_anglePG * 1.5f, ball.value_ground_line_angle);
		Assert.True(g.Logged("[sound] Sound/HitSound"));
		for (int i = 0; i < 300 && !g.Logged("=== StopCheck ==="); i++) g.Wait(0.1f);
		Assert.Equal("3", Shots(g, 1));
		g.NoErrors();
	}

	[Fact]
	public void MulliganReplaysThePreviousPlayersShotAndCancelChangesNothing()
	{
		Game g = Start(2);
		Vector3 tee = g.Script<BallCtrl>().transform.position;
		Putt(g, 1.5f);
		// Cancelling the mulligan leaves the shot count, the turn and player 1's mulligan count of
		// 1 as they were.
		g.Call("ShowMulliganMsgBox");
		Assert.True(g.Active(UI + "MulliganMsgBox"));
		g.Call("CancelMulligan");
		Assert.False(g.Active(UI + "MulliganMsgBox"));
		Assert.Equal("3", Shots(g, 1));
		Assert.Equal("Material/ball-b", BallColour(g));
		Assert.Equal(1, SelectMatchPlayManager.m_mulliganForUser[0]);

		g.Call("ShowMulliganMsgBox");
		// OK undoes player 1's putt. The count drops to 2, the ball returns to within 1 cm of the
		// tee, the turn goes back to player 1 and the mulligan is spent.
		g.Call("OkMulligan");
		Assert.False(g.Active(UI + "MulliganMsgBox"));
		Assert.Equal("2", Shots(g, 1));
		Assert.Equal(0, SelectMatchPlayManager.m_mulliganForUser[0]);
		Assert.Equal("Material/ball-w", BallColour(g));
		Assert.True(Vector3.Distance(tee, g.Script<BallCtrl>().transform.position) < 0.01f);
		Putt(g, 1.5f);
		Assert.Equal("3", Shots(g, 1));
		Assert.Equal("Material/ball-b", BallColour(g));
		// Player 1's one mulligan is spent: a second one changes nothing.
		g.Call("OkMulligan");
		// A repeated OkMulligan changes no shot, turn or count.
		Assert.Equal("3", Shots(g, 1));
		Assert.Equal("Material/ball-b", BallColour(g));
		Assert.Equal(0, SelectMatchPlayManager.m_mulliganForUser[0]);
		g.NoErrors();
	}

	/// <summary>Runs until done, and gives how far along the x axis from start the object got at most.</summary>
	static float Farthest(Game g, Transform t, Vector3 start, System.Func<bool> done)
	{
		// The loop tracks the largest x progress in 0.02 s steps, up to 600 steps (12 game
		// seconds). Callers compare the final x against it to see how far the object rolled back.
		float far = 0f;
		for (int i = 0; i < 600 && !done(); i++) { g.Wait(0.02f); far = Mathf.Max(far, t.position.x - start.x); }
		// Fails when done never became true within the 12 seconds.
		Assert.True(done());
		return far;
	}

	[Fact]
	public void UphillAlongTheXAxisTheBallAndItsGuideStopWhereTheyTurnBack()
	{
		Game g = Start(1);
		g.Wait(6f);
		BallCtrl ball = g.Script<BallCtrl>();
		ball.SetLieDistancePositionForMatch(3f, new Vector3(-3f, 0f, 0f));
		g.Wait(0.1f);
		// The green tilted 4 degrees up toward +x about the line the ball lies on, so the ball stays on it.
		Transform green = g.Find("Green").transform;
		green.rotation = Quaternion.Euler(0f, 0f, 4f);
		green.position = green.rotation * new Vector3(3f, 0f, 10f) + new Vector3(-3f, 0f, 0f);
		g.Wait(0.1f);
		Vector3 start = ball.transform.position;
		PuttingGuide guide = g.Script<PuttingGuide>();
		// A single guide is started by hand with angle 5 and force 4. The test treats a nonzero
		// m_startIndex as that guide having stopped.
		guide.m_anglePG = 5f;
		guide.StartPG(4f, start, ball._hole_up.position);
		float far = Farthest(g, guide.transform, start, () => guide.m_startIndex != 0);
		// Stopping at most 0.2 m short of the farthest point means the guide did not roll back
		// down the slope once it turned.
		Assert.InRange(guide.transform.position.x - start.x, far - 0.2f, far);
		g.Do("ball");
		g.Wait(0.2f);
		g.ClearLog();
		// Speed 3 and distance 3 with angle 5 match the guide's aim above.
		g.Do("putt 3 3 5");
		far = Farthest(g, ball.transform, start, () => g.Logged("=== StopCheck ==="));
		Assert.InRange(ball.transform.position.x - start.x, far - 0.2f, far);
		g.NoErrors();
	}

	[Fact]
	public void GreenSpeedStepsAndStopsAtMinusAndPlusFive()
	{
		Game g = Start(1);
		g.Call("clickPreGreenSpeed", 1);
		// Argument 1 lowers the speed one step and 0 raises it. Six more steps down from -1 would
		// reach -7, but the speed stays at -5 (1.8 m). Twelve steps up from -4 would reach +8, but
		// it stays at +5 (4.5 m).
		Assert.Equal("-1(2.7m)", g.Text(UI + "control Green/Speed"));
		for (int i = 0; i < 6; i++) g.Call("clickPreGreenSpeed", 1);
		Assert.Equal("-5(1.8m)", g.Text(UI + "control Green/Speed"));
		// At -5 the ball's angular drag is expected to be 0.75, to three decimals.
		Assert.Equal(0.75f, g.Script<BallCtrl>().GetComponent<Rigidbody>().angularDrag, 3);
		g.Call("clickPreGreenSpeed", 0);
		Assert.Equal("-4(2.0m)", g.Text(UI + "control Green/Speed"));
		for (int i = 0; i < 12; i++) g.Call("clickPreGreenSpeed", 0);
		Assert.Equal("+5(4.5m)", g.Text(UI + "control Green/Speed"));
		g.NoErrors();
	}

	[Fact]
	public void ScoreCardThenTheNextHoleByScoreThenGameOverAndBackToTheSetup()
	{
		Game g = Start(2, 2);
		Putt(g, 0.3f);
		// After player 1's weak putt, player 2 is farther from the cup and putts next.
		Putt(g, 4f, 6.5f);          // player 2, farther, holes out: birdie
		Putt(g, 4f, 6.5f);          // player 1 holes out: par
		Assert.True(g.Active(UI + "ScoreCard"));
		Assert.Equal("4", g.Text(UI + "ScoreCard/ParLines/1h"));
		string[] cells = { "1h", "1to9", "10to18", "total" };
		// Par is 4. Player 1 holed out at 4 for 0 in every cell. Player 2's -1 shows in the hole,
		// 1to9 and total cells, and 10to18 stays 0.
		Assert.Equal(new[] { "0", "0", "0", "0" }, cells.Select(c => g.Text(UI + "ScoreCard/User1/" + c)));
		Assert.Equal(new[] { "-1", "-1", "0", "-1" }, cells.Select(c => g.Text(UI + "ScoreCard/User2/" + c)));
		// Hole 2 has not been played yet, so its cell is empty.
		Assert.Equal("", g.Text(UI + "ScoreCard/User1/2h"));

		// Closing the card moves play to hole 2 after 1.5 s.
		g.Call("closeScoreCard");
		g.Wait(1.5f);
		Assert.Equal("2 HOLE", g.Text(UI + "TopBar/Hole"));
		Assert.Equal("-1", g.Text(UI + "USERS/Player2/Score"));
		Assert.Equal("Material/ball-b", BallColour(g));   // the better hole-1 score putts first
		Putt(g, 4f, 6.5f);
		Putt(g, 4f, 6.5f);
		Assert.Equal("-2", g.Text(UI + "ScoreCard/User2/total"));
		// With a 2-hole game, the game-over screen is expected 1.6 s after the last score.
		g.Wait(1.6f);
		Assert.True(g.Active(UI + "GameOver"));
		// Exit leaves the match: the setup manager is back and no MatchPlayManager remains.
		g.Call("Button_ClickExit");
		g.Wait(1.5f);
		Assert.NotNull(g.Script<SelectMatchPlayManager>());
		Assert.Null(g.Script<MatchPlayManager>());
		g.NoErrors();
	}

	[Fact]
	public void OnAGreenSlopingSidewaysTheGuidesAimUphillWithTheCupIcons()
	{
		// This test skips Start so that the green can be rotated 0.02 s into the match, before the
		// guides run.
		Game g = new Game();
		g.Call("Btn_Match");
		g.Wait(1f);
		g.Call("clickStartMatch", 1);
		g.Wait(0.02f);
		g.Find("Green").transform.Rotate(0f, 0f, 1f);   // the right side up
		g.Wait(6f);
		float angle = g.Script<MatchPlayManager>().m_anglePG;
		Assert.True(angle > 0f, "aim " + angle);
		Assert.Equal("", g.Text(UI + "PGArrow/PGMsg"));
		Assert.False(g.Active(UI + "PGArrow/PGHoleCupLeft"));
		Assert.False(g.Active(UI + "PGArrow/PGHoleCupRight/HoleCup_00"));
		Assert.True(g.Active(UI + "PGArrow/PGHoleCupRight/HoleCup_01"));
		// The arrow turns the opposite way to the aim. An aim of 3 degrees, for example, gives a z
		// angle of 357, checked to 2 decimals.
		Assert.Equal(360f - angle, g.Find(UI + "PGArrow").transform.eulerAngles.z, 2);
		g.NoErrors();
	}

	[Fact]
	public void AStopWithinTheConcedeDistanceIsConcededWithOneMoreStroke()
	{
		// A concede distance of 10 covers where a 0.3 putt stops. The count goes from 2 to 3 for
		// the putt and to 4 for the conceded stroke, which is par on this hole.
		Game g = Start(1, 18, 10f);
		Putt(g, 0.3f, 0.1f);
		Assert.Equal("4", Shots(g, 1));
		Assert.Equal("UI/concede 1", g.Find("ChanceMsg").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.True(g.Logged("[sound] Sound/ConcedeSound"));
		Assert.False(g.Logged("[sound] Sound/Par_Fanfare"));
		// The par fanfare comes only after a delay, so it is missing at first and logged 1.2 s
		// later.
		g.Wait(1.2f);
		Assert.True(g.Logged("[sound] Sound/Par_Fanfare"));
		Assert.StartsWith("score/par/", g.Sprite(UI + "ScoreMsg"));
		Assert.Equal(0, SelectMatchPlayManager.getUserForHole(1, 1).m_currentScore);
		g.NoErrors();
	}

	[Fact]
	public void AtTwiceParThePlayerIsHoledOutWithDoublePar()
	{
		Game g = Start(1);
		// Five weak putts take the count from 2 to 7 without holing out. The sixth reaches 8,
		// twice the par of 4, and ends the hole as double par.
		for (int i = 0; i < 5; i++) Putt(g, 0.3f);
		Assert.Equal("7", Shots(g, 1));
		Assert.False(SelectMatchPlayManager.getUserForHole(1, 1).m_isHoleOut);
		Putt(g, 0.3f);
		Assert.Equal("8", Shots(g, 1));
		Assert.True(SelectMatchPlayManager.getUserForHole(1, 1).m_isHoleOut);
		Assert.True(g.Logged("[sound] Sound/DoublePar"));
		Assert.Equal("score/double_par", g.Sprite(UI + "ScoreMsg"));
		g.NoErrors();
	}
}
