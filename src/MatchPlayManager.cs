/*
 * Runs one hole of a putting match for up to four players: it places each player's ball, decides
 * whose turn it is, scores each finished putt, and drives the sounds, green map, side-view slope
 * profile, aim guide and score card around those events. Start builds one CUser per slot from
 * SelectMatchPlayManager's hole data, picks the first player with getPlayerForDist and readies the
 * ball. StartCheck and StopCheck are the public entry points for the start and end of a putt;
 * StopAndCheckScore updates the shooter and either hands over through GotoNextUser or, on a
 * hole-out, leaves the hand-over to SetScoreMsg after its delay. When nobody is left, the score
 * card opens, and closeScoreCard or CheckScoreCardUI moves to the next hole or back to setup. The
 * 21 PuttingGuide probes get a reference back to this manager, and EndPuttingGuide turns their
 * results into the aim shown by CheckAnglePG.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MatchPlayManager : MonoBehaviour
{
    /// <summary>
    /// Per-slot player state for this scene: the player's UI row and texts, the shared tee object,
    /// the CGolfUser record obtained from SelectMatchPlayManager for this hole, and turn-order
    /// bookkeeping.
    /// </summary>
    private class CUser
    {
        public GameObject m_player = null;
        public Text m_shotText = null;
        public Text m_scoreText = null;
        public GameObject m_teePosition = null;
        public CGolfUser m_golfUser = null;
        /// <summary>
        /// 1-based honour rank taken from an earlier hole's scores; getPlayerForDist sets it to -1
        /// once used, and 0 means no rank was given, so both fall through to ordering by distance.
        /// </summary>
        public int m_firstShotOrder = 0;
        /// <summary>
        /// Written together with m_firstShotOrder whenever ranks are assigned, but never
        /// overwritten with -1 when the rank is used.
        /// </summary>
        public int m_firstShotOrderBackup = 0;
        /// <summary>
        /// Putts actually struck this hole: StopAndCheckScore raises it (twice on a concede) and
        /// Mulligan lowers it; Mulligan requires it to be above zero.
        /// </summary>
        public int m_realShotNum = 0;
    }

    private class CPGSort
    {
        public float m_angle;
        public float m_remainDist;
    }

    /// <summary>
    /// Size of the marker pool built in Start and the cap on samples in Lines_Update, so m_lineList
    /// can never hold more points than m_linesForBall has markers.
    /// </summary>
    private const int m_maxLineListNum = 500;
    private GameObject waitLoading = null;
    /// <summary>
    /// Exit point of a ball that left the green; StopAndCheckScore reads it only when m_bGreenOut
    /// is set and then resets it to the origin.
    /// </summary>
    public Vector3 m_greenOutPos = new Vector3(0, 0, 0);
    private GameObject _sensor = null;
    private GameObject _camera = null;
    private GameObject _hole_up = null;
    private GameObject _flag = null;
    private GameObject _ball = null;
    private BallCtrl _ball_scpt = null;
    /// <summary>
    /// Centre of the Green mesh collider bounds, found in Start; it stays at the origin when no
    /// object named Green exists, and both green-map methods scale by distances measured to it.
    /// </summary>
    private Vector3 m_greenCenter = new Vector3(0, 0, 0);

    public GameObject m_Exit = null;
    public GameObject m_TopBar = null;
    public GameObject m_userImage_1 = null;
    public GameObject m_userImage_2 = null;
    public GameObject m_userImage_3 = null;
    public GameObject m_userImage_4 = null;
    public GameObject m_SideView = null;
    public GameObject m_Distance = null;
    public GameObject m_greenMap = null;
    public GameObject m_greenMapInFlag = null;
    public GameObject m_greenMapInBallW = null;
    public GameObject m_greenMapInBallR = null;
    public GameObject m_greenMapInBallB = null;
    public GameObject m_greenMapInBallY = null;
    public Text m_CourseName = null;
    public Text m_holeNumber = null;
    public Text m_holeNumberForGame = null;
    public Text m_greenSpeedText = null;
    public Text m_moveDist = null;
    public Text m_remainDist = null;
    public Text m_groundLineAngle = null;
    public Text m_startAngleForBottomInfo = null;
    public Text m_moveDistForBottomInfo = null;
    public Text m_remainDistForBottomInfo = null;
    public GameObject m_flagPole = null;
    public GameObject m_HoleHeight = null;
    /// <summary>
    /// Score clips chosen by SetScoreAudioForCurrentUser and SetScoreAudioFromMsg; Eagle, Birdie
    /// and Par also play their matching _End and _Fanfare clips.
    /// </summary>
    public AudioSource m_Eagle = null;
    public AudioSource m_Birdie = null;
    public AudioSource m_Par = null;
    public AudioSource m_Bogey = null;
    public AudioSource m_DoubleBogey = null;
    public AudioSource m_DoublePar = null;
    public AudioSource m_TripleBogey = null;
    public AudioSource m_QuadrupleBogey = null;
    /// <summary>
    /// Putting voices indexed by player slot 0..3 in SetPuttingSound; ChangeLang replaces their
    /// clips for non-Korean languages.
    /// </summary>
    public AudioSource m_Putting_0 = null;
    public AudioSource m_Putting_1 = null;
    public AudioSource m_Putting_2 = null;
    public AudioSource m_Putting_3 = null;
    public AudioSource m_Voice_NicePut = null;
    public AudioSource m_Effect_Bound_Cup = null;
    public AudioSource m_HIT = null;
    public AudioSource m_Voice_awoo = null;
    public AudioSource m_BG_Bird = null;
    public AudioSource m_Eagle_End = null;
    public AudioSource m_Birdie_End = null;
    public AudioSource m_Par_End = null;
    public AudioSource m_Concede_Birdie_Par_End = null;
    public AudioSource m_Eagle_Fanfare = null;
    public AudioSource m_Birdie_Fanfare = null;
    public AudioSource m_Par_Fanfare = null;
    /// <summary>
    /// Chance call-outs played by SetChanceAudioForCurrentUser when the shot counter reaches -3, -2
    /// or -1.
    /// </summary>
    public AudioSource m_Eagle_Chance = null;
    public AudioSource m_Birdie_Chance = null;
    public AudioSource m_Par_Chance = null;
    public AudioSource m_ReadySound = null;
    public AudioSource m_HitSound = null;
    public AudioSource m_ConcedeSound = null;

    private GameObject m_Ball_Slope = null;
    private Rect m_rectForSideView;
    private Rect m_rectForGreenMap;

    public GameObject m_scoreCard = null;
    private Text m_courseName = null;
    /// <summary>
    /// Ground points sampled by Lines_Update along the straight line from the current player's lie
    /// to the hole; DrawLines plots them in the side view.
    /// </summary>
    private List<Vector3> m_lineList = new List<Vector3>();
    private List<GameObject> m_linesForBall = new List<GameObject>();
    /// <summary>
    /// Par text for holes 1..18 on the score card.
    /// </summary>
    private Text[] m_ParLines = new Text[18];
    /// <summary>
    /// Score card row for player 1: slots 0..17 are holes 1..18, slot 18 the sum of holes 1-9, slot
    /// 19 the sum of holes 10-18 and slot 20 the total; the other three rows use the same layout.
    /// </summary>
    private Text[] m_user1 = new Text[21];
    private Text[] m_user2 = new Text[21];
    private Text[] m_user3 = new Text[21];
    private Text[] m_user4 = new Text[21];
    private bool m_voice_awoo_flag = false;
    /// <summary>
    /// Last label chosen by SetScoreMsgForCurrentUser; it persists between calls, which is how
    /// SetScoreAudioForConcede reads the label picked one second earlier.
    /// </summary>
    private string m_scoreMsgForCurrentUser = string.Empty;
    private CUser m_currentUser = null;
    /// <summary>
    /// The player whose turn came just before the current one, recorded by getPlayerForDist;
    /// Mulligan rewinds that player and clears this, so only one putt can be undone per hand-over.
    /// </summary>
    private CUser m_preUserForMulligan = null;
    /// <summary>
    /// Filled in Start for every slot up to m_maxUserNum regardless of how many are playing; only
    /// the first m_gamePlayerNum take turns.
    /// </summary>
    private CUser[] m_users = new CUser[SelectMatchPlayManager.m_maxUserNum];
    private GameObject _grid = null;
    private GridRenderer _gridScript = null;
    private GameObject m_grid = null;
    private GridController m_gridScript = null;
    /// <summary>
    /// Chooses the GridController prefab (true) or the GridRenderer prefab (false); Awake, Start,
    /// InitGrid, ShowGrid and HideGrid all branch on it, so it must not change after Awake.
    /// </summary>
    private bool m_testGrid = false;
    /// <summary>
    /// With par in use the shot counter starts at par minus two and a 3 or 4 may read Double Par;
    /// without it the counter starts at -3 or -2 by distance and the shot display adds the starting
    /// offset back.
    /// </summary>
    private bool m_bUseParNum = true;
    private GreenMapInfo m_greenMapInfo = null;
    private GameObject m_greenTop = null;
    private GameObject m_greenLeft = null;
    public GameObject m_mulliganMsgBox = null;
    private bool m_bShowAllUI = true;
    private bool m_bPlaySound = true;
    private bool m_bShowGrid = true;
    private bool m_bShowLines = true;
    private bool m_bUpdateFnc = true;
    private bool m_bMulliganFnc = true;
    /// <summary>
    /// Hole-out signal read and cleared by StopAndCheckScore; StartCheck also clears it so only the
    /// current putt counts.
    /// </summary>
    public bool m_bHoleBottom = false;
    /// <summary>
    /// Off-green signal read and cleared by StopAndCheckScore together with m_greenOutPos;
    /// StartCheck clears it at the start of each putt.
    /// </summary>
    public bool m_bGreenOut = false;

    private ScoreMsgFor2DImage m_ScoreMsgFor2DImage = null;
    private Image m_ChanceMsg = null;
    /// <summary>
    /// True while a player is set up and may putt; set when a turn is prepared, cleared by
    /// StartCheck and StopAndCheckScore.
    /// </summary>
    public bool m_bUserReady = false;
    /// <summary>
    /// Set by CheckNicePuttingForVoice for putts set up 15 m or more from the hole;
    /// StopAndCheckScore consumes it.
    /// </summary>
    private bool m_bNicePutting = false;
    private GameObject m_concedeObj = null;
    /// <summary>
    /// Arms the near-miss call in CheckDistSoundAndOther; turned on when a turn is prepared and off
    /// once the call plays, the ball drops, or the putt is scored.
    /// </summary>
    private bool m_checkVoiceAwoo = true;
    private SoundBaseManager _soundBaseManager = null;
    /// <summary>
    /// Whether the ball script's ready object was inactive at the previous physics step; AudioCheck
    /// compares against it to detect a change.
    /// </summary>
    private bool checkReady = false;
    public GameObject m_GameOver = null;

    private bool m_bPuttingGuide = true;
    private bool m_bPuttingGuideMeshRender = false;
    /// <summary>
    /// Half the cup's width in world units, replaced at the end of Start with the OBJ_HOLECUP
    /// renderer's x extent; CheckAnglePG divides the aim offset by it to count icons.
    /// </summary>
    private float m_holeCupHalfWidth = 10;
    private List<GameObject> m_PuttingGuideArray = new List<GameObject>();
    private List<Material> list_ball_material = new List<Material>();
    public Text m_PGMsg = null;
    public GameObject m_PGHoleCupLeft = null;
    public GameObject m_PGHoleCupRight = null;
    public GameObject m_PGArrow = null;
    /// <summary>
    /// Number of probes; probe i is aimed at -10 + i degrees, so the fan covers -10..+10 in
    /// one-degree steps.
    /// </summary>
    private const int m_maxPuttingGuideArrayNum = 21;

    public GameObject m_USERS_UI = null;
    public GameObject m_DistPanel_UI = null;
    public GameObject m_SideViewPanel_UI = null;
    public GameObject m_mulligan_button_UI = null;
    public GameObject m_GreenMap_UI = null;
    public GameObject m_ExitBtn_UI = null;
    public GameObject m_BottomPanel_UI = null;
    public GameObject m_bar_TATCH_02 = null;
    public GameObject m_slope_Bar = null;
    public GameObject m_control_Green = null;
    public GameObject m_mulligan_button = null;
    public GameObject m_Infomation_bar_01 = null;
    public GameObject m_rounding_Bar_1P = null;
    public GameObject m_rounding_Bar_2P = null;
    public GameObject m_rounding_Bar_3P = null;
    public GameObject m_rounding_Bar_4P = null;
    public GameObject m_mulligan = null;
    public GameObject m_mulligan_yes = null;
    public GameObject m_mulligan_no = null;
    public GameObject m_Game_over = null;
    /// <summary>
    /// Force and angle of the probe CheckAnglePG selects; the s key in Update putts with these
    /// values.
    /// </summary>
    public float m_forcePG = 40f;
    public float m_anglePG = -20f;
    /// <summary>
    /// Pixels per world unit of height in the side-view profile, shared by DrawLines and the flag
    /// and hole-height placement.
    /// </summary>
    private int m_linesGapY = 30;

    /// <summary>
    /// Hides the in-play panels while a putt rolls and shows them when it is scored; the bottom
    /// panel is not part of this set and is hidden only when the score card opens.
    /// </summary>
    private void ShowHideUIForShot(bool bShow)
    {
        this.m_USERS_UI.SetActive(bShow);
        this.m_DistPanel_UI.SetActive(bShow);
        this.m_SideViewPanel_UI.SetActive(bShow);
        this.m_mulligan_button_UI.SetActive(bShow);
        this.m_GreenMap_UI.SetActive(bShow);
        this.m_ExitBtn_UI.SetActive(bShow);
    }

    /// <summary>
    /// Replaces sprites and the four putting voices with the versions in the selected language's
    /// Resources folder. Korean leaves both paths empty, so the sprites and clips already assigned
    /// stay. Start calls it after waitLoading has been found, which the first sprite swap needs.
    /// </summary>
    public void ChangeLang()
    {
        string path_UI = string.Empty;
        string path_SOUND = string.Empty;

        switch (SelectMatchPlayManager.m_lang)
        {
            case SelectMatchPlayManager.FLAG.KOR:
                break;
            case SelectMatchPlayManager.FLAG.ENG:
                path_UI = "UI_ENG";
                path_SOUND = "SOUND_ENG";
                break;
            case SelectMatchPlayManager.FLAG.CHN:
                path_UI = "UI_CHN";
                path_SOUND = "SOUND_CHN";
                break;
            case SelectMatchPlayManager.FLAG.JPN:
                path_UI = "UI_JPN";
                path_SOUND = "SOUND_JPN";
                break;
        }

        if (path_UI.Length > 0)
        {
            this.waitLoading.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/loading bar");
            this.m_bar_TATCH_02.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/bar-MATCH 02");
            this.m_slope_Bar.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/slope Bar");
            this.m_control_Green.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/control Green");
            this.m_mulligan_button.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/mulligan button 01");
            this.m_Infomation_bar_01.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/Information bar 01");
            this.m_rounding_Bar_1P.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/rounding Bar 1P");
            this.m_rounding_Bar_2P.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/rounding Bar 2P");
            this.m_rounding_Bar_3P.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/rounding Bar 3P");
            this.m_rounding_Bar_4P.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/rounding Bar 4P");
            this.m_mulligan.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/mulligan");
            this.m_mulligan_yes.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/exit bar yes 1");
            this.m_mulligan_no.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/exit bar no 1");
            this.m_Game_over.GetComponent<Image>().sprite = Resources.Load<Sprite>(path_UI + "/Game over");
        }

        if (path_SOUND.Length > 0)
        {
            this.m_Putting_0.clip = Resources.Load<AudioClip>(path_SOUND + "/Voice_Putting_0");
            this.m_Putting_1.clip = Resources.Load<AudioClip>(path_SOUND + "/Voice_Putting_1");
            this.m_Putting_2.clip = Resources.Load<AudioClip>(path_SOUND + "/Voice_Putting_2");
            this.m_Putting_3.clip = Resources.Load<AudioClip>(path_SOUND + "/Voice_Putting_3");
        }
    }

    /// <summary>
    /// Labels the current player's finished hole from m_currentScore (-2 Eagle through 5 Double
    /// Par), hides the ball, then starts audio and the score banner. A conceded birdie or par adds
    /// the awoo and concede sounds, a conceded bogey only the concede sound, and both delay the
    /// score audio and banner by one second; any other outcome plays at once.
    /// </summary>
    private void SetScoreMsgForCurrentUser(CUser currentUser, bool bConcede)
    {
        if (currentUser == null)
        {
            return;
        }

        _ball.SetActive(false);

        switch (currentUser.m_golfUser.m_currentScore)
        {
            case -2:
                m_scoreMsgForCurrentUser = "Eagle";
                break;
            case -1:
                m_scoreMsgForCurrentUser = "Birdie";
                break;
            case 0:
                m_scoreMsgForCurrentUser = "Par";
                break;
            case 1:
                m_scoreMsgForCurrentUser = "Bogey";
                break;
            case 2:
                m_scoreMsgForCurrentUser = "Double Bogey";
                break;
            case 3:
                // Example: a value of 3 reads Double Par on a par-3 hole and Triple Bogey
                // otherwise; 4 follows the same rule on a par 4. A value outside -2..5 matches no
                // case and leaves the previous label in place.
                if (SelectMatchPlayManager.getParNumForCurrentHole() == 3 && m_bUseParNum)
                {
                    m_scoreMsgForCurrentUser = "Double Par";
                }
                else
                {
                    m_scoreMsgForCurrentUser = "Triple Bogey";
                }
                break;
            case 4:
                if (SelectMatchPlayManager.getParNumForCurrentHole() == 4 && m_bUseParNum)
                {
                    m_scoreMsgForCurrentUser = "Double Par";
                }
                else
                {
                    m_scoreMsgForCurrentUser = "Quadruple Bogey";
                }
                break;
            case 5:
                m_scoreMsgForCurrentUser = "Double Par";
                break;
        }

        if (bConcede && (m_scoreMsgForCurrentUser == "Birdie" || m_scoreMsgForCurrentUser == "Par"))
        {
            this.m_Voice_awoo.Play();
            this.m_ConcedeSound.Play();
            StartCoroutine(SetScoreAudioForConcede(currentUser));
        }
        else if(bConcede && m_scoreMsgForCurrentUser == "Bogey")
        {
            this.m_ConcedeSound.Play();
            StartCoroutine(SetScoreAudioForConcede(currentUser));
        }
        else
        {
            SetScoreAudioForCurrentUser(currentUser, false);
            StartCoroutine(SetScoreMsg(m_scoreMsgForCurrentUser, false));
        }
    }

    /// <summary>
    /// The one-second wait lets the concede cue play first; bConcede true makes a bogey skip its
    /// extra end clip, since the concede sound has already played.
    /// </summary>
    private IEnumerator SetScoreAudioForConcede(CUser currentUser)
    {   
        yield return new WaitForSeconds(1.0f);
        SetScoreAudioForCurrentUser(currentUser, true);
        StartCoroutine(SetScoreMsg(m_scoreMsgForCurrentUser, false));
    }

    /// <summary>
    /// Plays the clip set for the current player's score, using the same par-3 and par-4 Double Par
    /// rule as the labels; with m_bPlaySound off nothing plays.
    /// </summary>
    private void SetScoreAudioForCurrentUser(CUser currentUser, bool bConcede)
    {
        if (currentUser == null)
        {
            return;
        }

        if (m_bPlaySound)
        {
            switch (currentUser.m_golfUser.m_currentScore)
            {
                case -2:
                    this.m_Eagle.Play();
                    this.m_Eagle_End.Play();
                    this.m_Eagle_Fanfare.Play();
                    break;
                case -1:
                    this.m_Birdie.Play();
                    this.m_Birdie_End.Play();
                    this.m_Birdie_Fanfare.Play();
                    break;
                case 0:
                    this.m_Par.Play();
                    this.m_Par_End.Play();
                    this.m_Par_Fanfare.Play();
                    break;
                case 1:
                    this.m_Bogey.Play();
                    // Only an unconceded bogey gets this extra clip.
                    if (!bConcede)
                    {
                        this.m_Concede_Birdie_Par_End.Play();
                    }
                    break;
                case 2:
                    this.m_DoubleBogey.Play();
                    break;
                case 3:
                    if (SelectMatchPlayManager.getParNumForCurrentHole() == 3 && m_bUseParNum)
                    {
                        this.m_DoublePar.Play();
                    }
                    else
                    {
                        this.m_TripleBogey.Play();
                    }
                    break;
                case 4:
                    if (SelectMatchPlayManager.getParNumForCurrentHole() == 4 && m_bUseParNum)
                    {
                        this.m_DoublePar.Play();
                    }
                    else
                    {
                        this.m_QuadrupleBogey.Play();
                    }
                    break;
                case 5:
                    this.m_DoublePar.Play();
                    break;
            }
        }
    }

    /// <summary>
    /// Plays the same clip sets keyed by a label string instead of a score value; an unrecognised
    /// label plays nothing.
    /// </summary>
    private void SetScoreAudioFromMsg(string msg)
    {
        if (m_bPlaySound)
        {
            if (msg == "Eagle")
            {
                this.m_Eagle.Play();
                this.m_Eagle_End.Play();
                this.m_Eagle_Fanfare.Play();
            }
            else if (msg == "Birdie")
            {
                this.m_Birdie.Play();
                this.m_Birdie_End.Play();
                this.m_Birdie_Fanfare.Play();
            }
            else if (msg == "Par")
            {
                this.m_Par.Play();
                this.m_Par_End.Play();
                this.m_Par_Fanfare.Play();
            }
            else if (msg == "Bogey")
            {
                this.m_Bogey.Play();
                this.m_Concede_Birdie_Par_End.Play();
            }
            else if (msg == "Double Bogey")
            {
                this.m_DoubleBogey.Play();
            }
            else if (msg == "Triple Bogey")
            {
                this.m_TripleBogey.Play();
            }
            else if (msg == "Quadruple Bogey")
            {
                this.m_QuadrupleBogey.Play();
            }
            else if (msg == "Double Par")
            {
                this.m_DoublePar.Play();
            }
        }
    }

    /// <summary>
    /// Refreshes the grid, then the side-view profile. The probes are deactivated around
    /// Lines_Update because inactive objects drop out of physics queries, so any colliders on them
    /// cannot intercept the profile's downward raycasts; they are switched back on afterwards.
    /// </summary>
    private void GridAndLineUpdate()
    {
        ShowGrid();

        if (m_bPuttingGuide)
        {
            for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
            {
                m_PuttingGuideArray[i].SetActive(false);
            }
        }

        Lines_Update();

        if (m_bPuttingGuide)
        {
            for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
            {
                m_PuttingGuideArray[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the chance or concede image for three seconds and then hides it; an unrecognised
    /// message keeps the previous sprite. Does nothing when Start found no ChanceMsg object.
    /// </summary>
    private IEnumerator SetChanceMsg(string msg)
    {
        if (m_ChanceMsg != null)
        {
            m_ChanceMsg.enabled = true;

            if (msg == "Eagle")
            {
                m_ChanceMsg.sprite = Resources.Load("UI/Chance Eagle", typeof(Sprite)) as Sprite;
            }
            else if (msg == "Birdie")
            {
                m_ChanceMsg.sprite = Resources.Load("UI/Chance Birdie", typeof(Sprite)) as Sprite;
            }
            else if (msg == "Par")
            {
                m_ChanceMsg.sprite = Resources.Load("UI/Chance Par", typeof(Sprite)) as Sprite;
            }
            else if (msg == "Concede")
            {
                m_ChanceMsg.sprite = Resources.Load("UI/concede 1", typeof(Sprite)) as Sprite;
            }

            yield return new WaitForSeconds(3f);
            m_ChanceMsg.enabled = false;
        }
    }

    /// <summary>
    /// Plays the banner, waits six seconds and, unless bTextOnly, advances the turn. By then
    /// StopAndCheckScore has already moved m_currentUser to the next player, so a null value here
    /// means every player has holed out.
    /// </summary>
    private IEnumerator SetScoreMsg(string msg, bool bTextOnly)
    {
        if (m_ScoreMsgFor2DImage != null)
        {
            m_ScoreMsgFor2DImage.SetText(msg);
            m_ScoreMsgFor2DImage.Play();
        }

        yield return new WaitForSeconds(6f);

        if (!bTextOnly)
        {
            // GotoNextUser returns without work when m_currentUser is null, so at the end of the
            // hole only the score card branch acts.
            StartCoroutine(GotoNextUser(0.3f));

            if (m_currentUser == null)
            {
                SetScoreCard(true);
            }
        }
    }

    /// <summary>
    /// Waits 1.6 s after the putting voice, then calls a chance from the shot counter: -3 eagle, -2
    /// birdie, -1 par. In no-par mode the counter starts at -3 or -2, so a player starting at -3
    /// hears an eagle chance first and, after one miss (-2), a birdie chance.
    /// </summary>
    private IEnumerator SetChanceAudioForCurrentUser()
    {
        yield return new WaitForSeconds(1.6f);

        if (m_currentUser != null)
        {
            switch (m_currentUser.m_golfUser.m_currentShotNum)
            {
                case -3:
                    this.m_Eagle_Chance.Play();
                    StartCoroutine(SetChanceMsg("Eagle"));
                    break;
                case -2:
                    this.m_Birdie_Chance.Play();
                    StartCoroutine(SetChanceMsg("Birdie"));
                    break;
                case -1:
                    this.m_Par_Chance.Play();
                    StartCoroutine(SetChanceMsg("Par"));
                    break;
            }
        }
    }

    /// <summary>
    /// Plays the voice for the current player's slot 0..3; -1 (no current player) plays nothing,
    /// and the chance coroutine that follows checks for null itself.
    /// </summary>
    private void SetPuttingSound()
    {
        int index = getIndexForCurrentUser();

        switch (index)
        {
            case 0:
                this.m_Putting_0.Play();
                break;
            case 1:
                this.m_Putting_1.Play();
                break;
            case 2:
                this.m_Putting_2.Play();
                break;
            case 3:
                this.m_Putting_3.Play();
                break;
        }

        StartCoroutine(SetChanceAudioForCurrentUser());
    }

    /// <summary>
    /// Moves on to hole currentHoleNum + 1 while that is within m_gameHoleNum; past the last hole
    /// it hides the game-over panel and returns to match setup. Example: hole 9 of 9 gives 10 &gt;
    /// 9, so setup.
    /// </summary>
    public void closeScoreCard()
    {
        if (_soundBaseManager != null)
        {
            _soundBaseManager.Audio_Btn_Click();
        }

        int nextHole = SelectMatchPlayManager.m_currentHoleNum + 1;
        if (nextHole <= SelectMatchPlayManager.m_gameHoleNum)
        {
            StartCoroutine(GoNextHole(nextHole));
        }
        else
        {
            this.m_GameOver.SetActive(false);
            StartCoroutine(GoSetupPuttingMatch());
        }
    }

    /// <summary>
    /// Shows the loading overlay, then after one second asks SelectMatchPlayManager for the setup
    /// scene.
    /// </summary>
    private IEnumerator GoSetupPuttingMatch()
    {
        waitLoading.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        SelectMatchPlayManager.goSetupPuttingMatch();
    }

    /// <summary>
    /// Same pattern as GoSetupPuttingMatch, but loads the given hole.
    /// </summary>
    private IEnumerator GoNextHole(int nextHole)
    {
        waitLoading.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        SelectMatchPlayManager.goNextHole(nextHole);
    }

    /// <summary>
    /// Runs 1.5 s after the card opens; if the card is still visible it advances to the next hole
    /// on its own, or on the last hole shows the game-over panel instead.
    /// </summary>
    private IEnumerator CheckScoreCardUI()
    {
        yield return new WaitForSeconds(1.5f);
        if (m_scoreCard.activeSelf)
        {
            int nextHole = SelectMatchPlayManager.m_currentHoleNum + 1;
            if (nextHole <= SelectMatchPlayManager.m_gameHoleNum)
            {
                StartCoroutine(GoNextHole(nextHole));
            }
            else
            {
                this.m_GameOver.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Finds the card's Text cells by hierarchy path, blanks them and then hides the card.
    /// GameObject.Find does not return inactive objects, so this has to run while the card is still
    /// active; Start calls it before anything hides m_scoreCard.
    /// </summary>
    private void InitScoreCard()
    {
        m_courseName = GameObject.Find("ScoreCard/BASE/CourseName").GetComponent<Text>();

        for (int i = 0; i < 18; i++)
        {
            int currentHole = (i + 1);
            m_ParLines[i] = GameObject.Find("ScoreCard/ParLines/" + currentHole.ToString() + "h").GetComponent<Text>();
            m_ParLines[i].text = string.Empty;
        }

        // The bound 21 matches the row length: cells 1..18 come from the per-hole names and 19, 20
        // and 21 from the out, in and total cells.
        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
        {
            int ctrlNum = (i + 1);
            if (ctrlNum <= 18)
            {
                m_user1[i] = GameObject.Find("ScoreCard/User1/" + ctrlNum.ToString() + "h").GetComponent<Text>();
            }

            switch (ctrlNum)
            {
                case 19:
                    m_user1[i] = GameObject.Find("ScoreCard/User1/1to9").GetComponent<Text>();
                    break;
                case 20:
                    m_user1[i] = GameObject.Find("ScoreCard/User1/10to18").GetComponent<Text>();
                    break;
                case 21:
                    m_user1[i] = GameObject.Find("ScoreCard/User1/total").GetComponent<Text>();
                    break;
            }

            m_user1[i].text = string.Empty;
        }

        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
        {
            int ctrlNum = (i + 1);
            if (ctrlNum <= 18)
            {
                m_user2[i] = GameObject.Find("ScoreCard/User2/" + ctrlNum.ToString() + "h").GetComponent<Text>();
            }

            switch (ctrlNum)
            {
                case 19:
                    m_user2[i] = GameObject.Find("ScoreCard/User2/1to9").GetComponent<Text>();
                    break;
                case 20:
                    m_user2[i] = GameObject.Find("ScoreCard/User2/10to18").GetComponent<Text>();
                    break;
                case 21:
                    m_user2[i] = GameObject.Find("ScoreCard/User2/total").GetComponent<Text>();
                    break;
            }

            m_user2[i].text = string.Empty;
        }

        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
        {
            int ctrlNum = (i + 1);
            if (ctrlNum <= 18)
            {
                m_user3[i] = GameObject.Find("ScoreCard/User3/" + ctrlNum.ToString() + "h").GetComponent<Text>();
            }

            switch (ctrlNum)
            {
                case 19:
                    m_user3[i] = GameObject.Find("ScoreCard/User3/1to9").GetComponent<Text>();
                    break;
                case 20:
                    m_user3[i] = GameObject.Find("ScoreCard/User3/10to18").GetComponent<Text>();
                    break;
                case 21:
                    m_user3[i] = GameObject.Find("ScoreCard/User3/total").GetComponent<Text>();
                    break;
            }

            m_user3[i].text = string.Empty;
        }

        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
        {
            int ctrlNum = (i + 1);
            if (ctrlNum <= 18)
            {
                m_user4[i] = GameObject.Find("ScoreCard/User4/" + ctrlNum.ToString() + "h").GetComponent<Text>();
            }

            switch (ctrlNum)
            {
                case 19:
                    m_user4[i] = GameObject.Find("ScoreCard/User4/1to9").GetComponent<Text>();
                    break;
                case 20:
                    m_user4[i] = GameObject.Find("ScoreCard/User4/10to18").GetComponent<Text>();
                    break;
                case 21:
                    m_user4[i] = GameObject.Find("ScoreCard/User4/total").GetComponent<Text>();
                    break;
            }

            m_user4[i].text = string.Empty;
        }
        m_scoreCard.SetActive(false);
    }

    /// <summary>
    /// Fills par and each player's scores for holes 1 through the current hole, sums holes 1-9 as
    /// out and 10-18 as in, and copies each total to the player's header score. Example: on hole 3
    /// with scores 0, -1 and 1, out is 0, in is 0 and the total is 0. Start calls it with false for
    /// the running totals; the end of a hole calls it with true to open the card.
    /// </summary>
    private void SetScoreCard(bool bShowUI)
    {
        m_courseName.text = SelectMatchPlayManager.m_currentCourseName;

        for (int i = 0; i < 18; i++)
        {
            if (m_bUseParNum)
            {
                m_ParLines[i].text = SelectMatchPlayManager.m_holeList[i].m_parNum.ToString();
            }
            else
            {
                m_ParLines[i].text = "-";
            }
        }

        int scoreByOut = 0;
        int scoreByIn = 0;
        int scoreByTotal = 0;

        for (int i = 0; i < 18; i++)
        {
            int currentHole = (i + 1);
            // i is zero-based, so this includes the current hole.
            if (i < SelectMatchPlayManager.m_currentHoleNum)
            {
                m_user1[i].text = SelectMatchPlayManager.getUserForHole(currentHole, 1).m_currentScore.ToString();
                if (currentHole <= 9)
                {
                    scoreByOut += SelectMatchPlayManager.getUserForHole(currentHole, 1).m_currentScore;
                }
                else
                {
                    scoreByIn += SelectMatchPlayManager.getUserForHole(currentHole, 1).m_currentScore;
                }
            }
        }

        scoreByTotal = scoreByOut + scoreByIn;
        m_user1[18].text = scoreByOut.ToString();
        m_user1[19].text = scoreByIn.ToString();
        m_user1[20].text = scoreByTotal.ToString();
        // Header totals are written for all four slots; rows 2-4 of the card are filled only when
        // that many are playing, so an absent player's header shows 0.
        m_users[0].m_scoreText.text = scoreByTotal.ToString();

        scoreByOut = 0;
        scoreByIn = 0;
        scoreByTotal = 0;

        for (int i = 0; i < 18; i++)
        {
            int currentHole = (i + 1);
            if (SelectMatchPlayManager.m_gamePlayerNum >= 2)
            {
                if (i < SelectMatchPlayManager.m_currentHoleNum)
                {
                    m_user2[i].text = SelectMatchPlayManager.getUserForHole(currentHole, 2).m_currentScore.ToString();
                    if (currentHole <= 9)
                    {
                        scoreByOut += SelectMatchPlayManager.getUserForHole(currentHole, 2).m_currentScore;
                    }
                    else
                    {
                        scoreByIn += SelectMatchPlayManager.getUserForHole(currentHole, 2).m_currentScore;
                    }
                }
            }
        }

        scoreByTotal = scoreByOut + scoreByIn;
        if (SelectMatchPlayManager.m_gamePlayerNum >= 2)
        {
            m_user2[18].text = scoreByOut.ToString();
            m_user2[19].text = scoreByIn.ToString();
            m_user2[20].text = scoreByTotal.ToString();
        }
        m_users[1].m_scoreText.text = scoreByTotal.ToString();

        scoreByOut = 0;
        scoreByIn = 0;
        scoreByTotal = 0;

        for (int i = 0; i < 18; i++)
        {
            int currentHole = (i + 1);
            if (SelectMatchPlayManager.m_gamePlayerNum >= 3)
            {
                if (i < SelectMatchPlayManager.m_currentHoleNum)
                {
                    m_user3[i].text = SelectMatchPlayManager.getUserForHole(currentHole, 3).m_currentScore.ToString();
                    if (currentHole <= 9)
                    {
                        scoreByOut += SelectMatchPlayManager.getUserForHole(currentHole, 3).m_currentScore;
                    }
                    else
                    {
                        scoreByIn += SelectMatchPlayManager.getUserForHole(currentHole, 3).m_currentScore;
                    }
                }
            }
        }

        scoreByTotal = scoreByOut + scoreByIn;
        if (SelectMatchPlayManager.m_gamePlayerNum >= 3)
        {
            m_user3[18].text = scoreByOut.ToString();
            m_user3[19].text = scoreByIn.ToString();
            m_user3[20].text = scoreByTotal.ToString();
        }
        m_users[2].m_scoreText.text = scoreByTotal.ToString();

        scoreByOut = 0;
        scoreByIn = 0;
        scoreByTotal = 0;

        for (int i = 0; i < 18; i++)
        {
            int currentHole = (i + 1);
            if (SelectMatchPlayManager.m_gamePlayerNum >= 4)
            {
                if (i < SelectMatchPlayManager.m_currentHoleNum)
                {
                    m_user4[i].text = SelectMatchPlayManager.getUserForHole(currentHole, 4).m_currentScore.ToString();
                    if (currentHole <= 9)
                    {
                        scoreByOut += SelectMatchPlayManager.getUserForHole(currentHole, 4).m_currentScore;
                    }
                    else
                    {
                        scoreByIn += SelectMatchPlayManager.getUserForHole(currentHole, 4).m_currentScore;
                    }
                }
            }
        }

        scoreByTotal = scoreByOut + scoreByIn;
        if (SelectMatchPlayManager.m_gamePlayerNum >= 4)
        {
            m_user4[18].text = scoreByOut.ToString();
            m_user4[19].text = scoreByIn.ToString();
            m_user4[20].text = scoreByTotal.ToString();
        }
        m_users[3].m_scoreText.text = scoreByTotal.ToString();

        // Opening the card hides the play UI and the bottom panel and starts the auto-advance
        // check.
        if (bShowUI)
        {
            m_scoreCard.SetActive(true);

            ShowHideUIForShot(false);
            this.m_BottomPanel_UI.SetActive(false);

            StartCoroutine(CheckScoreCardUI());
        }
    }

    /// <summary>
    /// Rotates the green map from the current player's map position relative to the flag. The
    /// player's world position is mapped to map pixels as in SetUsers2GreenMap, the offset to the
    /// flag is taken, and one of four rotations is picked by the signs of that offset. Example: an
    /// offset of (-30, 30) gives 45 degrees and a z rotation of 135.
    /// </summary>
    private void SetRotateGreenMap()
    {
        if (m_currentUser != null)
        {
            Vector3 greenTop = new Vector3(m_greenTop.transform.position.x, m_greenTop.transform.position.y, m_greenTop.transform.position.z);
            Vector3 greenLeft = new Vector3(m_greenLeft.transform.position.x, m_greenLeft.transform.position.y, m_greenLeft.transform.position.z);
            Vector3 userPos = new Vector3(m_currentUser.m_golfUser.m_lastPosition.x, m_currentUser.m_golfUser.m_lastPosition.y, m_currentUser.m_golfUser.m_lastPosition.z);
            Vector3 greenCenter = new Vector3(m_greenCenter.x, m_greenCenter.y, m_greenCenter.z);

            // greenLeft moved to the player's z measures the player's distance from the left
            // marker; greenTop moved to the player's x measures the distance from the top marker.
            greenLeft.z = userPos.z;
            float distForGreenLeft = Vector3.Distance(greenLeft, userPos);

            greenTop.x = userPos.x;
            float distForGreenTop = Vector3.Distance(greenTop, userPos);

            float distForGreenLeft2Center = Vector3.Distance(greenLeft, greenCenter);
            float distForGreenTop2Center = Vector3.Distance(greenTop, greenCenter);

            // Scales into a 256-pixel map that spans twice the marker-to-centre distance. Example:
            // marker 10 from the centre and the player 5 from the marker gives 256*5/20 = 64, and
            // 64 - 128 = -64, left of the map centre.
            float upX = ((256.0f * distForGreenLeft) / (distForGreenLeft2Center * 2));
            float upZ = ((256.0f * distForGreenTop) / (distForGreenTop2Center * 2));

            float fpX = upX - 128;
            // Map y grows upward, so the z value is flipped around 128.
            float fpZ = 128 - upZ;

            // The flag's stored pixel position is moved into the same centred, flipped frame as
            // the player.
            float gpX = m_greenMapInfo.m_flagPosX - 128;
            float gpY = 128 - m_greenMapInfo.m_flagPosY;

            float distX = fpX - gpX;

            float distZ = fpZ - gpY;

            // An offset lying exactly on an axis matches none of the first three tests and takes
            // the last branch.
            if (distX < 0 && distZ > 0)
            {
                Debug.Log("=== SetRotateGreenMap - + ===");
                float angle = Mathf.Atan2(Mathf.Abs(distZ), Mathf.Abs(distX));
                float degree = Mathf.Rad2Deg * angle;
                m_greenMap.transform.eulerAngles = new Vector3(0, 0, 90 + degree);
            }
            else if (distX < 0 && distZ < 0)
            {
                Debug.Log("=== SetRotateGreenMap - - ===");
                float angle = Mathf.Atan2(Mathf.Abs(distZ), Mathf.Abs(distX));
                float degree = Mathf.Rad2Deg * angle;
                m_greenMap.transform.eulerAngles = new Vector3(0, 0, 90 - degree);
            }
            else if (distX > 0 && distZ > 0)
            {
                Debug.Log("=== SetRotateGreenMap + + ===");
                float angle = Mathf.Atan2(Mathf.Abs(distZ), Mathf.Abs(distX));
                float degree = Mathf.Rad2Deg * angle;
                m_greenMap.transform.eulerAngles = new Vector3(0, 0, (90 + degree) * -1);
            }
            else
            {
                Debug.Log("=== SetRotateGreenMap + - ===");
                float angle = Mathf.Atan2(Mathf.Abs(distZ), Mathf.Abs(distX));
                float degree = Mathf.Rad2Deg * angle;
                m_greenMap.transform.eulerAngles = new Vector3(0, 0, (90 - degree) * -1);
            }
        }
    }

    /// <summary>
    /// Moves the current player's dot on the green map to that player's last lie. With bFirst all
    /// four dots go to that spot, which Start uses before anyone has putted. The dot is picked by
    /// player colour, so a colour other than these four moves nothing.
    /// </summary>
    private void SetUsers2GreenMap(bool bFirst)
    {
        if (m_currentUser == null)
        {
            return;
        }

        Vector3 greenTop = new Vector3(m_greenTop.transform.position.x, m_greenTop.transform.position.y, m_greenTop.transform.position.z);
        Vector3 greenLeft = new Vector3(m_greenLeft.transform.position.x, m_greenLeft.transform.position.y, m_greenLeft.transform.position.z);
        Vector3 userPos = new Vector3(m_currentUser.m_golfUser.m_lastPosition.x, m_currentUser.m_golfUser.m_lastPosition.y, m_currentUser.m_golfUser.m_lastPosition.z);
        Vector3 greenCenter = new Vector3(m_greenCenter.x, m_greenCenter.y, m_greenCenter.z);

        greenLeft.z = userPos.z;
        float distForGreenLeft = Vector3.Distance(greenLeft, userPos);

        greenTop.x = userPos.x;
        float distForGreenTop = Vector3.Distance(greenTop, userPos);

        float distForGreenLeft2Center = Vector3.Distance(greenLeft, greenCenter);
        float distForGreenTop2Center = Vector3.Distance(greenTop, greenCenter);

        float upX = ((256.0f * distForGreenLeft) / (distForGreenLeft2Center * 2));
        float upZ = ((256.0f * distForGreenTop) / (distForGreenTop2Center * 2));

        float fpX = upX - 128;
        float fpZ = 128 - upZ;

        if (bFirst)
        {
            m_greenMapInBallW.transform.localPosition = new Vector3(fpX, fpZ, 0);
            m_greenMapInBallR.transform.localPosition = new Vector3(fpX, fpZ, 0);
            m_greenMapInBallB.transform.localPosition = new Vector3(fpX, fpZ, 0);
            m_greenMapInBallY.transform.localPosition = new Vector3(fpX, fpZ, 0);
        }
        else
        {
            if (m_currentUser.m_golfUser.m_playerColor == Color.white)
            {
                m_greenMapInBallW.transform.localPosition = new Vector3(fpX, fpZ, 0);
            }
            else if (m_currentUser.m_golfUser.m_playerColor == Color.red)
            {
                m_greenMapInBallR.transform.localPosition = new Vector3(fpX, fpZ, 0);
            }
            else if (m_currentUser.m_golfUser.m_playerColor == Color.blue)
            {
                m_greenMapInBallB.transform.localPosition = new Vector3(fpX, fpZ, 0);
            }
            else if (m_currentUser.m_golfUser.m_playerColor == Color.yellow)
            {
                m_greenMapInBallY.transform.localPosition = new Vector3(fpX, fpZ, 0);
            }
        }
    }

    /// <summary>
    /// Score-with-slot pair used to rank players by an earlier hole.
    /// </summary>
    private class CUserSort
    {
        public int m_score;
        public int m_index;
    }

    /// <summary>
    /// Picks who putts next. On the first call of a hole after hole 1 it ranks players by the
    /// latest earlier hole whose four score values are not all equal, lowest score first. Players
    /// not yet holed out go by rank, each once; after that, or when no ranks exist, the player
    /// farthest from the hole goes. Returns null when everyone has holed out, and records the
    /// outgoing player as the mulligan candidate.
    /// </summary>
    private CUser getPlayerForDist(bool bFirstCall)
    {
        bool bEnd = true;
        int nextUserIndex = 0;
        float maxRemainDist = 0.0f;
        int minFirstShotOrder = 1000;

        //직전홀과의 타수차로 타구순서 재배치 START
        if (bFirstCall && SelectMatchPlayManager.m_currentHoleNum >= 2)
        {
            int preHole = (SelectMatchPlayManager.m_currentHoleNum - 1);

            while (preHole >= 1)
            {
                int scoreByUser1 = SelectMatchPlayManager.getUserForHole(preHole, 1).m_currentScore;
                int scoreByUser2 = SelectMatchPlayManager.getUserForHole(preHole, 2).m_currentScore;
                int scoreByUser3 = SelectMatchPlayManager.getUserForHole(preHole, 3).m_currentScore;
                int scoreByUser4 = SelectMatchPlayManager.getUserForHole(preHole, 4).m_currentScore;

                // Absent slots get 1000 so they sort last. Because of these values the all-equal
                // test can only pass when four players are playing and tied; with fewer players a
                // tie among those present still leads to a sort on that hole.
                switch (SelectMatchPlayManager.m_gamePlayerNum)
                {
                    case 1:
                        scoreByUser2 = 1000;
                        scoreByUser3 = 1000;
                        scoreByUser4 = 1000;
                        break;
                    case 2:
                        scoreByUser3 = 1000;
                        scoreByUser4 = 1000;
                        break;
                    case 3:
                        scoreByUser4 = 1000;
                        break;
                    case 4:
                        break;
                }

                if (scoreByUser1 == scoreByUser2 && scoreByUser2 == scoreByUser3 && scoreByUser3 == scoreByUser4)
                {
                    preHole--;
                }
                else
                {
                    List<CUserSort> listForSortUser = new List<CUserSort>();

                    CUserSort tmpUserUser1 = new CUserSort();
                    tmpUserUser1.m_score = scoreByUser1;
                    tmpUserUser1.m_index = 0;
                    listForSortUser.Add(tmpUserUser1);

                    CUserSort tmpUserUser2 = new CUserSort();
                    tmpUserUser2.m_score = scoreByUser2;
                    tmpUserUser2.m_index = 1;
                    listForSortUser.Add(tmpUserUser2);

                    CUserSort tmpUserUser3 = new CUserSort();
                    tmpUserUser3.m_score = scoreByUser3;
                    tmpUserUser3.m_index = 2;
                    listForSortUser.Add(tmpUserUser3);

                    CUserSort tmpUserUser4 = new CUserSort();
                    tmpUserUser4.m_score = scoreByUser4;
                    tmpUserUser4.m_index = 3;
                    listForSortUser.Add(tmpUserUser4);

                    // List.Sort is not stable, so players with equal scores can come out in either
                    // order.
                    listForSortUser.Sort(delegate (CUserSort c1, CUserSort c2)
                    {
                        if (c1.m_score > c2.m_score) return 1;
                        if (c1.m_score < c2.m_score) return -1;
                        return 0;
                    });

                    int orderByScore = 0;
                    foreach (CUserSort sortUser in listForSortUser)
                    {
                        orderByScore++;
                        m_users[sortUser.m_index].m_firstShotOrder = orderByScore;
                        m_users[sortUser.m_index].m_firstShotOrderBackup = orderByScore;
                    }
                    break;
                }
            }
        }
        //직전홀과의 타수차로 타구순서 재배치 END

        for (int i = 0; i < SelectMatchPlayManager.m_gamePlayerNum; i++)
        {
            // First pass: the lowest positive rank among players still on the hole; 1000 is the
            // not-found sentinel.
            if (!m_users[i].m_golfUser.m_isHoleOut && m_users[i].m_firstShotOrder > 0)
            {
                if (minFirstShotOrder > m_users[i].m_firstShotOrder)
                {
                    nextUserIndex = i;
                    minFirstShotOrder = m_users[i].m_firstShotOrder;
                }
            }
        }

        if (minFirstShotOrder != 1000)
        {
            bEnd = false;
        }
        else
        {
            // Second pass: the farthest remaining distance. Any player not holed out marks the
            // hole as unfinished.
            for (int i = 0; i < SelectMatchPlayManager.m_gamePlayerNum; i++)
            {
                if (!m_users[i].m_golfUser.m_isHoleOut)
                {
                    bEnd = false;

                    if (maxRemainDist < m_users[i].m_golfUser.m_remainDist)
                    {
                        nextUserIndex = i;
                        maxRemainDist = m_users[i].m_golfUser.m_remainDist;
                    }
                }
            }
        }

        if (bEnd)
        {
            return null;
        }
        else
        {
            // The used rank is retired so later calls on this hole order this player by distance.
            m_users[nextUserIndex].m_firstShotOrder = -1;
            // The player who just putted becomes the mulligan candidate; on the call from Start
            // this is null.
            m_preUserForMulligan = m_currentUser;
            return m_users[nextUserIndex];
        }
    }

    private int getIndexForCurrentUser()
    {
        // Slot index of m_currentUser by reference, or -1 when there is none.
        for (int i = 0; i < SelectMatchPlayManager.m_maxUserNum; i++)
        {
            if (m_currentUser == m_users[i])
            {
                return i;
            }
        }

        return -1;
    }

    private int getIndexForPreUserForMulligan()
    {
        // Same lookup for the mulligan candidate; -1 when it is null or not in m_users.
        for (int i = 0; i < SelectMatchPlayManager.m_maxUserNum; i++)
        {
            if (m_preUserForMulligan == m_users[i])
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Steps the speed index down for pre == 1 and up for any other value, clamps it to 0..10, then
    /// applies it. Example: at 10 a step up stays 10.
    /// </summary>
    public void clickPreGreenSpeed(int pre)
    {
        if (_soundBaseManager != null)
        {
            _soundBaseManager.Audio_Btn_Click();
        }

        if (pre == 1)
        {
            SelectMatchPlayManager.m_greenSpeedValue -= 1;
        }
        else
        {
            SelectMatchPlayManager.m_greenSpeedValue += 1;
        }

        if (SelectMatchPlayManager.m_greenSpeedValue <= 0)
        {
            SelectMatchPlayManager.m_greenSpeedValue = 0;
        }

        if (SelectMatchPlayManager.m_greenSpeedValue >= 10)
        {
            SelectMatchPlayManager.m_greenSpeedValue = 10;
        }

        SetGreenSpeed();
    }

    void Awake()
    {
        // Only loads the prefab assets here; Start instantiates them and replaces these fields
        // with the scene instances, so nothing may treat them as scene objects before Start.
        _camera                     = Resources.Load("Prefab/MainCamera") as GameObject;
        _flag                       = Resources.Load("Prefab/Flag") as GameObject;
        _ball                       = Resources.Load("Prefab/ball-w") as GameObject;

        if (m_testGrid)
        {
            m_grid = Resources.Load("Prefab/Grid") as GameObject;
        }
        else
        {
            _grid                   = Resources.Load("Prefab/GridRenderer") as GameObject;
        }
        
        m_Ball_Slope                = Resources.Load("Prefab/Ball_Slope") as GameObject;

        // Material order white, blue, red, yellow matches the colour branches that index this
        // list.
        list_ball_material.Add(Resources.Load("Material/ball-w") as Material);
        list_ball_material.Add(Resources.Load("Material/ball-b") as Material);
        list_ball_material.Add(Resources.Load("Material/ball-r") as Material);
        list_ball_material.Add(Resources.Load("Material/ball-y") as Material);
    }

    /// <summary>
    /// Entry point for the start of a putt: plays the hit sound, clears the aim display, stops the
    /// probes, clears the per-shot flags and hides the grid and play UI. Clearing m_bHoleBottom and
    /// m_bGreenOut here means only events of this putt reach StopAndCheckScore.
    /// </summary>
    public void StartCheck()
    {
        m_HitSound.Play();
        m_PGMsg.text = string.Empty;
        m_PGHoleCupLeft.SetActive(false);
        m_PGHoleCupRight.SetActive(false);
        m_PGArrow.SetActive(false);

        if (m_bPuttingGuide)
        {
            for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
            {
                m_PuttingGuideArray[i].GetComponent<PuttingGuide>().StopPG();
            }
        }
        
        m_bUserReady = false;
        m_voice_awoo_flag = false;
        m_bHoleBottom = false;
        m_bGreenOut = false;
        HideGrid();
        ShowHideUIForShot(false);
    }

    /// <summary>
    /// Plays the cup sounds and disarms the near-miss call so a ball that drops is not also called
    /// a lip-out.
    /// </summary>
    public void Ball2HoleCup()
    {
        m_checkVoiceAwoo = false;
        this.m_Effect_Bound_Cup.Play();
        this.m_Voice_NicePut.Play();
    }

    /// <summary>
    /// Scores the putt that just stopped. It counts the stroke, keeps the previous lie for Mulligan
    /// and takes the ball's position as the new lie, then checks in order: ball in the cup, inside
    /// the concede radius, shot limit reached, or a near miss. Any of the first three ends the hole
    /// for this player and leaves the hand-over to SetScoreMsg; otherwise the next player is
    /// readied after a short wait, or the card opens if nobody is left.
    /// </summary>
    private void StopAndCheckScore()
    {
        ShowHideUIForShot(true);

        if (m_currentUser != null)
        {
            m_currentUser.m_golfUser.m_currentShotNum += 1;
            m_currentUser.m_realShotNum += 1;

            // The backup is taken before overwriting, so Mulligan can restore the lie from before
            // this putt.
            m_currentUser.m_golfUser.m_lastPositionBackup = m_currentUser.m_golfUser.m_lastPosition;
            m_currentUser.m_golfUser.m_lastPosition = _ball_scpt.transform.position;
            m_currentUser.m_golfUser.m_remainDist = Vector3.Distance(m_currentUser.m_golfUser.m_lastPosition, _hole_up.transform.position);
            // bNextFnc false means this player's hole is over and SetScoreMsg hands over later;
            // waitTime is the pause before GotoNextUser.
            bool bNextFnc = true;
            float waitTime = 0.3f;

            if (m_bHoleBottom)
            {
                m_bHoleBottom = false;

                if (m_bUseParNum)
                {
                    m_currentUser.m_golfUser.setScore();
                }
                else
                {
                    m_currentUser.m_golfUser.setScoreNotUseParNum();
                }

                m_currentUser.m_golfUser.m_isHoleOut = true;
                SetScoreMsgForCurrentUser(m_currentUser, false);
                bNextFnc = false;
            }
            else if (m_currentUser.m_golfUser.m_remainDist < SelectMatchPlayManager.m_concedeValue)
            {
                // A concede counts one more stroke for the putt that was given.
                StartCoroutine(SetChanceMsg("Concede"));
                m_currentUser.m_golfUser.m_currentShotNum += 1;
                m_currentUser.m_realShotNum += 1;

                if (m_bUseParNum)
                {
                    m_currentUser.m_golfUser.setScore();
                }
                else
                {
                    m_currentUser.m_golfUser.setScoreNotUseParNum();
                }

                m_currentUser.m_golfUser.m_isHoleOut = true;
                SetScoreMsgForCurrentUser(m_currentUser, true);
                bNextFnc = false;
            }
            else if (m_currentUser.m_golfUser.m_currentShotNum >= (SelectMatchPlayManager.getParNumForCurrentHole() * 2) && m_bUseParNum)
            {
                // Par mode ends the hole at twice par. Example: par 4 starts the counter at 2 and
                // stops it at 8, after six putts.
                if (m_bUseParNum)
                {
                    m_currentUser.m_golfUser.setScore();
                }
                else
                {
                    m_currentUser.m_golfUser.setScoreNotUseParNum();
                }

                m_currentUser.m_golfUser.m_isHoleOut = true;
                SetScoreMsgForCurrentUser(m_currentUser, false);
                bNextFnc = false;
            }
            else if (m_currentUser.m_golfUser.m_currentShotNum >= 3 && m_bUseParNum == false)
            {
                // No-par mode ends the hole when the counter reaches 3; from a start of -3 that is
                // six putts, from -2 five.
                if (m_bUseParNum)
                {
                    m_currentUser.m_golfUser.setScore();
                }
                else
                {
                    m_currentUser.m_golfUser.setScoreNotUseParNum();
                }

                m_currentUser.m_golfUser.m_isHoleOut = true;
                SetScoreMsgForCurrentUser(m_currentUser, false);
                bNextFnc = false;
            }
            else if (m_currentUser.m_golfUser.m_remainDist < 0.7f)
            {
                // A miss by under 0.7 m plays the awoo voice and lengthens the hand-over wait from
                // 0.3 s to 2 s.
                this.m_Voice_awoo.Play();
                waitTime = 2.0f;
            }
            else if (m_bNicePutting && m_currentUser.m_golfUser.m_remainDist < 2.0f)
            {
                // A long putt ending within 2 m earns the nice-putt voice; the flag is cleared so
                // it plays once.
                m_bNicePutting = false;
                this.m_Voice_NicePut.Play();
                waitTime = 2.0f;
            }

            if (m_bUseParNum)
            {
                m_currentUser.m_shotText.text = m_currentUser.m_golfUser.m_currentShotNum.ToString();
            }
            else
            {
                // Adds back the size of the negative start so the display counts putts taken.
                // Example: start -3, after two putts -1 + 3 = 2.
                float notUseParShow = m_currentUser.m_golfUser.m_currentShotNum + Mathf.Abs(m_currentUser.m_golfUser.m_firstShotNumForNotUseParNum);
                m_currentUser.m_shotText.text = notUseParShow.ToString();
            }

            // Off the green: the lie becomes the recorded exit point moved 1.2 units toward the
            // hole, and the remaining distance is recomputed from there; the hole-out checks above
            // used the ball's stop position.
            if (m_bGreenOut)
            {
                m_bGreenOut = false;
                m_currentUser.m_golfUser.m_lastPosition = new Vector3(m_greenOutPos.x, m_greenOutPos.y, m_greenOutPos.z);
                m_greenOutPos = new Vector3(0, 0, 0);

                Vector3 toHoleDir = _hole_up.transform.position - m_currentUser.m_golfUser.m_lastPosition;
                toHoleDir.Normalize();
                m_currentUser.m_golfUser.m_lastPosition += toHoleDir * 1.2f;
                m_currentUser.m_golfUser.m_remainDist = Vector3.Distance(m_currentUser.m_golfUser.m_lastPosition, _hole_up.transform.position);
            }

            // Updated before m_currentUser changes, because SetUsers2GreenMap works on the current
            // player.
            SetUsers2GreenMap(false);

            // Chosen even on a hole-out; SetScoreMsg reads this value later to hand over or open
            // the card.
            m_currentUser = getPlayerForDist(false);

            if (m_currentUser != null)
            {
                if (bNextFnc)
                {
                    StartCoroutine(GotoNextUser(waitTime));
                }
            }
            else
            {
                if (bNextFnc)
                {
                    SetScoreCard(true);
                }
            }
        }

        m_bUserReady = false;
        m_voice_awoo_flag = false;
        m_checkVoiceAwoo = false;
    }

    public void StopCheck()
    {
        Debug.Log("=== StopCheck ===");

        StopAndCheckScore();
    }

    /// <summary>
    /// Shows remaining distance and slope, and returns a suggested playing distance: straight
    /// distance plus a slope allowance. Under 2 cm of height difference counts as flat with no
    /// allowance; uphill adds 18 per unit of rise; downhill uses 0.4 times the lie angle minus 10
    /// per unit of drop. Example: 5 m away and 0.1 up gives 5 + 1.8 = 6.8 m. Returns 0 without a
    /// current player.
    /// </summary>
    private float SetRemainDistForAdj()
    {
        if (m_currentUser == null)
        {
            return 0;
        }

        float currentDist = Vector3.Distance(_ball_scpt.transform.position, _hole_up.transform.position);
        m_remainDist.text = currentDist.ToString("0.0") + " m";

        // Height comes from the player's stored lie while the distance above comes from the ball's
        // current position.
        float height = _hole_up.transform.position.y - m_currentUser.m_golfUser.m_lastPosition.y;
        float heightAbs = Mathf.Abs(height);
        if (heightAbs < 0.02f)
        {
            m_groundLineAngle.text = SelectMatchPlayManager.MSG_FLAT_LAND;
        }
        else if (height > 0)
        {
            m_groundLineAngle.text = SelectMatchPlayManager.MSG_UP_LAND + height.ToString("0.00") + " m";
        }
        else
        {
            m_groundLineAngle.text = height.ToString("0.00") + " m";
        }

        Vector3 contDirB = _ball_scpt.transform.position - _hole_up.transform.position;
        // The second vector is the ball's horizontal position lifted to hole height; the angle
        // from ContAngle feeds the downhill allowance.
        Vector3 contDirM = new Vector3(_ball_scpt.transform.position.x, _hole_up.transform.position.y, _ball_scpt.transform.position.z);
        float lieAngle = SelectMatchPlayManager.ContAngle(contDirB, contDirM);
        float adjust = 0;

        if (heightAbs < 0.02f)
        {
            adjust = 0f;
        }
        else if (height > 0)
        {
            adjust = height * 18;
        }
        else
        {
            adjust = Mathf.Abs(lieAngle) * 0.4f - Mathf.Abs(height) * 10;
        }

        Debug.Log("=== lieAngle : " + lieAngle.ToString());
        Debug.Log("=== adjust : " + adjust.ToString());
        adjust = currentDist + adjust;
        m_moveDist.text = adjust.ToString("0.0") + " m";

        return adjust;
    }

    /// <summary>
    /// Arms the nice-putt call only for putts set up 15 m or more from the hole.
    /// </summary>
    private void CheckNicePuttingForVoice()
    {
        if (m_currentUser == null)
        {
            return;
        }

        float currentDist = Vector3.Distance(m_currentUser.m_golfUser.m_lastPosition, _hole_up.transform.position);

        if (currentDist >= 15f)
        {
            m_bNicePutting = true;
        }
        else
        {
            m_bNicePutting = false;
        }
    }

    /// <summary>
    /// After sec seconds, readies m_currentUser: places the ball at the player's lie through the
    /// ball script, colours it, resets camera, map, grid and profile, then launches every probe
    /// with the slope-adjusted distance. Start and Mulligan run the same sequence inline.
    /// </summary>
    private IEnumerator GotoNextUser(float sec)
    {
        yield return new WaitForSeconds(sec);

        if (m_currentUser != null)
        {
            m_checkVoiceAwoo = true;

            SetPuttingSound();

            _ball_scpt.SetLieDistancePositionForMatch(m_currentUser.m_golfUser.m_remainDist, m_currentUser.m_golfUser.m_lastPosition);
            // The lie becomes the ball script's start position, so later distances and the green
            // map use where the ball was actually placed.
            m_currentUser.m_golfUser.m_lastPosition = new Vector3(_ball_scpt.startPosition.x, _ball_scpt.startPosition.y, _ball_scpt.startPosition.z);

            if (m_currentUser.m_golfUser.m_playerColor == Color.white)
            {
                _ball.GetComponent<Renderer>().material = list_ball_material[0];
            }
            else if (m_currentUser.m_golfUser.m_playerColor == Color.blue)
            {
                _ball.GetComponent<Renderer>().material = list_ball_material[1];
            }
            else if (m_currentUser.m_golfUser.m_playerColor == Color.red)
            {
                _ball.GetComponent<Renderer>().material = list_ball_material[2];
            }
            else
            {
                _ball.GetComponent<Renderer>().material = list_ball_material[3];
            }

            _ball_scpt.ReadyCamera();

            SetRotateGreenMap();
            GridAndLineUpdate();

            if (m_currentUser != null)
            {
                m_bUserReady = true;
                this._ball.SetActive(true);

                float adjustDist = SetRemainDistForAdj();
                if (m_bPuttingGuide)
                {
                    int i = 0;
                    while (i < m_maxPuttingGuideArrayNum)
                    {
                        // Probe i aims at -10 + i degrees: probe 0 at -10, probe 10 at 0, probe 20
                        // at +10.
                        m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_anglePG = -10f + i;
                        m_PuttingGuideArray[i].GetComponent<PuttingGuide>().StartPG(adjustDist, _ball_scpt.transform.position, _hole_up.transform.position);
                        i++;
                    }
                }
                CheckNicePuttingForVoice();
            }
        }
    }

    /// <summary>
    /// Maps the speed index 0..10 to an offset of index minus 5 and its label, then sends the
    /// offset to the ball and every probe so the guide simulates the same green. Example: index 7
    /// gives +2, labelled +2(3.6m). An index outside 0..10 keeps the defaults "0" and 6.0.
    /// </summary>
    private void SetGreenSpeed()
    {
        string greenSpeed = "0";
        float greenSpeedValue = 6.0f;
        switch (SelectMatchPlayManager.m_greenSpeedValue)
        {
            case 0:
                greenSpeed = "-5(1.8m)";
                greenSpeedValue = -5;
                break;
            case 1:
                greenSpeed = "-4(2.0m)";
                greenSpeedValue = -4;
                break;
            case 2:
                greenSpeed = "-3(2.2m)";
                greenSpeedValue = -3;
                break;
            case 3:
                greenSpeed = "-2(2.4m)";
                greenSpeedValue = -2;
                break;
            case 4:
                greenSpeed = "-1(2.7m)";
                greenSpeedValue = -1;
                break;
            case 5:
                greenSpeed = "0(3.0m)";
                greenSpeedValue = 0;
                break;
            case 6:
                greenSpeed = "+1(3.3m)";
                greenSpeedValue = 1;
                break;
            case 7:
                greenSpeed = "+2(3.6m)";
                greenSpeedValue = 2;
                break;
            case 8:
                greenSpeed = "+3(3.9m)";
                greenSpeedValue = 3;
                break;
            case 9:
                greenSpeed = "+4(4.2m)";
                greenSpeedValue = 4;
                break;
            case 10:
                greenSpeed = "+5(4.5m)";
                greenSpeedValue = 5;
                break;
        }

        m_greenSpeedText.text = string.Format("{0}", greenSpeed);
        _ball_scpt.SetGreenSpeed(greenSpeedValue);

        if (m_bPuttingGuide)
        {
            for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
            {
                m_PuttingGuideArray[i].GetComponent<PuttingGuide>().SetGreenSpeed(greenSpeedValue);
            }
        }
    }

    /// <summary>
    /// Sets the grid up for the current player's ball and remaining distance; skipped without a
    /// current player or with the grid turned off.
    /// </summary>
    private void InitGrid()
    {
        if (m_currentUser == null)
        {
            return;
        }

        if (!m_bShowGrid)
        {
            return;
        }

        if (m_testGrid)
        {
            m_gridScript.m_camera = _camera;
            m_gridScript.InitGrid();
            m_gridScript.CreateGrid(_ball.transform.position, _hole_up.transform.position);
            m_gridScript.ActiveGrid(true);
        }
        else
        {
            _gridScript.InitGrid(_ball.transform, m_currentUser.m_golfUser.m_remainDist);
        }
    }

    /// <summary>
    /// Reactivates and repositions the grid for the current lie each turn.
    /// </summary>
    private void ShowGrid()
    {
        if (m_currentUser == null)
        {
            return;
        }

        if (!m_bShowGrid)
        {
            return;
        }

        if (m_testGrid)
        {
            m_gridScript.m_camera = _camera;
            m_gridScript.CreateGrid(_ball.transform.position, _hole_up.transform.position);
            m_gridScript.ActiveGrid(true);
        }
        else
        {
            _grid.SetActive(true);
            _gridScript.SetGrid(_ball.transform, m_currentUser.m_golfUser.m_remainDist);
        }
    }

    /// <summary>
    /// Hides the grid while a putt rolls; the GridController variant also destroys its grid, which
    /// ShowGrid rebuilds.
    /// </summary>
    private void HideGrid()
    {
        if (!m_bShowGrid)
        {
            return;
        }

        if (m_testGrid)
        {
            m_gridScript.ActiveGrid(false);
            m_gridScript.DestroyGrid();
        }
        else
        {
            _gridScript.StopGrid();
            _grid.SetActive(false);
        }
    }

    /// <summary>
    /// Finds scene objects, instantiates the prefabs loaded in Awake, wires the ball script, builds
    /// the probes and per-slot players, then prepares the first player. Order matters: players must
    /// exist before getPlayerForDist, the green markers and GreenMapInfo before the map calls, and
    /// the marker pool before GridAndLineUpdate.
    /// </summary>
    void Start()
    {
        waitLoading = GameObject.Find("WaitLoading");
        // Found while active and hidden at once; GameObject.Find could not locate it afterwards,
        // so this field keeps the only reference.
        waitLoading.SetActive(false);

        _hole_up = GameObject.Find("02_HOLE_CUP");
        _sensor = GameObject.FindGameObjectWithTag("Sensor");

        _camera = Instantiate(_camera);
        _ball = Instantiate(_ball);
        _flag = Instantiate(_flag);

        if (m_testGrid)
        {
            m_grid = Instantiate(m_grid);
            m_gridScript = m_grid.GetComponent<GridController>();
        }
        else
        {
            _grid = Instantiate(_grid);
            _gridScript = _grid.GetComponent<GridRenderer>();
        }

        _ball_scpt = _ball.GetComponent<BallCtrl>();
        _ball_scpt._sensor = _sensor;
        _ball_scpt.cameraCtrl = _camera.GetComponent<CameraCtrl>();
        _ball_scpt._hole_up = _hole_up.transform;
        _ball_scpt.scpSensor = _sensor.GetComponent<SensorScript>();
        _ball_scpt._matchPlayManager = GetComponent<MatchPlayManager>();
        _ball_scpt.SetHoleUpPosition();
        _ball_scpt._gameType = BallCtrl.GameType.Match;
        _ball_scpt._ready = GameObject.Find("/GAMEPLAY_PUTTINGMATCH/ball ready");
        _ball_scpt.scpSensor.Reset();

        m_PGMsg.text = string.Empty;
        m_PGHoleCupLeft.SetActive(false);
        m_PGHoleCupRight.SetActive(false);
        m_PGArrow.SetActive(false);

        if (m_bPuttingGuide)
        {
            GameObject golfBallPuttingGuideObj = Resources.Load<GameObject>("Prefab/PuttingGuide");
            // Layer 8 holds the probes and layer 9 the player's ball; the collision settings below
            // use these numbers.
            golfBallPuttingGuideObj.layer = 8;

            for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
            {
                GameObject instPuttingGuide = Instantiate(golfBallPuttingGuideObj);
                instPuttingGuide.layer = 8;
                instPuttingGuide.GetComponent<PuttingGuide>().m_classIndex = i;
                instPuttingGuide.GetComponent<PuttingGuide>().m_MatchPlayManager = this;
                instPuttingGuide.GetComponent<PuttingGuide>().m_ballRigidbody = instPuttingGuide.GetComponent<Rigidbody>();
                instPuttingGuide.GetComponent<PuttingGuide>().m_ballRigidbody.Sleep();

                if (m_bPuttingGuideMeshRender)
                {
                    instPuttingGuide.GetComponent<MeshRenderer>().enabled = true;
                }
                else
                {
                    instPuttingGuide.GetComponent<MeshRenderer>().enabled = false;
                }

                m_PuttingGuideArray.Add(instPuttingGuide);
            }

            _ball.layer = 9;

            Physics.IgnoreLayerCollision(8, 8); // PuttingGuide 충돌 피함.
            Physics.IgnoreLayerCollision(8, 9); // 사용자 골프볼은 충돌 안함.         
        }

        m_concedeObj = GameObject.Find("02_HOLE_CUP/Concede");
        if (m_concedeObj != null)
        {
            // The concede marker is scaled uniformly by the concede radius.
            m_concedeObj.transform.localScale = new Vector3(SelectMatchPlayManager.m_concedeValue, SelectMatchPlayManager.m_concedeValue, SelectMatchPlayManager.m_concedeValue);
        }

        if (GameObject.Find("Green") != null)
        {
            m_greenCenter = GameObject.Find("Green").GetComponent<MeshCollider>().bounds.center;
        }
        Debug.Log("=== m_greenCenter : " + m_greenCenter.ToString());

        RectTransform targetForSideView = m_SideView.GetComponent<RectTransform>();
        m_rectForSideView = SelectMatchPlayManager.GetScreenRect(targetForSideView);

        RectTransform targetForGreenMap = m_greenMap.GetComponent<RectTransform>();
        m_rectForGreenMap = SelectMatchPlayManager.GetScreenRect(targetForGreenMap);

        // Integer Random.Range excludes the maximum, so this picks tee 1 or 2; a set m_firstTeePos
        // overrides it, and all players share that tee.
        int randTee = UnityEngine.Random.Range(1, 3);
        string teePos = "04_TEE_SHOT_POS_" + randTee.ToString("00");

        if (SelectMatchPlayManager.m_firstTeePos != -1)
        {
            teePos = "04_TEE_SHOT_POS_" + SelectMatchPlayManager.m_firstTeePos.ToString("00");
        }

        for (int i = 0; i < SelectMatchPlayManager.m_maxUserNum; i++)
        {
            m_users[i] = new CUser();

            m_users[i].m_golfUser = SelectMatchPlayManager.getUserForCurrentHole(i + 1);

            string tmpPlayerObjPath = "GAMEPLAY_PUTTINGMATCH/USERS/Player" + (i + 1).ToString();
            m_users[i].m_player = GameObject.Find(tmpPlayerObjPath);

            switch ((i + 1))
            {
                case 1:
                    m_users[i].m_golfUser.m_playerColor = Color.white;
                    m_users[i].m_teePosition = GameObject.Find(teePos);
                    break;
                case 2:
                    m_users[i].m_golfUser.m_playerColor = Color.blue;
                    m_users[i].m_teePosition = GameObject.Find(teePos);
                    break;
                case 3:
                    m_users[i].m_golfUser.m_playerColor = Color.red;
                    m_users[i].m_teePosition = GameObject.Find(teePos);
                    break;
                case 4:
                    m_users[i].m_golfUser.m_playerColor = Color.yellow;
                    m_users[i].m_teePosition = GameObject.Find(teePos);
                    break;
            }

            m_users[i].m_teePosition.transform.position = new Vector3(m_users[i].m_teePosition.transform.position.x, m_users[i].m_teePosition.transform.position.y, m_users[i].m_teePosition.transform.position.z);
            // Every player starts from the tee position, with remaining distance measured to the
            // cup object.
            m_users[i].m_golfUser.m_lastPosition = m_users[i].m_teePosition.transform.position;
            m_users[i].m_golfUser.m_remainDist = Vector3.Distance(m_users[i].m_golfUser.m_lastPosition, _hole_up.transform.position);

            m_users[i].m_shotText = GameObject.Find(tmpPlayerObjPath + "/Shot").GetComponent<Text>();

            // In par mode the counter starts at par minus two (3 gives 1, 4 gives 2, 5 gives 3);
            // any other par keeps -3.
            int firstShotNum = -3;
            if (m_bUseParNum)
            {
                switch (SelectMatchPlayManager.getParNumForCurrentHole())
                {
                    case 3:
                        firstShotNum = 1;
                        break;
                    case 4:
                        firstShotNum = 2;
                        break;
                    case 5:
                        firstShotNum = 3;
                        break;
                }
            }

            if (m_bUseParNum == false)
            {
                // Without par, a tee 13 m or more from the cup starts at -3, a closer one at -2.
                if (m_users[i].m_golfUser.m_remainDist >= 13f)
                {
                    firstShotNum = -3;
                }
                else
                {
                    firstShotNum = -2;
                }
            }

            m_users[i].m_golfUser.m_currentShotNum = firstShotNum;
            m_users[i].m_golfUser.m_firstShotNumForNotUseParNum = firstShotNum;

            if (m_bUseParNum)
            {
                m_users[i].m_shotText.text = firstShotNum.ToString();
            }
            else
            {
                float notUseParShow = m_users[i].m_golfUser.m_currentShotNum + Mathf.Abs(m_users[i].m_golfUser.m_firstShotNumForNotUseParNum);
                m_users[i].m_shotText.text = notUseParShow.ToString();
            }

            m_users[i].m_scoreText = GameObject.Find(tmpPlayerObjPath + "/Score").GetComponent<Text>();
            m_users[i].m_scoreText.text = "0";

            m_users[i].m_player.SetActive(false);
        }

        // m_currentUser is dereferenced right after this, so at least one player must still be on
        // the hole here.
        m_currentUser = getPlayerForDist(true);

        _ball_scpt._shot_position = m_currentUser.m_teePosition.transform;
        _ball_scpt.SetLieDistancePositionForMatch(m_currentUser.m_golfUser.m_remainDist, m_currentUser.m_golfUser.m_lastPosition);
        m_currentUser.m_golfUser.m_lastPosition = new Vector3(_ball_scpt.startPosition.x, _ball_scpt.startPosition.y, _ball_scpt.startPosition.z);
        
        if (m_currentUser.m_golfUser.m_playerColor == Color.white)
        {
            _ball.GetComponent<Renderer>().material = list_ball_material[0];
        }
        else if (m_currentUser.m_golfUser.m_playerColor == Color.blue)
        {
            _ball.GetComponent<Renderer>().material = list_ball_material[1];
        }
        else if (m_currentUser.m_golfUser.m_playerColor == Color.red)
        {
            _ball.GetComponent<Renderer>().material = list_ball_material[2];
        }
        else
        {
            _ball.GetComponent<Renderer>().material = list_ball_material[3];
        }

        _ball_scpt.ReadyCamera();

        m_greenTop = GameObject.Find("GreenTop");
        m_greenLeft = GameObject.Find("GreenLeft");
        m_greenMapInfo = GameObject.Find("GreenMapInfo").GetComponent<GreenMapInfo>();
        Debug.Log("=== m_greenMapInfo.m_flagPosX : " + m_greenMapInfo.m_flagPosX.ToString());
        Debug.Log("=== m_greenMapInfo.m_flagPosY : " + m_greenMapInfo.m_flagPosY.ToString());

        // The flag icon uses the same shift by 128 and vertical flip as the player dots.
        float flagPosFix_X = m_greenMapInfo.m_flagPosX - 128;
        float flagPosFix_Y = 128 - m_greenMapInfo.m_flagPosY;
        m_greenMapInFlag.transform.localPosition = new Vector3(flagPosFix_X, flagPosFix_Y, 0);

        SetGreenSpeed();
        SetUsers2GreenMap(true);

        // Hides the dots of absent slots; slots 1-4 are white, blue, red and yellow.
        switch (SelectMatchPlayManager.m_gamePlayerNum)
        {
            case 1:
                m_greenMapInBallB.SetActive(false);
                m_greenMapInBallR.SetActive(false);
                m_greenMapInBallY.SetActive(false);
                break;
            case 2:
                m_greenMapInBallR.SetActive(false);
                m_greenMapInBallY.SetActive(false);
                break;
            case 3:
                m_greenMapInBallY.SetActive(false);
                break;
            case 4:
                break;
        }

        SetRotateGreenMap();

        InitGrid();

        // Builds the pool of profile markers under the side view; DrawLines only moves and toggles
        // them.
        for (int i = 0; i < m_maxLineListNum; i++)
        {
            GameObject ballForLine = Instantiate(m_Ball_Slope);
            ballForLine.transform.parent = m_SideView.transform;
            m_linesForBall.Add(ballForLine);
        }

        GridAndLineUpdate();

        m_userImage_1.SetActive(false);
        m_userImage_2.SetActive(false);
        m_userImage_3.SetActive(false);
        m_userImage_4.SetActive(false);

        switch (SelectMatchPlayManager.m_gamePlayerNum)
        {
            case 1:
                m_users[0].m_player.SetActive(true);
                m_userImage_1.SetActive(true);
                break;
            case 2:
                m_users[0].m_player.SetActive(true);
                m_users[1].m_player.SetActive(true);
                m_userImage_2.SetActive(true);
                break;
            case 3:
                m_users[0].m_player.SetActive(true);
                m_users[1].m_player.SetActive(true);
                m_users[2].m_player.SetActive(true);
                m_userImage_3.SetActive(true);
                break;
            case 4:
                m_users[0].m_player.SetActive(true);
                m_users[1].m_player.SetActive(true);
                m_users[2].m_player.SetActive(true);
                m_users[3].m_player.SetActive(true);
                m_userImage_4.SetActive(true);
                break;
        }

        m_CourseName.text = SelectMatchPlayManager.m_currentCourseName;
        m_holeNumber.text = SelectMatchPlayManager.m_currentHoleNum.ToString() + SelectMatchPlayManager.MSG_HOLE;
        m_holeNumberForGame.text = SelectMatchPlayManager.m_gameHoleNum.ToString() + SelectMatchPlayManager.MSG_HOLE_GAME;

        string greenMapPath = SelectMatchPlayManager.m_currentSceneName + "/GreenMap/GMap_" + SelectMatchPlayManager.m_currentHoleNum.ToString("00");
        m_greenMap.GetComponent<Image>().sprite = Resources.Load(greenMapPath, typeof(Sprite)) as Sprite;

        // InitScoreCard must run before SetScoreCard, which writes to the cells it finds.
        InitScoreCard();
        SetScoreCard(false);

        if (m_bPlaySound)
        {
            m_BG_Bird.Play();
            m_BG_Bird.loop = true;
        }

        if (!m_bShowAllUI)
        {
            GameObject.Find("GAMEPLAY_PUTTINGMATCH").SetActive(false);
        }

        if (GameObject.Find("ScoreMsg") != null)
        {
            m_ScoreMsgFor2DImage = GameObject.Find("ScoreMsg").GetComponent<ScoreMsgFor2DImage>();
            m_ScoreMsgFor2DImage.Hide();
        }

        if (GameObject.Find("ChanceMsg") != null)
        {
            m_ChanceMsg = GameObject.Find("ChanceMsg").GetComponent<Image>();
            m_ChanceMsg.enabled = false;
        }

        ChangeLang();

        // Starts the putting voice and chance call for the first player; GotoNextUser does this on
        // later turns.
        SetPuttingSound();

        if (m_currentUser != null)
        {
            m_bUserReady = true;
            this._ball.SetActive(true);
            float adjustDist = SetRemainDistForAdj();
            if (m_bPuttingGuide)
            {
                for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
                {
                    m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_anglePG = -10f + i;
                    m_PuttingGuideArray[i].GetComponent<PuttingGuide>().StartPG(adjustDist, _ball_scpt.transform.position, _hole_up.transform.position);
                }
            }
            CheckNicePuttingForVoice();
        }

        // The button handlers play click sounds only when this lookup found a SoundBaseManager.
        _soundBaseManager = GameObject.FindGameObjectWithTag("SoundBase").GetComponent<SoundBaseManager>();
        m_mulliganMsgBox.SetActive(false);

        m_GameOver.SetActive(false);

        m_holeCupHalfWidth = GameObject.Find("OBJ_HOLECUP").GetComponent<MeshRenderer>().bounds.extents.x;
    }

    /// <summary>
    /// Chooses the aim from the probe results and draws it. The probe with the smallest remaining
    /// distance wins, later probes winning ties, and its force, angle and run length are kept. For
    /// runs of 6 or less the angle is nudged one degree by the ground heights 0.4 either side of
    /// the hole: lowered when the left is higher and the angle is not negative, raised when the
    /// right is higher and the angle is not positive. The arrow is then tilted and a row of cup
    /// icons shows the aim offset.
    /// </summary>
    private void CheckAnglePG()
    {
        m_anglePG = 0;
        float minRemainDist = 1000.0f;
        float maxDist = 0.0f;

        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
        {
            float currentRemainDist = m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_remainDist;

            if (minRemainDist >= currentRemainDist)
            {
                minRemainDist = currentRemainDist;
                m_forcePG = m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_forcePG;
                m_anglePG = m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_anglePG;
                maxDist = m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_maxDist;
            }
        }

        // Only short guide runs get the side-slope check.
        if (maxDist <= 6f)
        {
            float leftY = 1000f;
            Vector3 left = new Vector3(_hole_up.transform.position.x - 0.4f, _hole_up.transform.position.y + 1, _hole_up.transform.position.z);
            RaycastHit hitLeft;
            if (Physics.Raycast(new Ray(left, Vector3.down), out hitLeft, Mathf.Infinity))
            {
                leftY = hitLeft.point.y;
                Debug.Log("=== leftY : " + leftY.ToString());
            }

            float rightY = 1000f;
            Vector3 right = new Vector3(_hole_up.transform.position.x + 0.4f, _hole_up.transform.position.y + 1, _hole_up.transform.position.z);
            RaycastHit hitRight;
            if (Physics.Raycast(new Ray(right, Vector3.down), out hitRight, Mathf.Infinity))
            {
                rightY = hitRight.point.y;
                Debug.Log("=== rightY : " + rightY.ToString());
            }

            float yAbs = Mathf.Abs(leftY - rightY);

            // A ray that misses leaves 1000, so a miss on either side skips the nudge; differences
            // under 1 cm are ignored.
            if (leftY != 1000f && rightY != 1000f && yAbs >= 0.01f)
            {
                if (leftY > rightY)
                {
                    if (m_anglePG >= 0f)
                    {
                        m_anglePG -= 1f;
                        Debug.Log("=== 보정된 m_anglePG(-) : " + m_anglePG.ToString());
                    }
                }
                else if (leftY < rightY)
                {
                    if (m_anglePG <= 0f)
                    {
                        m_anglePG += 1f;
                        Debug.Log("=== 보정된 m_anglePG(+) : " + m_anglePG.ToString());
                    }
                }
            }
        }

        // With the side-view panel hidden the arrow stays off and no message or icons are drawn.
        if (m_SideViewPanel_UI.activeSelf)
        {
            m_PGArrow.SetActive(true);
        }
        else
        {
            return;
        }

        Debug.Log("=== last m_anglePG : " + m_anglePG.ToString());

        // A zero angle needs no icons, only the straight message.
        if (m_anglePG == 0)
        {
            m_PGMsg.text = "Hit Straight";
        }
        else
        {
            float distToHole = Vector3.Distance(_hole_up.transform.position, m_currentUser.m_golfUser.m_lastPosition);
            // Arc length for the angle at the putt's radius, 2πr·θ/360, counted in cup
            // half-widths. Example: 4 m and 2 degrees give about 0.14; with a half-width of 0.05
            // that is (int)2.79 = 2 icons.
            float aimOffset = (2 * 3.14152f * distToHole * m_anglePG) / 360.0f;
            Debug.Log("distForZeroSel : " + aimOffset.ToString());
            int graphCupVal = (int)(aimOffset / m_holeCupHalfWidth);

            string pgHoleCupRight = "PGArrow/PGHoleCupRight/";
            string pgHoleCupLeft = "PGArrow/PGHoleCupLeft/";
            int maxHoleCup = 20;

            // Every icon is switched on first because GameObject.Find only returns active objects;
            // icons hidden on the previous turn could not be found otherwise.
            m_PGHoleCupRight.SetActive(true);
            GameObject.Find(pgHoleCupRight + "HoleCup_00").SetActive(true);
            for (int i = 1; i <= maxHoleCup; i++)
            {
                GameObject.Find(pgHoleCupRight + "HoleCup_" + i.ToString("00")).SetActive(true);
            }

            m_PGHoleCupLeft.SetActive(true);
            GameObject.Find(pgHoleCupLeft + "HoleCup_00").SetActive(true);
            for (int i = 1; i <= maxHoleCup; i++)
            {
                GameObject.Find(pgHoleCupLeft + "HoleCup_" + i.ToString("00")).SetActive(true);
            }

            // An offset under one half-width shows only the centre icon on the side the angle
            // leans to.
            if (graphCupVal == 0)
            {
                if (m_anglePG > 0)
                {
                    m_PGHoleCupRight.SetActive(true);
                    GameObject.Find(pgHoleCupRight + "HoleCup_00").SetActive(true);
                    for (int i = 1; i <= maxHoleCup; i++)
                    {
                        GameObject.Find(pgHoleCupRight + "HoleCup_" + i.ToString("00")).SetActive(false);
                    }
                    m_PGHoleCupLeft.SetActive(false);
                }
                else if(m_anglePG < 0)
                {
                    m_PGHoleCupLeft.SetActive(true);
                    GameObject.Find(pgHoleCupLeft + "HoleCup_00").SetActive(true);
                    for (int i = 1; i <= maxHoleCup; i++)
                    {
                        GameObject.Find(pgHoleCupLeft + "HoleCup_" + i.ToString("00")).SetActive(false);
                    }
                    m_PGHoleCupRight.SetActive(false);
                }
                else
                {
                    m_PGMsg.text = "Hit Straight";
                }
            }
            else if (m_anglePG > 0)
            {
                m_PGHoleCupRight.SetActive(true);
                GameObject.Find(pgHoleCupRight + "HoleCup_00").SetActive(false);
                for (int i = 1; i <= maxHoleCup; i++)
                {
                    // Counts above 20 show all 20 icons.
                    if (i <= Mathf.Abs(graphCupVal))
                    {
                        GameObject.Find(pgHoleCupRight + "HoleCup_" + i.ToString("00")).SetActive(true);
                    }
                    else
                    {
                        GameObject.Find(pgHoleCupRight + "HoleCup_" + i.ToString("00")).SetActive(false);
                    }
                }
                m_PGHoleCupLeft.SetActive(false);
            }
            else
            {
                m_PGHoleCupLeft.SetActive(true);
                GameObject.Find(pgHoleCupLeft + "HoleCup_00").SetActive(false);
                for (int i = 1; i <= maxHoleCup; i++)
                {
                    if (i <= Mathf.Abs(graphCupVal))
                    {
                        GameObject.Find(pgHoleCupLeft + "HoleCup_" + i.ToString("00")).SetActive(true);
                    }
                    else
                    {
                        GameObject.Find(pgHoleCupLeft + "HoleCup_" + i.ToString("00")).SetActive(false);
                    }
                }
                m_PGHoleCupRight.SetActive(false);
            }
        }

        // Only the arrow takes the tilt; the text and icon rows get angle + angle·-1, which is
        // zero, so they stay level.
        m_PGArrow.transform.eulerAngles = new Vector3(0f, 0f, m_anglePG * -1f);
        m_PGMsg.transform.eulerAngles = new Vector3(0f, 0f, m_anglePG + m_anglePG * -1f);
        m_PGHoleCupLeft.transform.eulerAngles = new Vector3(0f, 0f, m_anglePG + m_anglePG * -1f);
        m_PGHoleCupRight.transform.eulerAngles = new Vector3(0f, 0f, m_anglePG + m_anglePG * -1f);
    }

    /// <summary>
    /// Stops every probe, then evaluates their results with CheckAnglePG.
    /// </summary>
    public void EndPuttingGuide(int classIndex)
    {
        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
        {
            m_PuttingGuideArray[i].GetComponent<PuttingGuide>().StopPG();
        }

        CheckAnglePG();
    }

    /// <summary>
    /// Edge detector: checkReady records whether the ready object was inactive at the last step, so
    /// the ready sound plays once each time it goes from active to inactive. Called from
    /// FixedUpdate, so it follows the physics step.
    /// </summary>
    void AudioCheck()
    {
        if (!checkReady && !_ball_scpt._ready.activeSelf)
        {
            m_ReadySound.Play();
        }
        checkReady = !_ball_scpt._ready.activeSelf;
    }

    void FixedUpdate()
    {
        AudioCheck();
    }

    /// <summary>
    /// Every frame: updates the bottom distance and angle readouts, runs the near-miss call and
    /// shows or hides the flag by distance.
    /// </summary>
    private void CheckDistSoundAndOther()
    {
        if (m_currentUser != null)
        {
            float dist = Vector3.Distance(_ball_scpt.transform.position, _hole_up.transform.position);

            m_moveDistForBottomInfo.text = Vector3.Distance(_ball_scpt.transform.position, m_currentUser.m_golfUser.m_lastPosition).ToString("0.0") + " m";
            m_remainDistForBottomInfo.text = dist.ToString("0.0") + " m";

            // Angles of 1000 or more are shown as 0, and the sensor value is reset to 0.
            if (_ball_scpt.scpSensor.mAngle >= 1000)
            {
                _ball_scpt.scpSensor.mAngle = 0;
            }

            m_startAngleForBottomInfo.text = _ball_scpt.scpSensor.mAngle.ToString("0.0");

            // Near-miss call: once the ball comes within 0.3 of the hole and then moves beyond
            // 0.4, the awoo plays once; the gap between the two radii keeps it from repeating at
            // the edge.
            if (m_checkVoiceAwoo)
            {
                if (!m_voice_awoo_flag && dist < 0.3f)
                {
                    m_voice_awoo_flag = true;
                }

                if (m_voice_awoo_flag && dist > 0.4f)
                {
                    m_checkVoiceAwoo = false;
                    m_voice_awoo_flag = false;
                    this.m_Voice_awoo.Play();
                }
            }

            // The flag hides inside 3 m and reappears outside 3 m only while the ball is neither
            // started nor stopped.
            if (dist <= 3.0f)
            {
                if (_flag.activeSelf)
                {
                    _flag.SetActive(false);
                }
            }
            else
            {
                if (!_ball_scpt.bStart && !_ball_scpt.bStop)
                {
                    _flag.SetActive(true);
                }
            }
        }
    }

    void Update()
    {
        if (!m_bUpdateFnc)
        {
            return;
        }

        CheckDistSoundAndOther();

        // Both bracket keys going down in the same frame run closeScoreCard.
        if (Input.GetKeyDown("[") && Input.GetKeyDown("]"))
        {
            closeScoreCard();
        }

        // The s key putts with the force and angle CheckAnglePG chose.
        if (Input.GetKeyDown("s"))
        {
            _ball_scpt.Putting(m_forcePG, m_anglePG);
        }
    }

    public void ShowMulliganMsgBox()
    {
        if (_soundBaseManager != null)
        {
            _soundBaseManager.Audio_Btn_Click();
        }
        // Opens the confirmation box; OkMulligan or CancelMulligan closes it.
        m_mulliganMsgBox.SetActive(true);
    }

    public void OkMulligan()
    {
        if (_soundBaseManager != null)
        {
            _soundBaseManager.Audio_Btn_Click();
        }
        m_mulliganMsgBox.SetActive(false);
        Mulligan();
    }

    public void CancelMulligan()
    {
        if (_soundBaseManager != null)
        {
            _soundBaseManager.Audio_Btn_Click();
        }
        m_mulliganMsgBox.SetActive(false);
    }

    public void Mulligan()
    {
        // A mulligan replays the previous user's last shot. It needs a recorded user who has taken
        // at least one shot, has not holed out and has a mulligan left.
        if (m_bMulliganFnc && m_preUserForMulligan != null)
        {
            // -1 means the candidate is not in m_users, which blocks the mulligan.
            int prevMulliganIndex = getIndexForPreUserForMulligan();

            if (prevMulliganIndex >= 0 && m_preUserForMulligan.m_realShotNum > 0 && !m_preUserForMulligan.m_golfUser.m_isHoleOut && SelectMatchPlayManager.m_mulliganForUser[prevMulliganIndex] > 0)
            {
                // Spends one of that player's mulligans, then gives the turn back to them and
                // clears the candidate, so another mulligan needs a new hand-over.
                SelectMatchPlayManager.m_mulliganForUser[prevMulliganIndex] -= 1;

                m_currentUser = m_preUserForMulligan;
                m_preUserForMulligan = null;

                m_currentUser.m_realShotNum -= 1;

                m_currentUser.m_golfUser.m_currentShotNum -= 1;

                // Restores the lie from before the last putt, then readies the ball the way
                // GotoNextUser does, without its delay.
                m_currentUser.m_golfUser.m_lastPosition = m_currentUser.m_golfUser.m_lastPositionBackup;
                m_currentUser.m_golfUser.m_lastPositionBackup = m_currentUser.m_golfUser.m_lastPosition;
                m_currentUser.m_golfUser.m_remainDist = Vector3.Distance(m_currentUser.m_golfUser.m_lastPosition, _hole_up.transform.position);

                if (m_bUseParNum)
                {
                    m_currentUser.m_shotText.text = m_currentUser.m_golfUser.m_currentShotNum.ToString();
                }
                else
                {
                    float notUseParShow = m_currentUser.m_golfUser.m_currentShotNum + Mathf.Abs(m_currentUser.m_golfUser.m_firstShotNumForNotUseParNum);
                    m_currentUser.m_shotText.text = notUseParShow.ToString();
                }

                m_checkVoiceAwoo = true;
                SetPuttingSound();
                SetUsers2GreenMap(false);

                _ball_scpt.SetLieDistancePositionForMatch(m_currentUser.m_golfUser.m_remainDist, m_currentUser.m_golfUser.m_lastPosition);
                m_currentUser.m_golfUser.m_lastPosition = new Vector3(_ball_scpt.startPosition.x, _ball_scpt.startPosition.y, _ball_scpt.startPosition.z);

                if (m_currentUser.m_golfUser.m_playerColor == Color.white)
                {
                    _ball.GetComponent<Renderer>().material = list_ball_material[0];
                }
                else if (m_currentUser.m_golfUser.m_playerColor == Color.blue)
                {
                    _ball.GetComponent<Renderer>().material = list_ball_material[1];
                }
                else if (m_currentUser.m_golfUser.m_playerColor == Color.red)
                {
                    _ball.GetComponent<Renderer>().material = list_ball_material[2];
                }
                else
                {
                    _ball.GetComponent<Renderer>().material = list_ball_material[3];
                }

                _ball_scpt.ReadyCamera();
                SetRotateGreenMap();
                GridAndLineUpdate();

                if (m_currentUser != null)
                {
                    m_bUserReady = true;
                    this._ball.SetActive(true);
                    float adjustDist = SetRemainDistForAdj();
                    if (m_bPuttingGuide)
                    {
                        for (int i = 0; i < m_maxPuttingGuideArrayNum; i++)
                        {
                            m_PuttingGuideArray[i].GetComponent<PuttingGuide>().m_anglePG = -10f + i;
                            m_PuttingGuideArray[i].GetComponent<PuttingGuide>().StartPG(adjustDist, _ball_scpt.transform.position, _hole_up.transform.position);
                        }
                    }
                    CheckNicePuttingForVoice();
                }
            }
        }
    }

    /// <summary>
    /// Hides every marker, then lays the samples out across 300 px starting at -150, each at its
    /// height above the player's lie times m_linesGapY. Nothing is drawn with fewer than two
    /// samples.
    /// </summary>
    private void DrawLines()
    {
        if (!m_bShowLines)
        {
            return;
        }

        if (m_currentUser == null)
        {
            return;
        }

        if (m_SideView.activeSelf)
        {
            for (int i = 0; i < m_maxLineListNum; i++)
            {
                m_linesForBall[i].SetActive(false);
            }

            if (m_lineList.Count > 1)
            {
                Vector3 userPos = m_currentUser.m_golfUser.m_lastPosition;

                // Example: 100 samples give a 3 px spacing; a sample 0.2 above the lie sits 6 px
                // up.
                float xGap = 300 / (float)m_lineList.Count;
                float xPos = -150f;

                for (int i = 0; i < m_lineList.Count; i++)
                {
                    float yPosBase = m_lineList[i].y - userPos.y;
                    float yPos = yPosBase * m_linesGapY;
                    
                    Vector2 newSizePos = new Vector2(xPos + (xGap * i), yPos);

                    m_linesForBall[i].transform.localPosition = newSizePos;
                    m_linesForBall[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Samples the green along the straight line from the player's lie to the hole, draws the
    /// profile, and places the flag pole and hole-height bar at the sample where the cup was found.
    /// </summary>
    private void Lines_Update()
    {
        if (!m_bShowLines)
        {
            return;
        }

        if (m_currentUser != null)
        {
            Vector3 holePos = _hole_up.transform.position;
            Vector3 userPos = m_currentUser.m_golfUser.m_lastPosition;
            float dist = Vector3.Distance(holePos, userPos);

            m_lineList.Clear();

            int flagVerticalIndex = 0;
            Vector3 stepDir = holePos - userPos;
            stepDir.Normalize();
            // The step is distance/80, or distance/44 when that is 0.05 or less (4 m or closer).
            // Example: 8 m gives 0.1; 3 m gives 3/80 = 0.0375, so 3/44, about 0.068, is used.
            float oneLineMeter = dist / 4f;
            oneLineMeter = oneLineMeter / 20f;

            if (oneLineMeter <= 0.05f)
            {
                oneLineMeter = dist / 4f;
                oneLineMeter = oneLineMeter / 11f;
            }

            Debug.Log("=== oneLineMeter : " + oneLineMeter.ToString());

            stepDir = stepDir * oneLineMeter;
            bool flagVerticalChk = false;
            bool flagGreenChk = false;

            Vector3 checkPosition = new Vector3(userPos.x, userPos.y, userPos.z);
            for (int i = 0; i < m_maxLineListNum; i++)
            {
                // Each step casts a ray straight down with unlimited range and sorts the hit by
                // the collider's object name.
                Vector3 nextPosition = checkPosition + new Vector3(stepDir.x, stepDir.y + 10, stepDir.z);
                RaycastHit hit;
                if (Physics.Raycast(new Ray(nextPosition, Vector3.down), out hit, Mathf.Infinity))
                {
                    if (hit.collider.gameObject.name == "Green")
                    {
                        m_lineList.Add(new Vector3(hit.point.x, hit.point.y, hit.point.z));
                        flagGreenChk = true;
                    }

                    // The number of samples at the cup becomes the flag's index in the profile.
                    if (hit.collider.gameObject.name == "HOLE_CUP_IN")
                    {
                        flagVerticalIndex = m_lineList.Count;
                        flagVerticalChk = true;
                    }

                    // Sampling stops on reaching the surround after the green has been crossed, or
                    // once more than 1 m past the cup.
                    if (hit.collider.gameObject.name == "Green_BK" && flagGreenChk)
                    {
                        break;
                    }

                    if (flagVerticalChk)
                    {
                        float distFromHole = Vector3.Distance(holePos, new Vector3(hit.point.x, hit.point.y, hit.point.z));
                        if (distFromHole > 1.0f)
                        {
                            break;
                        }
                    }
                }

                checkPosition = nextPosition;
            }

            DrawLines();

            if (flagVerticalChk)
            {
                // Uses the same x and y mapping as DrawLines; the bar is 4 px wide, as tall as the
                // hole's height above the lie, and centred at half that height.
                float xGap = 300 / (float)m_lineList.Count;
                float xPos = -150f;

                float yPosBase = m_lineList[flagVerticalIndex].y - userPos.y;
                float yPos = yPosBase * m_linesGapY;

                Vector2 newSizePos = new Vector2(xPos + (xGap * flagVerticalIndex), yPos + 15); //15 = 깃발 bar height
                m_flagPole.transform.localPosition = newSizePos;

                newSizePos = new Vector2(xPos + (xGap * flagVerticalIndex) - 8, yPos - (yPos / 2)); //8 = Height Info box size / 2
                m_HoleHeight.GetComponent<RectTransform>().sizeDelta = new Vector2(4, yPos);
                m_HoleHeight.transform.localPosition = newSizePos;
            }

            Debug.Log("=== 등고선 갯수 : " + m_lineList.Count.ToString());
            Debug.Log("=== 깃발 index : " + flagVerticalIndex.ToString());
        }
    }

    /// <summary>
    /// Leaves the match for the setup screen, hiding the game-over panel first.
    /// </summary>
    public void Button_ClickExit()
    {
        if (_soundBaseManager != null)
        {
            _soundBaseManager.Audio_Btn_Click();
        }

        this.m_GameOver.SetActive(false);
        StartCoroutine(GoSetupPuttingMatch());
    }
}
