// The target game's setup, play, today's scores and the operator double tap.
using System;
using System.IO;
using System.Linq;
using Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TargetTests
{
	/// <summary>
	/// Opt is the path prefix for the option popup's children. Pin's {0} fills the digit after
	/// "Text 0", so Row(g, Pin, 4) reads the four PIN digit texts "...Text 01" to "...Text 04".
	/// </summary>
	const string Opt = "/Canvas/popup back/option background/", Pin = "/Canvas/popup back/password popup/password button/password button Text 0{0}";
	/// <summary>
	/// Price is built on Opt, so it names the charge text inside the option popup; Credit is the
	/// price bar's credit figure, read as a plain number such as "2000".
	/// </summary>
	const string Price = Opt + "option button charge info/option button charge info Text", Credit = "/Canvas/price bar/price bar Text 02";

	/// <summary>
	/// Sends a command to ComActivity's Command handler; the default is one 1000 coin, and other
	/// tests pass "coin_500" or "coin_5000".
	/// </summary>
	static void Coin(Game g, string c = "coin_1000") { g.Find("ComActivity").SendMessage("Command", c); }
	/// <summary>
	/// Each loop pass inserts one 1000 coin, so at the default price of 1000 Setup(2) leaves credit
	/// 2000 and the 2P button. The wait lets the coin messages take effect before callers assert.
	/// </summary>
	static Game Setup(int coins)
	{
		Game g = new Game();
		g.Call("Btn_Target");
		for (int i = 0; i < coins; i++) Coin(g);
		g.Wait(0.1f);
		return g;
	}
	/// <summary>
	/// Pays one default-priced coin per player, then picks the attempt count and starts; Play(2, 2)
	/// gives two players with two putts each per distance.
	/// </summary>
	static Game Play(int players, int attempts)
	{
		Game g = Setup(players);
		g.Call("Btn_Attempt_Count_" + attempts);
		g.Call("Btn_Start");
		g.Wait(0.1f);
		return g;
	}
	/// <summary>A putt as the ball reports it (StartCheck, its stop check), stopping dist m short of
	/// the cup (0: holed, through the cup's trigger); the points the popup showed (after the hole-in's delay).</summary>
	static string Putt(Game g, float dist)
	{
		BallCtrl b = g.Script<BallCtrl>();
		// StartCheck comes before the ball is moved, so what follows is treated as a fresh putt.
		g.Script<TargetPlayManager2>().StartCheck();
		// dist runs along -z from _hole_up, so 0.4 leaves the ball 0.4 m short of the cup.
		b.transform.position = b._hole_up.position + new Vector3(0f, 0f, -dist);
		if (dist == 0f) b.SendMessage("OnTriggerEnter", g.Find("HOLE_CUP_IN_TRIGGER").GetComponent<Collider>());
		b.StartCoroutine("StopCheck");
		// A hole-in waits 5.6 s and any other stop 1.1 s before the popup is read; the later 2 s
		// lets play move on before the caller continues.
		g.Wait(dist == 0f ? 5.6f : 1.1f);
		string point = g.Text("/Canvas/point/Text");
		g.Wait(2f);
		return point;
	}
	static string Row(Game g, string format, int n)
	{
		// Fills format with 1..n and joins the texts with commas; blank texts give empty fields,
		// so four cleared digits read ",,,".
		return string.Join(",", Enumerable.Range(1, n).Select(i => g.Text(string.Format(format, i))));
	}
	/// <summary>
	/// 'd' maps to Btn_key_del, so "dddd1234" deletes four digits, then types 1234.
	/// </summary>
	static void Keys(Game g, string digits) { foreach (char c in digits) g.Call("Btn_key_" + (c == 'd' ? "del" : c.ToString())); }
	static string Players(Game g)
	{
		// Returns the first active Select Ball Bar button from 1P up, or "-" when none is active.
		for (int i = 1; i <= 4; i++) if (g.Active("/Canvas/Select Ball Bar button " + i + "P")) return i + "P";
		return "-";
	}

	[Fact]
	public void CreditShowsThePlayerButtonItPaysForAndStart()
	{
		// With no coins, neither a player button nor Start shows, and the price bar reads the
		// default 1000 per person.
		Game g = Setup(0);
		Assert.Equal("-", Players(g));
		Assert.False(g.Active("/Canvas/Start button"));
		Assert.Equal("1인/1000원", g.Text("/Canvas/price bar/price bar Text 01"));
		Assert.Equal("0", g.Text(Credit));
		Coin(g);
		Coin(g);
		g.Wait(0.1f);
		Assert.Equal("2P", Players(g));
		Assert.True(g.Active("/Canvas/Start button"));
		Assert.Equal("2000", g.Text(Credit));
		Assert.True(g.Logged("[sound] Sound/Coin_01"));
		g.NoErrors();
	}

	[Fact]
	public void DoubleTapOpensThePinAndThePricePageStepsAndSaves()
	{
		Game g = Setup(0);
		// One tap followed by a 0.5 s wait leaves the popup shut; two taps in a row open the PIN
		// popup.
		g.Do("tap /Canvas/option area");
		g.Wait(0.5f);
		Assert.False(g.Active("/Canvas/popup back"));
		g.Do("tap /Canvas/option area");
		g.Do("tap /Canvas/option area");
		g.Wait(0.5f);
		Assert.True(g.Active("/Canvas/popup back/password popup"));
		Keys(g, "1111");
		Assert.Equal("*,*,*,*", Row(g, Pin, 4));
		g.Call("Btn_Pwd_Yes");
		Assert.Equal("1000", g.Text(Price));
		string seen = "";
		// Right steps 1000, 2000, 3000, 4000, 5000, 10000 and sticks at 10000; left steps back and
		// sticks at 1000.
		for (int i = 0; i < 6; i++) { g.Call("Btn_Option_Charge_Right"); seen += g.Text(Price) + " "; }
		for (int i = 0; i < 6; i++) { g.Call("Btn_Option_Charge_Left"); seen += g.Text(Price) + " "; }
		Assert.Equal("2000 3000 4000 5000 10000 10000 5000 4000 3000 2000 1000 1000 ", seen);
		// One step right from 1000 gives 2000. Btn_Option_Yes writes it to charge.txt under g.Data
		// and to the price bar.
		g.Call("Btn_Option_Charge_Right");
		g.Call("Btn_Option_Yes");
		g.Wait(0.1f);
		Assert.Equal("2000", File.ReadAllText(Path.Combine(g.Data, "charge.txt")).Trim());
		Assert.Equal("1인/2000원", g.Text("/Canvas/price bar/price bar Text 01"));
		g.Call("Btn_Option_No");
		Assert.False(g.Active("/Canvas/popup back"));
		g.NoErrors();
	}

	[Fact]
	public void WrongPinKeepsThePopupANewPinReplacesTheOldAndTheCounterClears()
	{
		// The two coins put 2000 on the counter that Btn_Option_Cal shows later.
		Game g = Setup(2);
		g.Call("Btn_Option");
		Keys(g, "2222");
		g.Call("Btn_Pwd_Yes");
		// After a wrong PIN the digits are cleared and the option page stays hidden.
		Assert.Equal(",,,", Row(g, Pin, 4));
		Assert.False(g.Active(Opt.TrimEnd('/')));
		Keys(g, "1111");
		g.Call("Btn_Pwd_Yes");
		g.Call("Btn_Option_Pwd");
		Assert.Equal("1,1,1,1", Row(g, Opt + "option button password Set info/password info Text 0{0}", 4));
		// The four deletes clear the shown 1111 before the new PIN is typed.
		Keys(g, "dddd1234");
		g.Call("Btn_Option_Yes");
		Assert.Equal("1234", PlayerPrefs.GetString("option_pwd"));
		g.Call("Btn_Option_Cal");
		Assert.Equal("2000", g.Text(Opt + "option button calculate info/Text"));
		g.Call("Btn_Option_Cal_Clear");
		Assert.Equal("0", g.Text(Opt + "option button calculate info/Text"));
		Assert.Equal(0, PlayerPrefs.GetInt("option_cal", -1));
		g.Call("Btn_Option_No");
		// After the change, 1111 is refused and only 1234 opens the options.
		g.Call("Btn_Option");
		Keys(g, "1111");
		g.Call("Btn_Pwd_Yes");
		Assert.True(g.Active("/Canvas/popup back/password popup"));
		Keys(g, "1234");
		g.Call("Btn_Pwd_Yes");
		Assert.True(g.Active(Price));
		g.NoErrors();
	}

	[Fact]
	public void LanguageUnitAngleAndUpdateOptions()
	{
		Game g = Setup(0);
		g.Call("Btn_Lang");
		g.Call("Btn_Lang_USA");
		g.Call("Btn_Lang_ft");
		Assert.Equal("UI/language usa 02", g.Sprite("/Canvas/popup back 2/language bar/language usa"));
		Assert.Equal("UI/option feet_02", g.Sprite("/Canvas/popup back 2/language bar/option feet"));
		g.Call("Btn_Lang_Yes");
		Assert.False(g.Active("/Canvas/popup back 2"));
		// After choosing USA and feet, the stored values are language 1, language_btn 2 and
		// dist_unit 1.
		Assert.Equal(new[] { 1, 2, 1 }, new[] { "language", "language_btn", "dist_unit" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("UI_ENG/bar-TARGET", g.Sprite("/Canvas/Bar-02"));
		g.Call("Btn_Option_On");
		// Three Next presses show 0.3. Off applies it to SensorScript.mAngle_modify and to
		// option_angle.
		for (int i = 0; i < 3; i++) g.Call("Btn_Option_Next");
		Assert.Equal("0.3", g.Text("/Canvas/popup back 2/option/Text"));
		g.Call("Btn_Option_Off");
		Assert.Equal(0.3f, g.Script<SensorScript>().mAngle_modify, 3);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("option_angle"), 3);
		// With updates switched on and a 1.1 s wait, Btn_Update opens the update popup, and Yes
		// sends go_update to the host.
		g.Do("update on");
		g.Wait(1.1f);
		g.Call("Btn_Update");
		Assert.True(g.Active("/Canvas/popup back 2/update"));
		g.Call("Btn_Update_Yes");
		Assert.Contains("go_update", HostActivity.Commands);
		Coin(g);
		g.Wait(0.1f);
		g.Call("Btn_Start");
		g.Wait(0.1f);
		Assert.Equal("UI_ENG/target player score 1P", g.Sprite("/Canvas/target player score 1P"));
		g.NoErrors();
	}

	[Fact]
	public void StartTakesTheCreditDrawsFourLiesAndKeepsTheGameManager()
	{
		Game g = Setup(2);
		TargetGameManager gm = g.Script<TargetGameManager>();
		g.Call("Btn_Attempt_Count_1");
		g.Call("Btn_Start");
		g.Wait(0.1f);
		// Start keeps the same TargetGameManager instance rather than replacing it.
		Assert.Same(gm, g.Script<TargetGameManager>());
		Assert.Equal("0", g.Text(Credit));
		Assert.True(g.Active("/Canvas/target player score 2P"));
		// With one attempt, ball 1 shows on and ball 2's image is disabled.
		Assert.Equal("UI/taget attempts number ball on 2", g.Sprite("/Canvas/taget attempts number/taget attempts number ball 1"));
		Assert.False(g.Find("/Canvas/taget attempts number/taget attempts number ball 2").GetComponent<Image>().enabled);
		Assert.Equal(4, gm.game_lie.Count);
		// Each of the four lies is 1 to 3 in size, positive at even indices and negative at odd
		// ones, and a whole number of tenths, such as 2.3 or -1.7.
		for (int i = 0; i < 4; i++)
		{
			Assert.InRange(Math.Abs(gm.game_lie[i]), 1f, 3f);
			Assert.Equal(i % 2 == 0, gm.game_lie[i] > 0);
			Assert.Equal(Math.Round(gm.game_lie[i] * 10), gm.game_lie[i] * 10, 3);
		}
		g.NoErrors();
	}

	[Fact]
	public void PlayRotatesPlayersOverFiveDistancesAndRanksThem()
	{
		Game g = Play(2, 2);
		const string Balls = "/Canvas/taget attempts number/taget attempts number ball {0}";
		Assert.Equal("5m", g.Text("/Canvas/target distance/Text"));
		g.Call("Btn_green_next");
		Assert.Equal("+1(3.3m)", g.Text("/Canvas/control Green/direction text"));
		// At 5 m, 0.4 m short takes the second cell of "10,5,4,3,2,1", giving 5; stopping 3 m
		// short gives 0.
		Assert.Equal("5", Putt(g, 0.4f));
		Assert.Equal("UI/taget attempts number ball off 2,UI/taget attempts number ball on 2", string.Join(",", new[] { 1, 2 }.Select(i => g.Sprite(string.Format(Balls, i)))));
		Assert.Equal("0", Putt(g, 3f));
		Assert.Equal("5,-,-,-,-,5", Row(g, "/Canvas/txt target player score/Text 1P R{0}", 6));
		// After the first player's two putts, the image and ball markers switch to the next
		// player.
		Assert.Equal("UI/putting Player 1_0", g.Sprite("/Canvas/Player image"));
		Assert.Equal("UI/taget attempts number ball on 2", g.Sprite(string.Format(Balls, 1)));
		Assert.Equal("10", Putt(g, 0f));
		Putt(g, 0.9f);
		Assert.Equal("14,-,-,-,-,14", Row(g, "/Canvas/txt target player score/Text 2P R{0}", 6));
		foreach (int d in new[] { 7, 9, 11, 13 })
		{
			Assert.Equal(d + "m", g.Text("/Canvas/target distance/Text"));
			// The Sun object is active only at the 13 m distance.
			Assert.Equal(d == 13, g.Active("/Sun"));
			Assert.Equal("UI/putting Player 0_0", g.Sprite("/Canvas/Player image"));
			// At 7 m, 1.9 m short takes the fifth cell, worth 4, so two putts add 8. The later
			// distances add 10, 16 and 20, and with the 14 at 5 m that makes 68.
			Putt(g, 3f);
			Putt(g, 3f);
			Putt(g, 1.9f);
			Putt(g, 1.9f);
		}
		Assert.True(g.Active("/Canvas/Continue"));
		// The result board lists the 68 total above the 5.
		Assert.Equal("14,8,10,16,20,68", Row(g, "/Canvas/target player score/1_R{0}", 6));
		Assert.Equal("5,0,0,0,0,5", Row(g, "/Canvas/target player score/2_R{0}", 6));
		Assert.Equal(",,,,,", Row(g, "/Canvas/target player score/3_R{0}", 6));
		Assert.Equal("UI/target score 2 ball", g.Sprite("/Canvas/target player score/target score 1 ball"));
		g.NoErrors();
	}

	[Fact]
	public void EachDistanceScoresByItsOwnTable()
	{
		Game g = Play(1, 1);
		// Stops of 0, 0.4, 0.9, 1.4 and 2.4 m pick cells 1, 2, 3, 4 and 6. For example, 2.4 m at
		// 13 m reads 8 from the sixth cell.
		string[] rows = { "10,5,4,3,2,1", "20,10,8,6,4,2", "30,20,15,10,5,3", "40,30,20,15,8,5", "50,40,30,20,10,8" };
		float[] stops = { 0f, 0.4f, 0.9f, 1.4f, 2.4f };
		string[] points = { "10", "10", "15", "15", "8" };
		for (int d = 0; d < 5; d++)
		{
			Assert.Equal(rows[d], Row(g, "/Canvas/target/target score {0}/Text", 6));
			Assert.Equal(points[d], Putt(g, stops[d]));
		}
		Assert.Equal("10,10,15,15,8,58", Row(g, "/Canvas/target player score/1_R{0}", 6));
		g.NoErrors();
	}

	[Fact]
	public void ContinueWithCreditRestartsAndExitGoesBackThroughSetupToTheMenu()
	{
		Game g = Play(1, 1);
		TargetGameManager gm = g.Script<TargetGameManager>();
		// Five putts at 3 m end the one-player, one-attempt game with no points, so Continue
		// appears.
		for (int d = 0; d < 5; d++) Putt(g, 3f);
		g.Call("Btn_Continue");
		// Continue without credit shows insert coin and hides Start.
		Assert.True(g.Active("/Canvas/insert coin"));
		Assert.False(g.Active("/Canvas/Start button"));
		Coin(g);
		g.Wait(0.1f);
		Assert.True(g.Active("/Canvas/Start button"));
		g.Call("Btn_Start");
		g.Wait(0.1f);
		Assert.Equal("0", g.Text(Credit));
		Assert.Equal("5m", g.Text("/Canvas/target distance/Text"));
		// The restart resets the rounds to "-" and leaves the total blank.
		Assert.Equal("-,-,-,-,-,", Row(g, "/Canvas/txt target player score/Text 1P R{0}", 6));
		g.Call("Btn_Exit");
		g.Call("Btn_Exit_No");
		Assert.False(g.Active("/Canvas/popup back"));
		g.Call("Btn_Exit");
		g.Call("Btn_Exit_Yes");
		g.Wait(0.1f);
		// Exit_Yes returns to setup with the same manager; a second Btn_Exit reaches the menu, and
		// the destroyed manager compares equal to null under Unity's overloaded ==.
		Assert.True(g.Active("/Canvas/Bar-02"));
		Assert.Same(gm, g.Script<TargetGameManager>());
		g.Call("Btn_Exit");
		g.Wait(0.1f);
		Assert.True(g.Active("/Canvas/main button-TARGET"));
		Assert.True(gm == null);
		g.NoErrors();
	}

	[Fact]
	public void AdTextTurnsAndGrowsTheExplosionPunchesTheTitlePulsesAndFocusRestarts()
	{
		Game g = Setup(0);
		Transform text = g.Find("/Canvas/ad/target score 03_02").transform, boom = g.Find("/Canvas/ad/target score 03_03").transform;
		Transform title = g.Find("/Canvas/ad/target score 03_01").transform;
		Assert.Equal(0f, text.localScale.x);
		// At 2.2 s the text is part grown and turned while the explosion is still at 0. By 3.3 s
		// the text is full size and the explosion mid-punch. The title reaches 1.1 at 4.0 s, and
		// the explosion is back to 1 at 5.0 s.
		g.Wait(2.2f);
		Assert.InRange(text.localScale.x, 0.3f, 0.7f);
		Assert.NotEqual(0f, text.localEulerAngles.z, 1);
		Assert.Equal(0f, boom.localScale.x);
		g.Wait(1.1f);
		Assert.Equal(1f, text.localScale.x, 3);
		Assert.NotEqual(1f, boom.localScale.x, 2);
		Assert.Equal(1f, title.localScale.x, 3);
		g.Wait(0.7f);
		Assert.Equal(1.1f, title.localScale.x, 3);
		g.Wait(1f);
		Assert.Equal(1f, boom.localScale.x, 3);
		// Regaining focus restarts the animation from scale 0.
		Engine.Focus(true);
		Assert.Equal(0f, text.localScale.x);
		g.NoErrors();
	}

	[Fact]
	public void TodaysScoresKeepTodaysTotalsOnceHighestFirstAndFillTheRows()
	{
		Game g = new Game();
		string today = DateTime.Now.ToString("yyyyMMdd");
		// The stored list holds another day's 99, today's 12 and a malformed entry; only 12 is
		// kept.
		PlayerPrefs.SetString("target_today_score", "20200101,99;" + today + ",12;bad");
		g.Call("Btn_Target");
		Coin(g);
		Coin(g);
		g.Wait(0.1f);
		g.Call("Btn_Start");
		g.Wait(0.1f);
		// Player 1 scores 5 from 0.4 and 3 m; player 2 scores 7, as 0.9 m gives 4 and 1.4 m gives
		// 3 at 5 m.
		Putt(g, 0.4f);
		Putt(g, 3f);
		Putt(g, 0.9f);
		Putt(g, 1.4f);
		TargetGameManager gm = g.Script<TargetGameManager>();
		// Passes four players' six Text fields each; the unused 3P row stays blank.
		gm.SetTargetScore(Enumerable.Range(1, 4).Select(p => Enumerable.Range(1, 6)
			.Select(r => g.Find(string.Format("/Canvas/txt target player score/Text {0}P R{1}", p, r)).GetComponent<Text>()).ToArray()).ToList());
		Assert.Equal("5,0,0,0,0,5", Row(g, "/Canvas/txt target player score/Text 1P R{0}", 6));
		Assert.Equal("7,0,0,0,0,7", Row(g, "/Canvas/txt target player score/Text 2P R{0}", 6));
		Assert.Equal(",,,,,", Row(g, "/Canvas/txt target player score/Text 3P R{0}", 6));
		TargetGameManager.Player[] p = gm.targetScore.players;
		// Adding 5, 7, 5 and an unplayed player's score leaves 12, 7, 5: the repeat is dropped and
		// the highest comes first.
		foreach (int i in new[] { 0, 1, 0, 2 }) gm.AddTodayScore(p[i].score);
		Assert.Equal(new[] { 12, 7, 5 }, gm.todayScore);
		gm.SaveTodayScore();
		Assert.DoesNotContain("2020", PlayerPrefs.GetString("target_today_score"));
		// A new Game over the same data reloads the saved list, so an unplayed player's score
		// still leaves 12, 7, 5.
		g = new Game(g.Data);
		g.Call("Btn_Target");
		g.Wait(0.1f);
		g.Script<TargetGameManager>().AddTodayScore(p[3].score);
		Assert.Equal(new[] { 12, 7, 5 }, g.Script<TargetGameManager>().todayScore);
		g.NoErrors();
	}

	[Fact]
	public void EachPlayerNeedsOnePriceOfCreditAlsoWhenJoiningAtTheFirstPutt()
	{
		Game g = new Game();
		File.WriteAllText(Path.Combine(g.Data, "charge.txt"), "2000\n");
		g.Call("Btn_Target");
		string seen = "";
		// The counter reaches 7000 and three players at 2000 each are admitted, leaving credit
		// 1000 after Start.
		foreach (string c in new[] { "coin_1000", "coin_1000", "coin_500", "coin_5000" })
		{
			Coin(g, c);
			g.Wait(0.1f);
			seen += Players(g) + " ";
		}
		Assert.Equal("- 1P 1P 3P ", seen);
		Assert.Equal(7000, PlayerPrefs.GetInt("option_cal"));
		g.Call("Btn_Start");
		g.Wait(0.1f);
		Assert.Equal("1000", g.Text(Credit));
		Assert.Equal("1인/2000원", g.Text("/Canvas/price bar/price bar Text 01"));
		Assert.True(g.Active("/Canvas/target player score 3P"));
		// One more 1000 coin makes 2000, which admits a fourth player at the first putt and brings
		// credit back to 0.
		Coin(g);
		g.Wait(0.1f);
		Assert.Equal("0", g.Text(Credit));
		Assert.True(g.Active("/Canvas/target player score 4P"));
		g.NoErrors();
	}
}
