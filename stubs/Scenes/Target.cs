// Stand-in scenes and prefabs for the target mode, written for the console host: the setup scene
// (TargetSetupManager2, OptionPutting, DummyEvent), the play scene (TargetPlayManager2), the game
// manager prefab and the target rings on the green, named as the scripts look them up.
using UnityEngine;
using UnityEngine.UI;
using static Scenes.Kit;

namespace Scenes
{
	public static class Target
	{
		public static void Register()
		{
			Engine.RegisterScene("GameSetup_PuttingTarget", Setup);
			Engine.RegisterScene("GamePlay_PuttingTarget", Play);
			Engine.RegisterPrefab("Prefab/TargetGameManager", () => Obj("TargetGameManager", typeof(TargetGameManager)).tag = "TargetGameManager");
		}

		/// <summary>This mode's objects in the environment scene.</summary>
		public static void World()
		{
			Objs(@"21_TERRAIN/Green/target yellow
21_TERRAIN/Green/target red
21_TERRAIN/Green/target blue
21_TERRAIN/Green/target black
21_TERRAIN/Green/target white");
		}

		/// <summary>The numbered paths of a format, one a line: {0} runs 1..n and {1} runs 1..m.</summary>
		static string Rows(string format, int n, int m = 1)
		{
			string s = "";
			for (int i = 1; i <= n; i++) for (int j = 1; j <= m; j++) s += string.Format(format, i, j) + "\n";
			return s;
		}

		static void Setup()
		{
			GameObject main = Obj("TargetSetup", typeof(TargetSetupManager2));
			const string Opt = "Canvas/popup back/option background/", Pop2 = "Canvas/popup back 2/";
			Images(@"Canvas/Bar-02
Canvas/taget attempts number
Canvas/price bar
Canvas/ad/target score 03_01
Canvas/ad/target score 03_02
Canvas/ad/target score 03_03
Canvas/popup back
Canvas/popup back/option background
Canvas/popup back/password popup
Canvas/popup back 2
Canvas/popup back 2/update
Canvas/popup back 2/option
Canvas/popup back 2/option/ready
Canvas/popup back 2/language bar
" + Opt + "option button charge info\n" + Opt + "option button password Set info\n" + Opt + "option button calculate info");
			Buttons(Rows("Canvas/Select Ball Bar button {0}P", 4) + Rows("Canvas/taget attempts number/attempts number 0{0}", 3) + @"Canvas/Start button
Canvas/Exit button
Canvas/option button
Canvas/main button-update
Canvas/main button-language
Canvas/main button-option
Canvas/popup back/option background/exit bar yes
Canvas/popup back 2/language bar/language kor
Canvas/popup back 2/language bar/language eng
Canvas/popup back 2/language bar/language usa
Canvas/popup back 2/language bar/language chn
Canvas/popup back 2/language bar/language jpn
Canvas/popup back 2/language bar/option meter
Canvas/popup back 2/language bar/option feet");
			Texts(Rows(Opt + "option button password Set info/password info Text 0{0}", 4)
				+ Rows("Canvas/popup back/password popup/password button/password button Text 0{0}", 4) + @"Canvas/price bar/price bar Text 01
Canvas/price bar/price bar Text 02
" + Opt + "option button charge info/option button charge info Text\n" + Opt + "option button calculate info/Text\n" + Pop2 + "option/putting angle");
			Text(Pop2 + "option/Text", "0.0");
			OptionPutting option = Add<OptionPutting>(Pop2 + "option");
			option.angleTextObject = Obj(Pop2 + "option/Text");
			option.puttingAngleObject = Obj(Pop2 + "option/putting angle");
			option.puttingReady = Obj(Pop2 + "option/ready");
			Add<DummyEvent>("Canvas/option area").objEvent = main;
			Image("Canvas/option area");
		}

		static void Play()
		{
			Obj("TargetPlay", typeof(TargetPlayManager2));
			Images(Rows("Canvas/target player score {0}P", 4) + Rows("Canvas/taget attempts number/taget attempts number ball {0}", 3)
				+ Rows("Canvas/target player score/target score {0} ball", 4) + @"Canvas/bar-TARGET
Canvas/target player score
Canvas/taget attempts number
Canvas/control Green
Canvas/target distance
Canvas/Information bar 01
Canvas/target
Canvas/point
Canvas/Player image
Canvas/ball ready
Canvas/popup back
Canvas/insert coin
Canvas/price bar
Canvas/txt target player score/target player score bar");
			Buttons(@"Canvas/Continue
Canvas/Start button
Canvas/Exit button
Canvas/control Green/prev
Canvas/control Green/next
Canvas/popup back/yes
Canvas/popup back/no");
			Texts(Rows("Canvas/txt target player score/Text {0}P R{1}", 4, 6) + Rows("Canvas/target player score/{0}_R{1}", 4, 6)
				+ Rows("Canvas/target/target score {0}/Text", 6) + Rows("Canvas/Information bar 01/Text 0{0}", 3) + @"Canvas/control Green/direction text
Canvas/target distance/Text
Canvas/point/Text
Canvas/insert coin/insert coin Text
Canvas/price bar/price bar Text 01
Canvas/price bar/price bar Text 02");
		}
	}
}
