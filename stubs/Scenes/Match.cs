// Stand-in scenes and prefabs for match play, written for the console host: the match setup
// (SelectMatchPlayManager), the match play UI with every object MatchPlayManager looks up or has
// wired in the inspector, the putting guide and side-view prefabs, and the course objects.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Scenes.Kit;

namespace Scenes
{
	public static class Match
	{
		const string G = "GAMEPLAY_PUTTINGMATCH/";

		public static void Register()
		{
			Engine.RegisterScene("GameSetup_PuttingMatch", Setup);
			Engine.RegisterScene("GamePlay_PuttingMatch", Play);
			Engine.RegisterPrefab("Prefab/PuttingGuide", () =>
				Obj("PuttingGuide", typeof(PuttingGuide), typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer)).transform.localScale = Vector3.one * 0.043f);
			// A dot of the side-view slope profile, made 500 times under the side view.
			Engine.RegisterPrefab("Prefab/Ball_Slope", () => Obj("Ball_Slope", typeof(RectTransform)));
		}

		static void Setup()
		{
			Obj("SelectMatchPlayManager", typeof(SelectMatchPlayManager));
			Images("Canvas/match setup");
			Buttons(@"Canvas/match setup/start 1P
Canvas/match setup/start 2P
Canvas/match setup/start 3P
Canvas/match setup/start 4P");
		}

		static void Play()
		{
			// Built before the manager, so that ScoreMsg's own Start has run when the manager's does.
			Obj("GAMEPLAY_PUTTINGMATCH", typeof(RectTransform), typeof(Canvas));
			foreach (string p in Lines(@"WaitLoading
ball ready
TopBar
SideViewPanel
GreenMapPanel/GreenMap
GreenMapPanel/GreenMap/Flag
GreenMapPanel/GreenMap/BallW
GreenMapPanel/GreenMap/BallR
GreenMapPanel/GreenMap/BallB
GreenMapPanel/GreenMap/BallY
control Green
BottomPanel
PGArrow
MulliganMsgBox/mulligan
GameOver/Game over
ChanceMsg
ScoreCard/BASE"))
				Image(G + p);
			foreach (string p in Lines(@"Exit
mulligan button
control Green/prev
control Green/next
MulliganMsgBox/yes
MulliganMsgBox/no
ScoreCard/close
GameOver/exit"))
				Obj(G + p, typeof(Image), typeof(Button));
			for (int n = 1; n <= 4; n++)
			{
				Image(G + "USERS/rounding Bar " + n + "P");
				Text(G + "USERS/Player" + n + "/Shot");
				Text(G + "USERS/Player" + n + "/Score");
				foreach (string cell in new[] { "1to9", "10to18", "total" }) Text(G + "ScoreCard/User" + n + "/" + cell);
			}
			for (int h = 1; h <= 18; h++)
			{
				Text(G + "ScoreCard/ParLines/" + h + "h");
				for (int n = 1; n <= 4; n++) Text(G + "ScoreCard/User" + n + "/" + h + "h");
			}
			for (int i = 0; i <= 20; i++)
			{
				Image(G + "PGArrow/PGHoleCupLeft/HoleCup_" + i.ToString("00"));
				Image(G + "PGArrow/PGHoleCupRight/HoleCup_" + i.ToString("00"));
			}
			Text(G + "ScoreCard/BASE/CourseName");
			Obj(G + "ScoreMsg", typeof(Image), typeof(ScoreMsgFor2DImage));

			MatchPlayManager m = Add<MatchPlayManager>("MatchPlayManager");
			Wire(m, @"TopBar = m_TopBar m_bar_TATCH_02
TopBar/CourseName = m_CourseName
TopBar/Hole = m_holeNumber
TopBar/HoleGame = m_holeNumberForGame
Exit = m_Exit m_ExitBtn_UI
USERS = m_USERS_UI
USERS/rounding Bar 1P = m_userImage_1 m_rounding_Bar_1P
USERS/rounding Bar 2P = m_userImage_2 m_rounding_Bar_2P
USERS/rounding Bar 3P = m_userImage_3 m_rounding_Bar_3P
USERS/rounding Bar 4P = m_userImage_4 m_rounding_Bar_4P
DistPanel = m_Distance m_DistPanel_UI
DistPanel/MoveDist = m_moveDist
DistPanel/RemainDist = m_remainDist
DistPanel/GroundLine = m_groundLineAngle
SideViewPanel = m_SideViewPanel_UI m_slope_Bar
SideViewPanel/SideView = m_SideView
SideViewPanel/SideView/FlagPole = m_flagPole
SideViewPanel/SideView/HoleHeight = m_HoleHeight
GreenMapPanel = m_GreenMap_UI
GreenMapPanel/GreenMap = m_greenMap
GreenMapPanel/GreenMap/Flag = m_greenMapInFlag
GreenMapPanel/GreenMap/BallW = m_greenMapInBallW
GreenMapPanel/GreenMap/BallR = m_greenMapInBallR
GreenMapPanel/GreenMap/BallB = m_greenMapInBallB
GreenMapPanel/GreenMap/BallY = m_greenMapInBallY
control Green = m_control_Green
control Green/Speed = m_greenSpeedText
mulligan button = m_mulligan_button_UI m_mulligan_button
BottomPanel = m_BottomPanel_UI m_Infomation_bar_01
BottomPanel/StartAngle = m_startAngleForBottomInfo
BottomPanel/MoveDist = m_moveDistForBottomInfo
BottomPanel/RemainDist = m_remainDistForBottomInfo
PGArrow = m_PGArrow
PGArrow/PGMsg = m_PGMsg
PGArrow/PGHoleCupLeft = m_PGHoleCupLeft
PGArrow/PGHoleCupRight = m_PGHoleCupRight
MulliganMsgBox = m_mulliganMsgBox
MulliganMsgBox/mulligan = m_mulligan
MulliganMsgBox/yes = m_mulligan_yes
MulliganMsgBox/no = m_mulligan_no
ScoreCard = m_scoreCard
GameOver = m_GameOver
GameOver/Game over = m_Game_over");
			// One source per sound field, its clip named after the field.
			foreach (FieldInfo f in typeof(MatchPlayManager).GetFields())
				if (f.FieldType == typeof(AudioSource))
				{
					string name = f.Name.Substring(2);
					f.SetValue(m, Sound("MatchPlayManager/" + name, "Sound/" + (name.StartsWith("Putting") ? "Voice_" : "") + name));
				}
		}

		/// <summary>Inspector wiring, one "path = field field" a line: the object, or its component of the field's type.</summary>
		static void Wire(Component script, string lines)
		{
			foreach (string line in Lines(lines))
			{
				string[] w = line.Split('=');
				foreach (string name in w[1].Trim().Split(' '))
				{
					FieldInfo f = script.GetType().GetField(name);
					bool obj = f.FieldType == typeof(GameObject);
					GameObject g = obj ? Obj(G + w[0].Trim()) : Obj(G + w[0].Trim(), f.FieldType);
					f.SetValue(script, obj ? (object)g : g.GetComponent(f.FieldType));
				}
			}
		}

		/// <summary>This mode's objects in the environment scene.</summary>
		public static void World()
		{
			At("04_TEE_SHOT_POS_01", -2f, 0f, -4f);
			At("04_TEE_SHOT_POS_02", 3f, 0f, -4f);
			At("GreenTop", 0f, 0f, 30f);
			At("GreenLeft", -30f, 0f, 0f);
			GreenMapInfo map = Add<GreenMapInfo>("GreenMapInfo");
			map.m_flagPosX = map.m_flagPosY = 128;
			const string cup = "21_TERRAIN/Green/02_HOLE_CUP/";
			// A 108 mm cup: its renderer's bounds are its scale.
			Obj(cup + "OBJ_HOLECUP", typeof(MeshRenderer)).transform.localScale = new Vector3(0.108f, 0.1f, 0.108f);
			Obj(cup + "Concede", typeof(MeshRenderer));
			// The cup collider the side-view rays find; a trigger, so that the flat green rolls on.
			BoxCollider cupIn = Add<BoxCollider>(cup + "HOLE_CUP_IN");
			cupIn.isTrigger = true;
			cupIn.size = new Vector3(0.108f, 0.01f, 0.108f);
			cupIn.center = new Vector3(0f, -0.004f, 0f);
			// The green's border: a 2 m frame around the 60 m green, level with it and on its pivot.
			GameObject border = At("21_TERRAIN/Green_BK", 0f, 0f, 10f);
			for (int i = 0; i < 4; i++)
			{
				BoxCollider b = border.AddComponent<BoxCollider>();
				float s = i < 2 ? 1f : -1f;
				b.center = i % 2 == 0 ? new Vector3(0f, -0.5f, 31f * s) : new Vector3(31f * s, -0.5f, 0f);
				b.size = i % 2 == 0 ? new Vector3(64f, 1f, 2f) : new Vector3(2f, 1f, 64f);
			}
		}
	}
}
