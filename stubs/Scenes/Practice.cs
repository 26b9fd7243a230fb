// Stand-in scenes and prefabs for the practice mode, written for the console host: the practice
// screen PracticePlayManager2 looks up, and the prefabs it loads (shared with the target and match
// modes: ball-w, Flag, GridRenderer with its wave markers, SoundManager, TargetBall).
using UnityEngine;
using UnityEngine.UI;
using static Scenes.Kit;

namespace Scenes
{
	public static class Practice
	{
		public static void Register()
		{
			Engine.RegisterScene("GamePlay_PuttingPractice", Build);
			Engine.RegisterPrefab("Prefab/Flag", () => Obj("Flag", typeof(MeshRenderer)));
			Engine.RegisterPrefab("Prefab/ball-w", () =>
			{
				// Unity's unit sphere scaled to a golf ball: 42.7 mm across.
				GameObject ball = Obj("ball-w", typeof(MeshRenderer), typeof(Rigidbody), typeof(SphereCollider), typeof(BallCtrl));
				ball.transform.localScale = Vector3.one * 0.0427f;
			});
			Engine.RegisterPrefab("Prefab/TargetBall", () => Obj("TargetBall", typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(10, 10));
			Engine.RegisterPrefab("Prefab/GridRenderer", () => Obj("GridRenderer", typeof(GridRenderer)));
			Engine.RegisterPrefab("Prefab/GridWaveX", () => Obj("GridWaveX", typeof(MeshRenderer)));
			Engine.RegisterPrefab("Prefab/GridWaveZ", () => Obj("GridWaveZ", typeof(MeshRenderer)));
			Engine.RegisterPrefab("Prefab/SoundManager", () => Obj("SoundManager", typeof(AudioSource), typeof(SoundManager)));
		}

		static void Build()
		{
			Obj("PracticePlayManager", typeof(PracticePlayManager2));
			Images(@"Canvas/bar-PRACTICE
Canvas/ball ready
Canvas/target distance
Canvas/practice score
Canvas/lie control bar
Canvas/control distance
Canvas/control Green
Canvas/slope Bar
Canvas/Information bar 01
Canvas/target");
			// The target board is 255 px across: AddTargetBall maps 1 m to 50 px on it.
			Obj("Canvas/target").GetComponent<RectTransform>().sizeDelta = new Vector2(255, 255);
			Buttons(@"Canvas/Exit button
Canvas/control distance/prev
Canvas/control distance/next
Canvas/control Green/prev
Canvas/control Green/next
Canvas/lie control bar/up
Canvas/lie control bar/down
Canvas/lie control bar/left
Canvas/lie control bar/right
Canvas/lie control bar/reset");
			Texts(@"Canvas/control distance/control distance txt
Canvas/Information bar 01/Text 01
Canvas/Information bar 01/Text 02
Canvas/Information bar 01/Text 03
Canvas/Information bar 01/Text Sensor
Canvas/slope Bar/Text 01
Canvas/slope Bar/Text 02
Canvas/slope Bar/Text 03
Canvas/target distance/Text");
			Text("Canvas/control Green/control Green Text ");
			for (int row = 1; row <= 3; row++)
				for (int col = 1; col <= 3; col++) Text("Canvas/practice score/Text 0" + col + "-0" + row);
		}

		/// <summary>This mode's objects in the environment scene.</summary>
		public static void World()
		{
		}
	}
}
