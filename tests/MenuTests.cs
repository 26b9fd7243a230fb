// Start and main menu, the sensor, the host bridge.
using System.Linq;
using Android;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// All menu popups sit under this object, so when it is inactive no popup is open.
	/// </summary>
	const string Popup = "/Canvas/popup back";

	[Fact]
	public void StartShowsMenuAndFollowsTheHostsUpdateFlag()
	{
		Game g = new Game();
		Assert.True(g.Active("/Canvas/main button-PRACTICE"));
		Assert.False(g.Active("/Canvas/main button-update"));
		// The host's update flag turns on, and the menu shows its update button after 1.5 s.
		g.Do("update on");
		g.Wait(1.5f);
		Assert.True(g.Active("/Canvas/main button-update"));
		g.Call("Btn_Update");
		Assert.True(g.Active(Popup + "/update"));
		g.Call("Btn_Update_Yes");
		Assert.False(g.Active(Popup));
		// HostActivity.Commands records each command the game sent to the host.
		Assert.Contains("go_update", HostActivity.Commands);
		g.Call("Btn_Update");
		// The flag is turned off while the update popup is open: the button hides and that popup
		// closes within 1.1 s.
		g.Do("update off");
		g.Wait(1.1f);
		Assert.False(g.Active("/Canvas/main button-update"));
		// The open update popup closes with its back; another popup stays open.
		Assert.False(g.Active(Popup));
		g.Call("Btn_Option_On");
		g.Wait(1.1f);
		Assert.True(g.Active(Popup + "/option"));
		g.NoErrors();
	}

	[Fact]
	public void LanguageChoiceSwapsSpritesAndIsKeptForTheNextRun()
	{
		Game g = new Game();
		g.Call("Btn_Lang");
		g.Call("Btn_Lang_CHN");
		// Choosing CHN and then No leaves the saved language at 0. ENG with Yes saves 1 and swaps
		// the sprites to their UI_ENG versions.
		g.Call("Btn_Lang_No");
		Assert.Equal(0, PlayerPrefs.GetInt("language", 0));
		g.Call("Btn_Lang");
		g.Call("Btn_Lang_ENG");
		g.Call("Btn_Lang_Yes");
		Assert.Equal("UI_ENG/main title", g.Sprite("/Canvas/main/main title"));
		Assert.Equal(1, PlayerPrefs.GetInt("language"));
		// A second boot over the same folder must load the English sprites at once.
		g = new Game(g.Data);
		Assert.Equal("UI_ENG/main button-PRACTICE", g.Sprite("/Canvas/main button-PRACTICE"));
		g.NoErrors();
	}

	[Fact]
	public void AngleOptionStepsStoresAndCalibratesTheSensor()
	{
		Game g = new Game();
		g.Call("Btn_Option_On");
		Assert.Equal("0.0", g.Text(Popup + "/option/Text"));
		// Each Next adds 0.1, so three give 0.3. Closing the option popup passes the value to the
		// sensor's mAngle_modify.
		for (int i = 0; i < 3; i++) g.Call("Btn_Option_Next");
		Assert.Equal("0.3", g.Text(Popup + "/option/Text"));
		g.Call("Btn_Option_Off");
		Assert.Equal(0.3f, g.Script<SensorScript>().mAngle_modify, 3);
		g = new Game(g.Data);
		g.Call("Btn_Option_On");
		Assert.Equal("0.3", g.Text(Popup + "/option/Text"));
		Assert.Equal(0.3f, g.Script<SensorScript>().mAngle_modify, 3);
	}

	[Fact]
	public void AngleOptionStopsAtAboutFive()
	{
		Game g = new Game();
		g.Call("Btn_Option_On");
		// Sixty steps up from 0.0 would reach 6.0, but the value stops at 5.0. The 120 steps down
		// then stop at -5.0.
		for (int i = 0; i < 60; i++) g.Call("Btn_Option_Next");
		Assert.Equal("5.0", g.Text(Popup + "/option/Text"));
		for (int i = 0; i < 120; i++) g.Call("Btn_Option_Prev");
		Assert.Equal("-5.0", g.Text(Popup + "/option/Text"));
	}

	[Fact]
	public void ExitShowsExitingThenSleeps()
	{
		Game g = new Game();
		g.Call("Btn_Exit");
		Assert.True(g.Active(Popup + "/exit bar"));
		g.Call("Btn_Exit_No");
		Assert.False(g.Active(Popup));
		g.Call("Btn_Exit");
		g.Call("Btn_Exit_Yes");
		Assert.True(g.Active(Popup + "/exiting"));
		// The exiting popup shows first, and go_sleep is sent only after a delay, checked here at
		// 3 s.
		Assert.DoesNotContain("go_sleep", HostActivity.Commands);
		g.Wait(3f);
		Assert.Contains("go_sleep", HostActivity.Commands);
		Assert.False(g.Active(Popup));
	}

	[Fact]
	public void ModeButtonsLoadTheEnvironmentAndTheModeScene()
	{
		foreach (string mode in new[] { "Practice", "Target", "Match" })
		{
			// Each mode gets a fresh boot, because one game can enter only one mode from the main
			// menu.
			Game g = new Game();
			g.Call("Btn_" + mode);
			// The loading bar appears straight away. After 0.1 s the terrain has loaded and the
			// menu is gone.
			Assert.True(g.Active("/Canvas/loading bar(Clone)"));
			g.Wait(0.1f);
			Assert.True(g.Active("/21_TERRAIN/Green"));
			Assert.False(g.Active("/Canvas/main button-PRACTICE"));
			Assert.False(g.Logged("couldn't be loaded"), mode);
			Assert.NotNull(g.Find("ComActivity"));
		}
	}

	[Fact]
	public void DoubleTapAsksTheHostForTheLauncher()
	{
		Game g = new Game();
		// A single tap sends nothing. Two taps in a row send go_launcher.
		g.Do("tap /Canvas/launcher area");
		g.Wait(0.5f);
		Assert.DoesNotContain("go_launcher", HostActivity.Commands);
		g.Do("tap /Canvas/launcher area");
		g.Do("tap /Canvas/launcher area");
		g.Wait(0.5f);
		Assert.Contains("go_launcher", HostActivity.Commands);
	}

	[Fact]
	public void OptionPopupShowsReadyMarkerAndCalibratedPuttAngle()
	{
		Game g = new Game();
		// The stored angle of 0.3 is added to the sensor's angle: a putt at 1.5 shows as 1.8.
		PlayerPrefs.SetFloat("option_angle", 0.3f);
		g.Call("Btn_Option_On");
		g.Wait(0.1f);
		Assert.False(g.Active(Popup + "/option/ready"));
		g.Do("ball");
		g.Wait(0.1f);
		Assert.True(g.Active(Popup + "/option/ready"));
		g.Do("putt 2.5 3.0 1.5");
		g.Wait(0.1f);
		Assert.Equal("1.8", g.Text(Popup + "/option/putting angle"));
		Assert.False(g.Active(Popup + "/option/ready"));
		Assert.Contains("reset_sleep", HostActivity.Commands);
	}

	[Fact]
	public void SensorReadsOneFramePerStepAndSignedHundredths()
	{
		Game g = new Game();
		SensorScript s = g.Script<SensorScript>();
		// Each report is read one frame later, one per 0.02 s step. The first frame gives speed
		// -1.25 and distance 3.5 with isShot still false. The second gives angle -12.34 and sets
		// isShot.
		SerialJava.Report(0x30, -1.25f, 3.5f);
		SerialJava.Report(0x32, -12.34f, 0);
		g.Wait(0.02f);
		Assert.Equal(-1.25f, s.mSpeed, 3);
		Assert.Equal(3.5f, s.mDist, 3);
		Assert.False(s.isShot);
		g.Wait(0.02f);
		Assert.Equal(-12.34f, s.mAngle, 3);
		Assert.True(s.isShot);
		// Two reports with the same code: isReady is true after the first frame and false again
		// after the second.
		SerialJava.Report(0x12, 0, 0.01f);
		SerialJava.Report(0x12, 0, 0);
		g.Wait(0.02f);
		Assert.True(s.isReady);
		g.Wait(0.02f);
		Assert.False(s.isReady);
	}

	[Fact]
	public void SensorCommandsAreFramedWithXorCrcAndAcknowledged()
	{
		Game g = new Game();
		SensorScript s = g.Script<SensorScript>();
		s.SendChangeSleepMode();
		// The whole frame is compared with the last bytes that SerialJava recorded as sent. One
		// step later the acknowledgement has switched the mode.
		Assert.Equal(new byte[] { 0x02, 0x11, 0, 0, 0, 0x02, 0x13, 0x03 }, SerialJava.Sent.Last());
		g.Wait(0.02f);
		Assert.Equal(SensorScript.MODE.SleepMode, s.m_mode);
		SerialJava.Sleep = true;
		s.SendCheckSleepMode();
		Assert.Equal(new byte[] { 0x02, 0x13, 0, 0, 0, 0, 0x13, 0x03 }, SerialJava.Sent.Last());
		g.Wait(0.02f);
		Assert.True(s.m_bSleep);
		s.SendCheckDeviceReady();
		s.SendChangeNormalMode();
		// Reset clears SerialJava's index. The mode stays SleepMode, so the normal-mode command
		// sent just before Reset changes nothing.
		s.Reset();
		Assert.Equal(0, SerialJava.GetIndex());
		g.Wait(0.02f);
		Assert.Equal(SensorScript.MODE.SleepMode, s.m_mode);
	}

	[Fact]
	public void OnlyTheHostsCoinMessagesAddCredit()
	{
		Game g = new Game();
		GameObject com = g.Find("ComActivity");
		// The three coin messages add 1000 + 5000 + 10000 = 16000. coin_99 adds nothing, and the
		// total is kept both in the option_cal pref and in m_insertCoin.
		com.SendMessage("Command", "coin_1000");
		com.SendMessage("Command", "coin_5000");
		com.SendMessage("Command", "coin_10000");
		com.SendMessage("Command", "coin_99");
		Assert.Equal(16000, PlayerPrefs.GetInt("option_cal"));
		Assert.Equal(16000, ComActivity.m_insertCoin);
		g.Do("update on");
		Assert.True(MainScript.m_ComActivity.check_update());
	}
}
