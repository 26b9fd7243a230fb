using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script of the GameSetup_PuttingMatch scene, and the match state that outlives scene loads:
/// players, holes and their scores, and the rules MatchPlayManager plays by.
/// </summary>
public class SelectMatchPlayManager : MonoBehaviour {

	public enum FLAG { KOR, ENG, CHN, JPN }

	public const int		m_maxUserNum = 4;
	public const string		MSG_FLAT_LAND = "Flat";
	public const string		MSG_UP_LAND = "Uphill ";
	public const string		MSG_HOLE = " HOLE";
	public const string		MSG_HOLE_GAME = " HOLE GAME";

	public static int		m_gamePlayerNum = 1;
	public static int		m_gameHoleNum = 18;
	public static int		m_currentHoleNum = 1;
	public static int		m_firstTeePos = -1;		// -1: a random tee each hole
	public static float		m_concedeValue = 0.5f;	// metres; under MatchPlayManager's 0.7 m near-miss
	public static int		m_greenSpeedValue = 5;	// 0..10, 5 is neutral
	public static int[]		m_mulliganForUser = new int[m_maxUserNum];
	public static string	m_currentCourseName = "PRACTICE GREEN";
	public static string	m_currentSceneName = "Putting PRACTICE _no weed&Mtree";
	public static List<CHole>	m_holeList = NewHoleList();

	// A single-language build (-1) keeps the scene's own Korean assets.
	public static FLAG m_lang {
		get { return ComActivity._nLang < 0 ? FLAG.KOR : (FLAG)ComActivity._nLang; }
	}

	// One fresh hole per line of the 18-hole score card.
	private static List<CHole> NewHoleList() {
		List<CHole> holes = new List<CHole>();
		for (int i = 0; i < 18; i++) {
			holes.Add(new CHole());
			holes[i].Init();
		}
		return holes;
	}

	// Start button: the player count comes as the button's int argument.
	public void clickStartMatch(int playerNum) {
		GameObject soundBase = GameObject.FindGameObjectWithTag("SoundBase");
		if (soundBase != null) soundBase.GetComponent<SoundBaseManager>().Audio_Btn_Click();

		m_gamePlayerNum = System.Math.Min(System.Math.Max(playerNum, 1), m_maxUserNum);
		m_holeList = NewHoleList();
		for (int i = 0; i < m_maxUserNum; i++) {
			m_mulliganForUser[i] = (i < m_gamePlayerNum) ? 1 : 0;
		}
		goNextHole(1);
	}

	// Holes and users are numbered from 1.
	public static CGolfUser getUserForHole(int hole, int user) {
		return m_holeList[hole - 1].m_users[user - 1];
	}

	public static CGolfUser getUserForCurrentHole(int user) {
		return getUserForHole(m_currentHoleNum, user);
	}

	public static int getParNumForCurrentHole() {
		return m_holeList[m_currentHoleNum - 1].m_parNum;
	}

	public static void goNextHole(int hole) {
		m_currentHoleNum = hole;
		Application.LoadLevel(m_currentSceneName);
		Application.LoadLevelAdditive("GamePlay_PuttingMatch");
	}

	public static void goSetupPuttingMatch() {
		Application.LoadLevel("Putting PRACTICE _no weed&Mtree");
		Application.LoadLevelAdditive("GameSetup_PuttingMatch");
	}

	public static float ContAngle(Vector3 a, Vector3 b) {
		return Vector3.Angle(a, b);
	}

	// The UI rect in screen space, from the world position, pivot and scaled size.
	public static Rect GetScreenRect(RectTransform rt) {
		float w = rt.rect.width * rt.lossyScale.x;
		float h = rt.rect.height * rt.lossyScale.y;
		return new Rect(rt.position.x - rt.pivot.x * w, rt.position.y - rt.pivot.y * h, w, h);
	}
}
