/*
 * Holds per-hole, per-player golf state. CHole keeps one CGolfUser per slot, up to
 * SelectMatchPlayManager.m_maxUserNum, and every slot stays null until CHole.Init runs. Each
 * user's score comes from its shot count, either relative to the current hole's par or as the raw
 * count.
 */
using UnityEngine;

public class CGolfUser{
	// 生成時に必ず実行できるようにする
	public CGolfUser()
	{ 
	}

	public int			m_currentScore = 0;	// ゼロはパー。マイナスはイーグル。足して行きスコア。
	public float		m_moveDist = 0;		// 移動距離の合計
	public float		m_remainDist = 0;	// 残りの距離
	public Color		m_playerColor = new Color(1f,1f,1f,1f);
	public int			m_currentShotNum = 2;
	public int			m_firstShotNumForNotUseParNum = -2;
	public Vector3		m_lastPosition = new Vector3(0,0,0);
	public Vector3		m_lastPositionBackup = new Vector3(0f,0f,0);
	public bool			m_isHoleOut = false;

	// プレイヤーと CPU と最初の時点でグリーン上にボールがあった場合も、最初のグリーンとして保存する必要がある。
	// 二番目のショットでグリーンに乗っかってしまった場合の、ドロップ位置はそこになる。
	// 逆に、一番目のショットでグリーンに乗った場合は、そのままグリーン位置が保存される事がある。

	// ホール追加処理
	public void Init()
	{
		m_playerColor = new Color(1f,1f,1f,1f);
		m_currentShotNum = 2;
		m_firstShotNumForNotUseParNum = -2;
		m_currentScore = 0;
		m_lastPosition = new Vector3(0,0,0);
		m_lastPositionBackup = new Vector3(0f,0f,0);
		m_moveDist = 0;
		m_remainDist = 0;
		m_isHoleOut = false;
	}

	// コースとショット数から、何アンダーパーか
	public void setScore(){
		// The result is shots minus par. For example, 3 shots with a par of 4 stores -1, and any
		// shot count under par gives a negative value.
		m_currentScore = m_currentShotNum - SelectMatchPlayManager.getParNumForCurrentHole();
	}
	// setScore の パー値を使わないバージョン
	public void setScoreNotUseParNum(){
		m_currentScore = m_currentShotNum;
	}
}

public class CHole{
	public int m_parNum = 4;

	// コンストラクタ
	public CHole(){
	}
		
	// プレイヤー位置情報情報
	public CGolfUser[]	m_users = new CGolfUser[SelectMatchPlayManager.m_maxUserNum];

	// ホール追加処理
	public void Init()
	{
		// 全員分の初期値
		for(int i = 0;i < SelectMatchPlayManager.m_maxUserNum; i++){
			// Every Init builds fresh user objects, so references taken before the call no longer
			// see this hole's data.
			m_users[i] = new CGolfUser();
			m_users[i].Init();
		}
	}
}
