// Stand-in scenes and prefabs of the boot and main menu, written for the console host: blank
// objects named as MainScript, SelectPlayManager, OptionPutting and DummyEvent2 look them up.
using UnityEngine;
using UnityEngine.UI;
using static Scenes.Kit;

namespace Scenes
{
	public static class Menu
	{
		public const string Environment = "Putting PRACTICE _no weed&Mtree";

		public static void Register()
		{
			Engine.RegisterScene("Boot", Boot);
			Engine.RegisterScene("GameSelect_Putting", GameSelect);
			Engine.RegisterPrefab("Prefab/loading bar", () => Image("loading bar"));
			Engine.RegisterPrefab("Prefab/MainCamera", () =>
			{
				GameObject camera = Obj("MainCamera/Camera", typeof(Camera));
				camera.tag = "MainCamera";
				Obj("MainCamera").AddComponent<CameraCtrl>().camera = camera;
			});
		}

		static void Boot()
		{
			Obj("MainScript", typeof(MainScript));
			Obj("ComActivity", typeof(ComActivity));
			Obj("Sensor", typeof(SensorScript)).tag = "Sensor";
			Obj("SoundBase", typeof(AudioSource), typeof(SoundBaseManager)).tag = "SoundBase";
		}

		static void GameSelect()
		{
			Obj("Main", typeof(SelectPlayManager));
			Images(@"Canvas/main/main title
Canvas/popup back
Canvas/popup back/option
Canvas/popup back/option/ready
Canvas/popup back/exit bar
Canvas/popup back/update
Canvas/popup back/exiting
Canvas/popup back/language bar");
			Buttons(@"Canvas/main button-PRACTICE
Canvas/main button-TARGET
Canvas/main button-MATCH
Canvas/main button-exit
Canvas/main button-update
Canvas/main button-language
Canvas/main button-option
Canvas/popup back/option/prev
Canvas/popup back/option/next
Canvas/popup back/option/close
Canvas/popup back/exit bar/exit bar yes
Canvas/popup back/exit bar/exit bar no
Canvas/popup back/update/yes
Canvas/popup back/update/no
Canvas/popup back/language bar/language kor
Canvas/popup back/language bar/language eng
Canvas/popup back/language bar/language usa
Canvas/popup back/language bar/language chn
Canvas/popup back/language bar/language jpn
Canvas/popup back/language bar/yes
Canvas/popup back/language bar/no");
			Text("Canvas/popup back/option/Text", "0.0");
			Text("Canvas/popup back/option/putting angle", "-");
			OptionPutting option = Add<OptionPutting>("Canvas/popup back/option");
			option.angleTextObject = Obj("Canvas/popup back/option/Text");
			option.puttingAngleObject = Obj("Canvas/popup back/option/putting angle");
			option.puttingReady = Obj("Canvas/popup back/option/ready");
			Obj("Canvas/launcher area", typeof(Image), typeof(DummyEvent2));
		}
	}
}
