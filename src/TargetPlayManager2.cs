/*
 * Runs a target putting game for up to four players. Awake loads prefabs, and Start instantiates
 * them, wires the ball controller and caches UI elements by hierarchy path. Each physics step
 * reads the ball's distance to the hole to light the matching target ring, play cues, animate a
 * hole-in and react to inserted coins. The public methods drive each stroke: StartCheck spends an
 * attempt, StopCheck1 turns the stop distance into nowScore, StopCheck stores it and advances the
 * turn, and StopCheck2 restores the HUD or ranks the players. Turn state lives in nowPlayer and
 * nowDist; scores and remaining attempts live in TargetGameManager.targetScore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetPlayManager2 : MonoBehaviour
{
	/// <summary>
	/// Holds the loading-bar prefab after Awake, then the instance under the Canvas once Start has
	/// run.
	/// </summary>
	private GameObject waitLoading;

	private GameObject _sensor;

	private GameObject _camera;

	private GameObject _hole_up;

	private GameObject _shot_position;

	private GameObject _ball;

	private BallCtrl _ball_scpt;

	private Transform _ball_default_transform;

	private Renderer _ball_renderer;

	private List<Material> list_ball_material = new List<Material>();

	private GameObject _green;

	private Vector3 _green_default_position;

	private Vector3 _green_default_rotation;

	private GameObject _flag;

	private Text text_green;

	/// <summary>
	/// Putting distance in metres for the current round. SetLieDistance derives it from nowDist (5,
	/// 7, 9, 11 or 13), and the grid uses it.
	/// </summary>
	public int value_distance = 5;

	/// <summary>
	/// Green speed step kept in 0..10 by SetGreen; 5 is the neutral step that adds no power.
	/// </summary>
	private int value_green = 5;

	private float lieAngle;

	private float lieSideAngle;

	private float lieHeight;

	private float lieSideUnit = 0.1f;

	private float lieUpDownUnit = 0.01f;

	private GameObject _grid;

	private GridRenderer _gridScript;

	private TargetGameManager _gameManagerScript;

	private GameObject parent_player_score;

	private RectTransform now_player_rect;

	/// <summary>
	/// Score cells as [player 0..3][column 0..5]: columns 0..4 hold each distance's score and
	/// column 5 the running total.
	/// </summary>
	private List<List<Text>> list_player_score = new List<List<Text>>();

	private List<List<RectTransform>> list_player_rect = new List<List<RectTransform>>();

	private List<Image> list_player_attempt = new List<Image>();

	private List<Sprite> sp_attempt_ball = new List<Sprite>();

	private List<GameObject> list_player_score_board = new List<GameObject>();

	private GameObject exit_button;

	/// <summary>
	/// One entry per ring score shown for the current distance, each a single-element list of Text.
	/// </summary>
	private List<List<Text>> list_target_score = new List<List<Text>>();

	private GameObject control_green;

	private GameObject taget_attempts_number;

	private GameObject information_bar;

	/// <summary>
	/// Final ranking board as [rank row 0..3][column 0..5], filled by StopCheck2 at game over.
	/// </summary>
	private List<List<Text>> list_score_board = new List<List<Text>>();

	private List<Image> list_rank_ball = new List<Image>();

	private List<Sprite> list_rank_ball_img = new List<Sprite>();

	private GameObject game_over;

	private GameObject game_continue;

	private GameObject green_number;

	private GameObject game_start;

	private GameObject target_score;

	/// <summary>
	/// Points per distance as [nowDist][band]: band 0 is a hole-in and bands 1..5 are the 0.5 m
	/// rings out to 2.5 m.
	/// </summary>
	private List<List<int>> list_game_score = new List<List<int>>();

	/// <summary>
	/// Index of the player now putting, 0..3; it also selects the ball material, voice cue and
	/// player sprite.
	/// </summary>
	private int nowPlayer;

	/// <summary>
	/// Index of the current distance round, 0..4; it selects the score table row and the score
	/// column.
	/// </summary>
	private int nowDist;

	private GameObject obj_goal;

	private Text text_goal_dist2;

	private Text text_ground_line_angle;

	private Text text_move_dist;

	private Text text_remain_dist;

	private GameObject obj_point;

	private GameObject obj_text_point;

	private Text text_point;

	private Image img_point;

	private int nowScore;

	public bool bGameOver;

	private GameObject _sound;

	private SoundManager _soundManager;

	private SoundBaseManager _soundBaseManager;

	/// <summary>
	/// Closest approach to the hole during the current stroke. StartCheck resets it to 1000 so the
	/// first reading always replaces it.
	/// </summary>
	private float minDistance = 1000f;

	/// <summary>
	/// Lets the near-miss cue play at most once per stroke; cleared when the cue plays and set
	/// again by StartCheck.
	/// </summary>
	private bool bMinDistance = true;

	/// <summary>
	/// The near-miss cue needs the closest approach to be under this many metres.
	/// </summary>
	private float awooDistance = 0.3f;

	/// <summary>
	/// True when the ready marker was inactive on the previous step, so the ready sound plays only
	/// when the marker changes from active to inactive.
	/// </summary>
	private bool checkReady;

	private GameObject _sun;

	private GameObject _firework;

	/// <summary>
	/// Seconds FadeOutScore waits before showing points: 4.5 after a hole-in, otherwise 0.
	/// </summary>
	public float stopDelay;

	/// <summary>
	/// While true, ShowTargetBright leaves the rings alone so the HoleInAction2 chase is not
	/// overwritten.
	/// </summary>
	private bool bHoleInAction;

	private GameObject insertCoin;

	private Text insertCoinText;

	/// <summary>
	/// Coin count seen on the previous physics step, used to detect a change and play the coin
	/// sound.
	/// </summary>
	private int before_insertCoin;

	private GameObject _popup_back;

	private GameObject priceBar;

	private Text fixedCharge;

	private Text insertCharge;

	/// <summary>
	/// Target rings in distance order: index 0 is the innermost 0.5 m band (yellow) and index 4 the
	/// 2.5 m band (white).
	/// </summary>
	private List<GameObject> listTarget = new List<GameObject>();

	/// <summary>
	/// Two sprites per player; only element 0 is used, by BlinkDistance.
	/// </summary>
	private List<List<Sprite>> list_player_sprite = new List<List<Sprite>>();

	private GameObject player_desc;

	private Image player_image;

	/// <summary>
	/// Loads the prefabs and materials. The _camera, _flag, _ball, _grid and waitLoading fields
	/// hold prefabs here and are replaced by their instances in Start. Ball materials are indexed
	/// by player: white, black, red, yellow.
	/// </summary>
	private void Awake()
	{
		this._camera = (Resources.Load("Prefab/MainCamera") as GameObject);
		this._flag = (Resources.Load("Prefab/Flag") as GameObject);
		this._ball = (Resources.Load("Prefab/ball-w") as GameObject);
		this._grid = (Resources.Load("Prefab/GridRenderer") as GameObject);
		this._sound = (Resources.Load("Prefab/SoundManager") as GameObject);
		this.list_ball_material.Add(Resources.Load("Material/ball-w") as Material);
		this.list_ball_material.Add(Resources.Load("Material/ball-b") as Material);
		this.list_ball_material.Add(Resources.Load("Material/ball-r") as Material);
		this.list_ball_material.Add(Resources.Load("Material/ball-y") as Material);
		this.waitLoading = (Resources.Load("Prefab/loading bar") as GameObject);
	}

	/// <summary>
	/// Instantiates the scene objects, links them to the ball controller, and caches UI by absolute
	/// path. GameObject.Find only returns active objects, so each lookup must run before its object
	/// is deactivated. That is why SetLanguageUI runs before the score boards, Continue button and
	/// final board are hidden. The closing calls set the first distance, green, targets, players
	/// and highlight in dependency order.
	/// </summary>
	private void Start()
	{
		this.waitLoading = UnityEngine.Object.Instantiate<GameObject>(this.waitLoading);
		this.waitLoading.transform.SetParent(GameObject.Find("Canvas").transform);
		this.waitLoading.transform.localPosition = Vector3.zero;
		this.SetLanguageUI();
		this.waitLoading.SetActive(false);
		this._hole_up = GameObject.Find("02_HOLE_CUP");
		this._shot_position = GameObject.Find("04_TEE_SHOT_POS");
		this._sensor = GameObject.FindGameObjectWithTag("Sensor");
		this._camera = UnityEngine.Object.Instantiate<GameObject>(this._camera);
		this._ball = UnityEngine.Object.Instantiate<GameObject>(this._ball);
		this._flag = UnityEngine.Object.Instantiate<GameObject>(this._flag);
		this._ball_default_transform = this._ball.transform;
		this._ball_scpt = this._ball.GetComponent<BallCtrl>();
		this._ball_scpt._sensor = this._sensor;
		this._ball_scpt.cameraCtrl = this._camera.GetComponent<CameraCtrl>();
		this._ball_scpt._hole_up = this._hole_up.transform;
		this._ball_scpt._shot_position = this._shot_position.transform;
		this._ball_scpt.scpSensor = this._sensor.GetComponent<SensorScript>();
		// The ball controller receives this component so it can call back into the public stroke
		// methods.
		this._ball_scpt._targetPlayManager = base.GetComponent<TargetPlayManager2>();
		this._ball_scpt.SetHoleUpPosition();
		this._ball_scpt._gameType = BallCtrl.GameType.Traget;
		this._ball_scpt._ready = GameObject.Find("/Canvas/ball ready");
		this._ball_scpt.Init();
		this._ball_renderer = this._ball.GetComponent<Renderer>();
		this._green = GameObject.Find("Green");
		this._green_default_position = this._green.transform.position;
		this._green_default_rotation = this._green.transform.rotation.eulerAngles;
		this._grid = UnityEngine.Object.Instantiate<GameObject>(this._grid);
		this._gridScript = this._grid.GetComponent<GridRenderer>();
		this._soundManager = UnityEngine.Object.Instantiate<GameObject>(this._sound).GetComponent<SoundManager>();
		this._soundBaseManager = GameObject.FindGameObjectWithTag("SoundBase").GetComponent<SoundBaseManager>();
		this._gameManagerScript = GameObject.FindGameObjectWithTag("TargetGameManager").GetComponent<TargetGameManager>();
		// count is reused: 4 score rows here, and 3 attempt icons further down.
		int count = 4;
		for (int i = 0; i < 4; i++)
		{
			string path = string.Format("/Canvas/target player score {0}P", i + 1);
			GameObject board = GameObject.Find(path);
			board.SetActive(false);
			this.list_player_score_board.Add(board);
		}
		for (int j = 0; j < count; j++)
		{
			List<Text> texts = new List<Text>();
			List<RectTransform> rects = new List<RectTransform>();
			// Six cells per player: five distance scores and a total in the last cell.
			for (int k = 0; k < 6; k++)
			{
				string path = string.Format("/Canvas/txt target player score/Text {0}P R{1}", j + 1, k + 1);
				GameObject cell = GameObject.Find(path);
				texts.Add(cell.GetComponent<Text>());
				rects.Add(cell.GetComponent<RectTransform>());
			}
			this.list_player_score.Add(texts);
			this.list_player_rect.Add(rects);
		}
		this.now_player_rect = GameObject.Find("/Canvas/txt target player score/target player score bar").GetComponent<RectTransform>();
		this.parent_player_score = GameObject.Find("/Canvas/txt target player score");
		// Index 0 is the spent-attempt icon and index 1 the remaining-attempt icon, as used by
		// SetAttempt.
		Sprite sprite = Resources.Load<Sprite>("UI/taget attempts number ball off 2");
		this.sp_attempt_ball.Add(sprite);
		sprite = Resources.Load<Sprite>("UI/taget attempts number ball on 2");
		this.sp_attempt_ball.Add(sprite);
		count = 3;
		for (int l = 0; l < count; l++)
		{
			string path = string.Format("/Canvas/taget attempts number/taget attempts number ball {0}", l + 1);
			this.list_player_attempt.Add(GameObject.Find(path).GetComponent<Image>());
		}
		this.text_green = GameObject.Find("/Canvas/control Green/direction text").transform.GetComponent<Text>();
		this.target_score = GameObject.Find("/Canvas/target");
		for (int m = 0; m < 6; m++)
		{
			List<Text> texts = new List<Text>();
			string path = string.Format("/Canvas/target/target score {0}/Text", m + 1);
			texts.Add(GameObject.Find(path).GetComponent<Text>());
			this.list_target_score.Add(texts);
		}
		this.text_move_dist = GameObject.Find("/Canvas/Information bar 01/Text 02").transform.GetComponent<Text>();
		this.text_remain_dist = GameObject.Find("/Canvas/Information bar 01/Text 03").transform.GetComponent<Text>();
		this.text_ground_line_angle = GameObject.Find("/Canvas/Information bar 01/Text 01").transform.GetComponent<Text>();
		this.information_bar = GameObject.Find("/Canvas/Information bar 01");
		this.information_bar.SetActive(false);
		this.obj_goal = GameObject.Find("/Canvas/target distance");
		this.text_goal_dist2 = GameObject.Find("/Canvas/target distance/Text").transform.GetComponent<Text>();
		this.exit_button = GameObject.Find("/Canvas/Exit button");
		this.control_green = GameObject.Find("/Canvas/control Green");
		this.taget_attempts_number = GameObject.Find("/Canvas/taget attempts number");
		this.game_over = GameObject.Find("/Canvas/target player score");
		for (int n = 0; n < 4; n++)
		{
			List<Text> texts = new List<Text>();
			for (int k = 0; k < 6; k++)
			{
				string cellPath = string.Format("/Canvas/target player score/{0}_R{1}", n + 1, k + 1);
				texts.Add(GameObject.Find(cellPath).GetComponent<Text>());
			}
			this.list_score_board.Add(texts);
			string path = string.Format("/Canvas/target player score/target score {0} ball", n + 1);
			this.list_rank_ball.Add(GameObject.Find(path).GetComponent<Image>());
			path = string.Format("UI/target score {0} ball", n + 1);
			this.list_rank_ball_img.Add(Resources.Load<Sprite>(path));
		}
		this.game_over.SetActive(false);
		this.game_continue = GameObject.Find("/Canvas/Continue");
		this.game_continue.SetActive(false);
		this.game_start = GameObject.Find("/Canvas/Start button");
		this.game_start.SetActive(false);
		this.obj_point = GameObject.Find("/Canvas/point");
		this.img_point = this.obj_point.GetComponent<Image>();
		this.obj_text_point = GameObject.Find("/Canvas/point/Text");
		this.text_point = this.obj_text_point.GetComponent<Text>();
		this.obj_point.SetActive(false);
		this._popup_back = GameObject.Find("/Canvas/popup back");
		this._popup_back.SetActive(false);
		this.listTarget.Add(GameObject.Find("/21_TERRAIN/Green/target yellow"));
		this.listTarget.Add(GameObject.Find("/21_TERRAIN/Green/target red"));
		this.listTarget.Add(GameObject.Find("/21_TERRAIN/Green/target blue"));
		this.listTarget.Add(GameObject.Find("/21_TERRAIN/Green/target black"));
		this.listTarget.Add(GameObject.Find("/21_TERRAIN/Green/target white"));
		for (int i = 0; i < this.listTarget.Count; i++)
		{
			this.listTarget[i].SetActive(false);
		}
		this._sun = GameObject.Find("/Sun");
		this._sun.SetActive(false);
		this._firework = GameObject.Find("/Firework");
		this._firework.SetActive(false);
		this.insertCoin = GameObject.Find("/Canvas/insert coin");
		this.insertCoinText = GameObject.Find("/Canvas/insert coin/insert coin Text").GetComponent<Text>();
		// Price label built from ComActivity._coin; priceBar's fixed charge text copies it below.
		this.insertCoinText.text = "1인/" + ComActivity._coin.ToString() + "원";
		this.insertCoin.SetActive(false);
		this.priceBar = GameObject.Find("/Canvas/price bar");
		this.fixedCharge = GameObject.Find("/Canvas/price bar/price bar Text 01").GetComponent<Text>();
		this.fixedCharge.text = this.insertCoinText.text;
		this.insertCharge = GameObject.Find("/Canvas/price bar/price bar Text 02").GetComponent<Text>();
		this.insertCharge.text = ComActivity.m_insertCoin.ToString();
		// Seeding this with the current coin count keeps CheckCoin from playing the coin sound on
		// the first step.
		this.before_insertCoin = ComActivity.m_insertCoin;
		this.player_desc = GameObject.Find("/Canvas/Player image");
		for (int i = 0; i < 4; i++)
		{
			List<Sprite> sprites = new List<Sprite>();
			for (int j = 0; j < 2; j++)
			{
				// Sprite names use zero-based player numbers, e.g. "UI/putting Player 0_0" for the
				// first player.
				sprites.Add(Resources.Load<Sprite>(string.Format("UI/putting Player {0}_{1}", i, j)));
			}
			this.list_player_sprite.Add(sprites);
		}
		this.player_image = this.player_desc.GetComponent<Image>();
		this.InitOption();
		this.SetMakeTargetScore();
		this.InitPlayer();
		this.SetPlayerRect();
	}

	/// <summary>
	/// Refreshes the information bar from the ball controller each frame. A lie angle reading of
	/// 1000 is shown as 0.0.
	/// </summary>
	private void Update()
	{
		float value_ground_line_angle = this._ball_scpt.value_ground_line_angle;
		if (value_ground_line_angle == 1000f)
		{
			value_ground_line_angle = 0f;
		}
		this.text_ground_line_angle.text = string.Format("{0:0.0}", value_ground_line_angle);
		this.text_move_dist.text = string.Format("{0:0.0}m", this._ball_scpt.value_move_dist);
		this.text_remain_dist.text = string.Format("{0:0.0}m", this._ball_scpt.value_remain_dist);
	}

	/// <summary>
	/// Per-physics-step driver. The flag hides once the ball is within 3 m of the hole, and shows
	/// again only while the ball is neither started nor stopped. Negative hole distances are
	/// clamped to 0 before the rings use them.
	/// </summary>
	private void FixedUpdate()
	{
		float holeDistance = this._ball_scpt.GetHoleDistance();
		if (holeDistance < 0f)
		{
			holeDistance = 0f;
		}
		if (holeDistance <= 3f)
		{
			if (this._flag.activeSelf)
			{
				this._flag.SetActive(false);
			}
		}
		else if (!this._ball_scpt.bStart && !this._ball_scpt.bStop)
		{
			this._flag.SetActive(true);
		}
		this.ShowTargetBright(holeDistance);
		this.AudioCheck();
		this.HoleInAction1();
		this.CheckCoin();
	}

	/// <summary>
	/// Handles coins each physics step. On the insert-coin screen, with the start button shown, the
	/// player count follows coins / _coin capped at 4; otherwise enough coins open the start
	/// screen. During play, coins can add players only before the first player's first shot at the
	/// first distance.
	/// </summary>
	private void CheckCoin()
	{
		if (this.before_insertCoin != ComActivity.m_insertCoin)
		{
			this._soundBaseManager.Audio_Coin();
		}
		if (this.insertCoin.activeSelf)
		{
			if (this.game_start.activeSelf)
			{
				// Example with _coin 1000: 2500 coins gives 2 players; 9000 gives 9, capped to 4.
				// No coins are deducted here; Btn_Start charges them.
				int num = ComActivity.m_insertCoin / ComActivity._coin;
				if (num > 4)
				{
					num = 4;
				}
				this._gameManagerScript.SetPlayerCount(num);
				this.InitPlayer();
			}
			else if (ComActivity.m_insertCoin >= ComActivity._coin)
			{
				this.Ready_Continue();
			}
		}
		else if (this.nowDist == 0 && this._gameManagerScript.targetScore.players[0].attempt == this._gameManagerScript.targetScore.attempt)
		{
			// Example: playerCount 2 and coins worth 3 players. Only 2 seats are free, so 2 *
			// _coin is deducted and the count becomes 4. The third coin's worth stays in
			// m_insertCoin.
			int num2 = ComActivity.m_insertCoin / ComActivity._coin;
			int num3 = 4 - this._gameManagerScript.targetScore.playerCount;
			int num4 = 0;
			if (num2 >= num3)
			{
				num4 = num3 * ComActivity._coin;
				num2 = this._gameManagerScript.targetScore.playerCount + num3;
			}
			else
			{
				num4 = num2 * ComActivity._coin;
				num2 = this._gameManagerScript.targetScore.playerCount + num2;
			}
			if (num4 > 0)
			{
				ComActivity.m_insertCoin -= num4;
				this._gameManagerScript.SetPlayerCount(num2);
				this.InitPlayer();
			}
		}
		// Updated after any deduction above so the deduction itself does not count as a new coin
		// next step.
		this.before_insertCoin = ComActivity.m_insertCoin;
		this.insertCharge.text = ComActivity.m_insertCoin.ToString();
	}

	/// <summary>
	/// Lights the one ring matching the ball's distance band in 0.5 m steps and hides them all
	/// beyond 2.5 m or after a hole-in. Example: 1.2 m falls in the &lt;= 1.5 band, so only index 2
	/// is lit. The bands match GetScore and StopCheck1.
	/// </summary>
	private void ShowTargetBright(float holeDist)
	{
		if (this.bHoleInAction)
		{
			return;
		}
		if (this._ball_scpt.bHoleIn)
		{
			for (int i = 0; i < this.listTarget.Count; i++)
			{
				this.listTarget[i].SetActive(false);
			}
		}
		else if (holeDist <= 0.5f)
		{
			this.listTarget[0].SetActive(true);
			this.listTarget[1].SetActive(false);
			this.listTarget[2].SetActive(false);
			this.listTarget[3].SetActive(false);
			this.listTarget[4].SetActive(false);
		}
		else if (holeDist <= 1f)
		{
			this.listTarget[0].SetActive(false);
			this.listTarget[1].SetActive(true);
			this.listTarget[2].SetActive(false);
			this.listTarget[3].SetActive(false);
			this.listTarget[4].SetActive(false);
		}
		else if (holeDist <= 1.5f)
		{
			this.listTarget[0].SetActive(false);
			this.listTarget[1].SetActive(false);
			this.listTarget[2].SetActive(true);
			this.listTarget[3].SetActive(false);
			this.listTarget[4].SetActive(false);
		}
		else if (holeDist <= 2f)
		{
			this.listTarget[0].SetActive(false);
			this.listTarget[1].SetActive(false);
			this.listTarget[2].SetActive(false);
			this.listTarget[3].SetActive(true);
			this.listTarget[4].SetActive(false);
		}
		else if (holeDist <= 2.5f)
		{
			this.listTarget[0].SetActive(false);
			this.listTarget[1].SetActive(false);
			this.listTarget[2].SetActive(false);
			this.listTarget[3].SetActive(false);
			this.listTarget[4].SetActive(true);
		}
		else
		{
			for (int j = 0; j < this.listTarget.Count; j++)
			{
				this.listTarget[j].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Swaps localized sprites onto fixed UI images. Language 0 or below keeps the scene defaults,
	/// and 1..3 choose a folder. The images and paths lists are matched by index, so an entry added
	/// to one list must go at the same position in the other.
	/// </summary>
	private void SetLanguageUI()
	{
		if (ComActivity._nLang < 1)
		{
			return;
		}
		// For a language value above 3, folder stays null and concatenation leaves the bare sprite
		// name.
		string folder = null;
		switch (ComActivity._nLang)
		{
		case 1:
			folder = "UI_ENG/";
			break;
		case 2:
			folder = "UI_CHN/";
			break;
		case 3:
			folder = "UI_JPN/";
			break;
		}
		List<Image> images = new List<Image>();
		images.Add(GameObject.Find("/Canvas/bar-TARGET").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/target player score 1P").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/target player score 2P").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/target player score 3P").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/target player score 4P").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/control Green").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/taget attempts number").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/target distance").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/Information bar 01").GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/Continue").GetComponent<Image>());
		images.Add(this.waitLoading.GetComponent<Image>());
		images.Add(GameObject.Find("/Canvas/target player score").GetComponent<Image>());
		List<string> paths = new List<string>();
		List<Sprite> sprites = new List<Sprite>();
		paths.Add(folder + "bar-TARGET");
		paths.Add(folder + "target player score 1P");
		paths.Add(folder + "target player score 2P");
		paths.Add(folder + "target player score 3P");
		paths.Add(folder + "target player score 4P");
		paths.Add(folder + "control Green");
		paths.Add(folder + "attempts number_02");
		paths.Add(folder + "target distance");
		paths.Add(folder + "Information bar 01");
		paths.Add(folder + "Continue");
		paths.Add(folder + "loading bar");
		paths.Add(folder + "target score_02");
		for (int i = 0; i < paths.Count; i++)
		{
			sprites.Add(Resources.Load<Sprite>(paths[i]));
		}
		for (int j = 0; j < images.Count; j++)
		{
			images[j].sprite = sprites[j];
		}
	}

	/// <summary>
	/// Plays the ready sound once when the ready marker turns inactive. During a stroke it also
	/// tracks the closest approach, and plays the near-miss cue once when the camera's bUp is set
	/// and the ball is not holed. The ball must also be more than 0.15 m from the hole after having
	/// come within 0.3 m.
	/// </summary>
	private void AudioCheck()
	{
		if (!this.checkReady && !this._ball_scpt._ready.activeSelf)
		{
			this._soundManager.Audio_Ready();
		}
		this.checkReady = !this._ball_scpt._ready.activeSelf;
		if (this._ball_scpt.bStart && this.bMinDistance)
		{
			float holeDistance = this._ball_scpt.GetHoleDistance();
			if (holeDistance < this.minDistance)
			{
				this.minDistance = holeDistance;
			}
			if (this._ball_scpt.cameraCtrl.bUp && !this._ball_scpt.bHoleIn && holeDistance > 0.15f && this.minDistance < this.awooDistance)
			{
				this.bMinDistance = false;
				this._soundManager.Audio_Awoo();
			}
		}
	}

	private void SetWaitLoading()
	{
		this.game_over.SetActive(false);
		this.waitLoading.SetActive(true);
	}

	private void InitGrid()
	{
		// Must run before ShowGrid or HideGrid use the grid; InitOption calls it once at start.
		this._gridScript.InitGrid(this._ball.transform, this.value_distance);
	}

	private void ShowGrid()
	{
		this._grid.SetActive(true);
		this._gridScript.SetGrid(this._ball.transform, this.value_distance);
	}

	private void HideGrid()
	{
		this._gridScript.StopGrid();
		this._grid.SetActive(false);
	}

	/// <summary>
	/// Only opens the confirmation popup; Btn_Exit_Yes and Btn_Exit_No close it.
	/// </summary>
	public void Btn_Exit()
	{
		this._popup_back.SetActive(true);
	}

	public void Btn_Exit_Yes()
	{
		this._popup_back.SetActive(false);
		this._soundBaseManager.Audio_Btn_Click();
		this.SetWaitLoading();
		this._soundManager.End();
		// Loads the practice scene and then adds the setup scene on top of it, so the call order
		// matters.
		Application.LoadLevel("Putting PRACTICE _no weed&Mtree");
		Application.LoadLevelAdditive("GameSetup_PuttingTarget");
		GC.Collect();
	}

	public void Btn_Exit_No()
	{
		this._popup_back.SetActive(false);
	}

	public void Btn_green_prev()
	{
		this._soundBaseManager.Audio_Btn_Click();
		this.SetGreen(-1);
	}

	public void Btn_green_next()
	{
		this._soundBaseManager.Audio_Btn_Click();
		this.SetGreen(1);
	}

	/// <summary>
	/// Opens the insert-coin screen after game over. The blinking distance coroutine is stopped by
	/// name, which works because SetPlayerRect starts it by name.
	/// </summary>
	public void Btn_Continue()
	{
		this._soundBaseManager.Audio_Btn_Click();
		this.insertCoin.SetActive(true);
		this.game_over.SetActive(false);
		this.game_continue.SetActive(false);
		if (ComActivity.m_insertCoin >= ComActivity._coin)
		{
			this.Ready_Continue();
		}
		base.StopCoroutine("BlinkDistance");
	}

	/// <summary>
	/// Prepares a new game from the coin balance. The first coins / _coin players are enabled with
	/// full attempts and the rest disabled, so active players are always contiguous from index 0.
	/// StopCheck relies on this when it treats the first inactive player as the end of the turn
	/// order. Turn state returns to player 0 at 5 m. The game is not yet charged.
	/// </summary>
	private void Ready_Continue()
	{
		this.game_start.SetActive(true);
		int num = ComActivity.m_insertCoin / ComActivity._coin;
		for (int i = 0; i < this._gameManagerScript.targetScore.players.Length; i++)
		{
			if (i < num)
			{
				this._gameManagerScript.targetScore.players[i].bPlay = true;
				this._gameManagerScript.targetScore.players[i].SetPlayer(true, this._gameManagerScript.targetScore.attempt);
			}
			else
			{
				this._gameManagerScript.targetScore.players[i].bPlay = false;
			}
		}
		this._ball_scpt.Init();
		this._ball.SetActive(true);
		this.bGameOver = false;
		this.nowPlayer = 0;
		this.nowDist = 0;
		this.value_distance = 5;
		this.InitPlayer();
		this.SetLieDistance();
		this.SetPlayerRect();
		this.SetTargetScore();
		this.parent_player_score.SetActive(true);
		// playerCount - 1 selects the 1P..4P board, so playerCount must be 1..4 here.
		this.list_player_score_board[this._gameManagerScript.targetScore.playerCount - 1].SetActive(true);
	}

	/// <summary>
	/// Resets the turn state for players already marked as playing and re-shows the HUD hidden by
	/// GameOver and StartCheck.
	/// </summary>
	private void Continue()
	{
		this._ball_scpt.Init();
		this._ball.SetActive(true);
		for (int i = 0; i < this._gameManagerScript.targetScore.players.Length; i++)
		{
			if (this._gameManagerScript.targetScore.players[i].bPlay)
			{
				this._gameManagerScript.targetScore.players[i].SetPlayer(true, this._gameManagerScript.targetScore.attempt);
			}
		}
		this.bGameOver = false;
		this.nowPlayer = 0;
		this.nowDist = 0;
		this.value_distance = 5;
		this.InitPlayer();
		this.SetLieDistance();
		this.SetPlayerRect();
		this.SetTargetScore();
		this.parent_player_score.SetActive(true);
		this.list_player_score_board[this._gameManagerScript.targetScore.playerCount - 1].SetActive(true);
		this.game_over.SetActive(false);
		this.game_continue.SetActive(false);
		this.control_green.SetActive(true);
		this.taget_attempts_number.SetActive(true);
		this.target_score.SetActive(true);
		this.obj_goal.SetActive(true);
		this.player_desc.SetActive(true);
	}

	/// <summary>
	/// Charges playerCount * _coin and starts play. Example: 3 players at _coin 1000 deduct 3000.
	/// </summary>
	public void Btn_Start()
	{
		this._soundBaseManager.Audio_Btn_Click();
		int num = this._gameManagerScript.targetScore.playerCount * ComActivity._coin;
		ComActivity.m_insertCoin -= num;
		this.game_start.SetActive(false);
		this.insertCoin.SetActive(false);
		this.Continue();
	}

	/// <summary>
	/// Applies the initial distance and the neutral green (delta 0 keeps step 5), builds the grid
	/// and hides it, then starts the background audio.
	/// </summary>
	private void InitOption()
	{
		this.SetLieDistance();
		this.SetGreen(0);
		this.InitGrid();
		this.HideGrid();
		this._soundManager.Audio_BG_ON();
	}

	/// <summary>
	/// Maps round index to distance, e.g. nowDist 2 gives 9 m, and a nowDist above 4 keeps the
	/// previous distance. The green returns to its stored pose before the ball is placed, so
	/// rotations from SetLiePosition do not carry into the next round. The sun shows only at 13 m.
	/// </summary>
	private void SetLieDistance()
	{
		switch (this.nowDist)
		{
		case 0:
			this.value_distance = 5;
			break;
		case 1:
			this.value_distance = 7;
			break;
		case 2:
			this.value_distance = 9;
			break;
		case 3:
			this.value_distance = 11;
			break;
		case 4:
			this.value_distance = 13;
			break;
		}
		switch (this.value_distance)
		{
		case 5:
		case 7:
		case 9:
		case 11:
			this._sun.SetActive(false);
			break;
		case 13:
			this._sun.transform.position = new Vector3(6.46f, 5.47f, -4.755f);
			this._sun.SetActive(true);
			break;
		}
		this._green.transform.position = this._green_default_position;
		this._green.transform.rotation = Quaternion.Euler(this._green_default_rotation);
		this._ball_scpt.SetLieDistancePosition(this.value_distance, this.lieAngle);
		this._ball_scpt.ReadyCamera();
		this._ball_scpt.value_move_dist = 0f;
		this._ball_scpt.value_remain_dist = (float)this.value_distance;
		this.text_goal_dist2.text = string.Format("{0}m", this.value_distance);
	}

	/// <summary>
	/// Moves the green speed step by value and clamps it to 0..10. The power sent to the ball is
	/// the step minus 5, e.g. pressing next from step 5 gives 6, label "+1(3.3m)" and power +1.
	/// Pressing prev at step 0 leaves it at 0.
	/// </summary>
	private void SetGreen(int value)
	{
		this.value_green += value;
		if (this.value_green < 0)
		{
			this.value_green = 0;
		}
		else if (this.value_green > 10)
		{
			this.value_green = 10;
		}
		string text = "0";
		float value_powerAdd = 6f;
		switch (this.value_green)
		{
		case 0:
			text = "-5(1.8m)";
			value_powerAdd = -5f;
			break;
		case 1:
			text = "-4(2.0m)";
			value_powerAdd = -4f;
			break;
		case 2:
			text = "-3(2.2m)";
			value_powerAdd = -3f;
			break;
		case 3:
			text = "-2(2.4m)";
			value_powerAdd = -2f;
			break;
		case 4:
			text = "-1(2.7m)";
			value_powerAdd = -1f;
			break;
		case 5:
			text = "0(3.0m)";
			value_powerAdd = 0f;
			break;
		case 6:
			text = "+1(3.3m)";
			value_powerAdd = 1f;
			break;
		case 7:
			text = "+2(3.6m)";
			value_powerAdd = 2f;
			break;
		case 8:
			text = "+3(3.9m)";
			value_powerAdd = 3f;
			break;
		case 9:
			text = "+4(4.2m)";
			value_powerAdd = 4f;
			break;
		case 10:
			text = "+5(4.5m)";
			value_powerAdd = 5f;
			break;
		}
		this.text_green.text = string.Format("{0}", text);
		this._ball_scpt.SetGreenSpeed(value_powerAdd);
	}

	/// <summary>
	/// From the fourth round on (nowDist 3 or 4), turns the green about Y by the game manager's
	/// game_lie value for this round, then re-lies the ball and camera. SetLieDistance resets this
	/// rotation.
	/// </summary>
	private void SetLiePosition()
	{
		if (this.nowDist < 3)
		{
			return;
		}
		this.lieSideUnit = this._gameManagerScript.game_lie[this.nowDist];
		this._green.transform.Rotate(new Vector3(0f, this.lieSideUnit, 0f));
		this._ball_scpt.SetLiePosition();
		this._ball_scpt.ReadyCamera();
	}

	/// <summary>
	/// Shows the ball colour and the score board for the current player count, then clears all 4 x
	/// 6 score cells. Each playing player gets a "-" in as many cells as their score has entries,
	/// and inactive players stay blank.
	/// </summary>
	private void InitPlayer()
	{
		this._ball_renderer.material = this.list_ball_material[this.nowPlayer];
		int boardIndex = this._gameManagerScript.targetScore.playerCount - 1;
		for (int i = 0; i < this.list_player_score_board.Count; i++)
		{
			if (i == boardIndex)
			{
				this.list_player_score_board[i].SetActive(true);
			}
			else
			{
				this.list_player_score_board[i].SetActive(false);
			}
		}
		for (int j = 0; j < this.list_player_score.Count; j++)
		{
			List<Text> texts = this.list_player_score[j];
			for (int k = 0; k < texts.Count; k++)
			{
				texts[k].text = string.Empty;
			}
		}
		for (int l = 0; l < this._gameManagerScript.targetScore.players.Length; l++)
		{
			if (this._gameManagerScript.targetScore.players[l].bPlay)
			{
				for (int m = 0; m < this._gameManagerScript.targetScore.players[l].score.Count; m++)
				{
					this.list_player_score[l][m].text = "-";
				}
			}
		}
		this.SetAttempt();
		this.SetTargetScore();
	}

	/// <summary>
	/// Updates the three attempt icons for the current player. With attempt 3 and 2 remaining, icon
	/// 0 shows spent and icons 1 and 2 show remaining. Icons at or beyond the configured attempt
	/// count are disabled.
	/// </summary>
	private void SetAttempt()
	{
		for (int i = 0; i < 3; i++)
		{
			if (i < this._gameManagerScript.targetScore.attempt)
			{
				if (i >= this._gameManagerScript.targetScore.attempt - this._gameManagerScript.targetScore.players[this.nowPlayer].attempt)
				{
					this.list_player_attempt[i].sprite = this.sp_attempt_ball[1];
				}
				else
				{
					this.list_player_attempt[i].sprite = this.sp_attempt_ball[0];
				}
			}
			else
			{
				this.list_player_attempt[i].enabled = false;
			}
		}
	}

	private void SetPlayerRect()
	{
		// Places the highlight bar 3 units above the cell for the current player and distance.
		this.now_player_rect.localPosition = new Vector3(this.list_player_rect[this.nowPlayer][this.nowDist].localPosition.x, this.list_player_rect[this.nowPlayer][this.nowDist].localPosition.y + 3f, 0f);
		// Started by name so the StopCoroutine("BlinkDistance") calls can stop it.
		base.StartCoroutine("BlinkDistance");
	}

	private void SetPlayerBall()
	{
		this._ball_renderer.material = this.list_ball_material[this.nowPlayer];
	}

	/// <summary>
	/// Appends the five rows of points. It is called once from Start; another call would add rows
	/// after the first five, which nowDist never reaches.
	/// </summary>
	private void SetMakeTargetScore()
	{
		for (int i = 0; i < 5; i++)
		{
			List<int> list = new List<int>();
			switch (i)
			{
			case 0:
				list.Add(10);
				list.Add(5);
				list.Add(4);
				list.Add(3);
				list.Add(2);
				list.Add(1);
				break;
			case 1:
				list.Add(20);
				list.Add(10);
				list.Add(8);
				list.Add(6);
				list.Add(4);
				list.Add(2);
				break;
			case 2:
				list.Add(30);
				list.Add(20);
				list.Add(15);
				list.Add(10);
				list.Add(5);
				list.Add(3);
				break;
			case 3:
				list.Add(40);
				list.Add(30);
				list.Add(20);
				list.Add(15);
				list.Add(8);
				list.Add(5);
				break;
			case 4:
				list.Add(50);
				list.Add(40);
				list.Add(30);
				list.Add(20);
				list.Add(10);
				list.Add(8);
				break;
			}
			this.list_game_score.Add(list);
		}
	}

	/// <summary>
	/// Writes the six point values for the current distance, e.g. nowDist 0 shows 10, 5, 4, 3, 2,
	/// 1.
	/// </summary>
	private void SetTargetScore()
	{
		for (int i = 0; i < this.list_target_score.Count; i++)
		{
			this.list_target_score[i][0].text = this.list_game_score[this.nowDist][i].ToString();
		}
	}

	/// <summary>
	/// Writes the distance score into the column for nowDist and the running total into the last
	/// column. StopCheck2 later reads that last column back with int.Parse.
	/// </summary>
	private void SetPlayScore(int score, int totalScore)
	{
		this.list_player_score[this.nowPlayer][this.nowDist].text = string.Format("{0}", score);
		List<Text> texts = this.list_player_score[this.nowPlayer];
		texts[texts.Count - 1].text = string.Format("{0}", totalScore);
	}

	/// <summary>
	/// Begins a stroke: resets near-miss tracking, stops the blinking prompt and restores the goal
	/// panel, then hides the HUD and shows the information bar. The attempt decrement here gives
	/// StopCheck its storage index, so this must run before StopCheck for the same stroke.
	/// </summary>
	public void StartCheck()
	{
		this._soundManager.Audio_Hit();
		this.bMinDistance = true;
		this.minDistance = 1000f;
		base.StopCoroutine("BlinkDistance");
		this.obj_goal.GetComponent<Image>().color = Color.white;
		iTween.ScaleTo(this.obj_goal, new Vector3(1f, 1f, 1f), 0.1f);
		this.HideGrid();
		this.list_player_score_board[this._gameManagerScript.targetScore.playerCount - 1].SetActive(false);
		this.parent_player_score.SetActive(false);
		this.exit_button.SetActive(false);
		this.target_score.SetActive(false);
		this.control_green.SetActive(false);
		this.taget_attempts_number.SetActive(false);
		this.information_bar.SetActive(true);
		this.obj_goal.SetActive(false);
		this.player_desc.SetActive(false);
		this.priceBar.SetActive(false);
		this.player_desc.SetActive(false);
		this._gameManagerScript.targetScore.players[this.nowPlayer].attempt--;
		this.SetAttempt();
	}

	/// <summary>
	/// Starts the hole-in effects only when the ball reports bHoleIn. Setting bHoleInAction stops
	/// ShowTargetBright from overriding the chase until StopCheck2 clears it and stops the
	/// coroutine.
	/// </summary>
	public void HoleInCheck()
	{
		if (this._ball_scpt.bHoleIn)
		{
			this._soundManager.Audio_HoleCup();
			this._soundManager.Audio_HoleIn();
			this._soundManager.Audio_NicePut();
			this.bHoleInAction = true;
			this._firework.SetActive(true);
			base.StartCoroutine("HoleInAction2");
		}
	}

	/// <summary>
	/// Converts the stop position into nowScore using the current distance row. Example: at nowDist
	/// 1, a ball stopping 0.8 m away scores list_game_score[1][2] = 8, and beyond 2.5 m scores 0.
	/// </summary>
	private void GetScore()
	{
		float holeDistance = this._ball_scpt.GetHoleDistance();
		if (this._ball_scpt.bHoleIn)
		{
			this.nowScore = this.list_game_score[this.nowDist][0];
		}
		else if (holeDistance <= 0.5f)
		{
			this.nowScore = this.list_game_score[this.nowDist][1];
		}
		else if (holeDistance <= 1f)
		{
			this.nowScore = this.list_game_score[this.nowDist][2];
		}
		else if (holeDistance <= 1.5f)
		{
			this.nowScore = this.list_game_score[this.nowDist][3];
		}
		else if (holeDistance <= 2f)
		{
			this.nowScore = this.list_game_score[this.nowDist][4];
		}
		else if (holeDistance <= 2.5f)
		{
			this.nowScore = this.list_game_score[this.nowDist][5];
		}
		else
		{
			this.nowScore = 0;
		}
	}

	/// <summary>
	/// First stop handler: picks the popup delay, plays the band's sound, then computes nowScore.
	/// StopCheck stores nowScore, so this must run first. The near-miss cue plays here only if
	/// AudioCheck has not already played it during the stroke.
	/// </summary>
	public void StopCheck1()
	{
		if (this._ball_scpt.bHoleIn)
		{
			this.stopDelay = 4.5f;
		}
		else
		{
			this.stopDelay = 0f;
			float holeDistance = this._ball_scpt.GetHoleDistance();
			if (holeDistance <= 0.5f)
			{
				this._soundManager.Audio_HoleYellow();
			}
			else if (holeDistance <= 1f)
			{
				this._soundManager.Audio_HoleRed();
			}
			else if (holeDistance <= 2.5f)
			{
				this._soundManager.Audio_HoleOther();
			}
			else
			{
				this._soundManager.Audio_HoleFail();
			}
			if (this.bMinDistance && this.minDistance < this.awooDistance)
			{
				this.bMinDistance = false;
				this._soundManager.Audio_Awoo();
			}
		}
		this.GetScore();
		base.StartCoroutine(this.FadeOutScore(this.stopDelay));
	}

	/// <summary>
	/// Shows the points popup after delay. It starts at y 466 and slides down 320 to y 146 over 0.5
	/// s. The popup holds for 3.5 s in all after a hole-in, 1.5 s for a scoring putt and 1 s for
	/// zero points. It then fades to transparent over about 1 s of frame time and hides.
	/// </summary>
	private IEnumerator FadeOutScore(float delay)
	{
		yield return new WaitForSeconds(delay);
		this.obj_point.transform.localPosition = new Vector3(0f, 466f, 0f);
		this.img_point.color = new Color(this.img_point.color.r, this.img_point.color.g, this.img_point.color.b, 1f);
		this.text_point.color = new Color(this.text_point.color.r, this.text_point.color.g, this.text_point.color.b, 1f);
		this.text_point.text = this.nowScore.ToString();
		float moveDist = 320f;
		if (this._ball_scpt.bHoleIn)
		{
			this.obj_point.SetActive(true);
			iTween.MoveAdd(this.obj_point, new Vector3(0f, -moveDist, 0f), 0.5f);
			yield return new WaitForSeconds(0.5f);
			iTween.PunchScale(this.obj_text_point, new Vector3(1.5f, 1.5f, 1f), 1f);
			yield return new WaitForSeconds(1f);
			yield return new WaitForSeconds(2f);
		}
		else if (this.nowScore > 0)
		{
			this.obj_point.SetActive(true);
			iTween.MoveAdd(this.obj_point, new Vector3(0f, -moveDist, 0f), 0.5f);
			yield return new WaitForSeconds(0.5f);
			iTween.PunchScale(this.obj_text_point, new Vector3(1.3f, 1.3f, 1f), 1f);
			yield return new WaitForSeconds(1f);
		}
		else
		{
			this.obj_point.SetActive(true);
			iTween.MoveAdd(this.obj_point, new Vector3(0f, -moveDist, 0f), 0.5f);
			yield return new WaitForSeconds(1f);
		}
		float duration = 1f;
		float currentTime = 0f;
		while (currentTime < duration)
		{
			float alpha = Mathf.Lerp(1f, 0f, currentTime / duration);
			this.img_point.color = new Color(this.img_point.color.r, this.img_point.color.g, this.img_point.color.b, alpha);
			this.text_point.color = new Color(this.text_point.color.r, this.text_point.color.g, this.text_point.color.b, alpha);
			currentTime += Time.deltaTime;
			yield return null;
		}
		this.obj_point.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Prompts the current player: plays their voice cue unless the start screen is up, shows their
	/// sprite and springs the goal panel from half to full size. It then alternates yellow at 1.1x
	/// and white at 1x every 0.5 s. The loop never ends by itself, so it must be stopped by name.
	/// </summary>
	private IEnumerator BlinkDistance()
	{
		if (!this.game_start.activeSelf)
		{
			this._soundBaseManager.Audio_Play_Putting(this.nowPlayer);
		}
		this.player_image.sprite = this.list_player_sprite[this.nowPlayer][0];
		this.obj_goal.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		iTween.ScaleTo(this.obj_goal, iTween.Hash(new object[]
		{
			"scale",
			new Vector3(1f, 1f, 1f),
			"islocal",
			true,
			"time",
			0.5f,
			"delay",
			0,
			"easeType",
			iTween.EaseType.spring,
			"ignoretimescale",
			true
		}));
		float toScale = 1.1f;
		yield return new WaitForSeconds(0.5f);
		for (;;)
		{
			yield return new WaitForSeconds(0.5f);
			this.obj_goal.GetComponent<Image>().color = Color.yellow;
			iTween.ScaleTo(this.obj_goal, new Vector3(toScale, toScale, toScale), 0.2f);
			yield return new WaitForSeconds(0.5f);
			this.obj_goal.GetComponent<Image>().color = Color.white;
			iTween.ScaleTo(this.obj_goal, new Vector3(1f, 1f, 1f), 0.2f);
		}
	}

	/// <summary>
	/// Marks the game over and shows the final board and the Continue button. bGameOver makes
	/// StopCheck2 build the ranking instead of restoring the HUD.
	/// </summary>
	private void GameOver()
	{
		this.bGameOver = true;
		this.game_over.SetActive(true);
		this.game_continue.SetActive(true);
		this.obj_goal.SetActive(false);
		this.player_desc.SetActive(false);
		this._ball.SetActive(false);
		this._sun.transform.position = new Vector3(6.46f, 4.59f, -1.76f);
		this._sun.SetActive(true);
	}

	/// <summary>
	/// Records the stroke and advances the turn. The score is stored at index attempt, already
	/// decremented by StartCheck, so with 3 attempts the first putt goes to slot 2, then 1, then 0.
	/// Each player finishes all attempts at a distance, then the next active player goes. After the
	/// last one, every player's attempts are refilled and the distance advances. At the fifth
	/// distance, running out of players ends the game.
	/// </summary>
	public void StopCheck()
	{
		int distanceScore = 0;
		int totalScore = 0;
		this._gameManagerScript.targetScore.players[this.nowPlayer].score[this.nowDist][this._gameManagerScript.targetScore.players[this.nowPlayer].attempt] = this.nowScore;
		// distanceScore becomes this player's sum at the current distance and totalScore their running total over
		// every distance. Both are recomputed from the stored scores rather than accumulated.
		for (int i = 0; i < this._gameManagerScript.targetScore.players[this.nowPlayer].score[this.nowDist].Length; i++)
		{
			distanceScore += this._gameManagerScript.targetScore.players[this.nowPlayer].score[this.nowDist][i];
		}
		for (int j = 0; j < this._gameManagerScript.targetScore.players[this.nowPlayer].score.Count; j++)
		{
			for (int k = 0; k < this._gameManagerScript.targetScore.players[this.nowPlayer].score[j].Length; k++)
			{
				totalScore += this._gameManagerScript.targetScore.players[this.nowPlayer].score[j][k];
			}
		}
		this.SetPlayScore(distanceScore, totalScore);
		if (this._gameManagerScript.targetScore.players[this.nowPlayer].attempt == 0)
		{
			// On the last distance only the player changes. Their attempts were refilled when
			// nowDist advanced to 4.
			if (this.nowDist == 4)
			{
				if (this.nowPlayer < 3)
				{
					if (!this._gameManagerScript.targetScore.players[this.nowPlayer + 1].bPlay)
					{
						this.GameOver();
					}
					else
					{
						this.nowPlayer++;
						this.SetAttempt();
						this.SetPlayerRect();
						this.SetPlayerBall();
						this.SetTargetScore();
					}
				}
				else
				{
					this.GameOver();
				}
			}
			else if (this.nowPlayer < 3)
			{
				if (!this._gameManagerScript.targetScore.players[this.nowPlayer + 1].bPlay)
				{
					// No later player is active, so the round wraps to player 0 at the next
					// distance.
					this.nowPlayer = 0;
					for (int l = 0; l < this._gameManagerScript.targetScore.players.Length; l++)
					{
						this._gameManagerScript.targetScore.players[l].attempt = this._gameManagerScript.targetScore.attempt;
					}
					this.value_distance += 5;
					this.nowDist++;
					this.SetLieDistance();
					this.SetAttempt();
					this.SetPlayerRect();
					this.SetPlayerBall();
					this.SetTargetScore();
				}
				else
				{
					this.nowPlayer++;
					this.SetAttempt();
					this.SetPlayerRect();
					this.SetPlayerBall();
					this.SetTargetScore();
				}
			}
			else
			{
				this.nowPlayer = 0;
				for (int m = 0; m < this._gameManagerScript.targetScore.players.Length; m++)
				{
					this._gameManagerScript.targetScore.players[m].attempt = this._gameManagerScript.targetScore.attempt;
				}
				this.value_distance += 5;
				this.nowDist++;
				this.SetLieDistance();
				this.SetAttempt();
				this.SetPlayerRect();
				this.SetPlayerBall();
				this.SetTargetScore();
			}
		}
		else
		{
			// Attempts remain, so the same player putts again and the prompt restarts.
			base.StartCoroutine("BlinkDistance");
		}
	}

	/// <summary>
	/// Final stop handler. After game over it ranks the active players by the totals in their last
	/// score cell and fills the ranking board. Otherwise it re-shows the play HUD. Either way it
	/// restores the exit button and price bar, resets the distance readouts and ends the hole-in
	/// effects.
	/// </summary>
	public void StopCheck2()
	{
		if (this.bGameOver)
		{
			List<int> rankedPlayers = new List<int>();
			List<int> totals = new List<int>();
			for (int i = 0; i < this.list_player_score.Count; i++)
			{
				if (this._gameManagerScript.targetScore.players[i].bPlay)
				{
					// Inactive players get -1, so they sort last and are never matched below.
					totals.Add(int.Parse(this.list_player_score[i][this.list_player_score[i].Count - 1].text));
				}
				else
				{
					totals.Add(-1);
				}
			}
			// Sort then Reverse gives totals in descending order, e.g. P1 30 and P2 45 become 45,
			// 30, -1, -1.
			totals.Sort();
			totals.Reverse();
			for (int j = 0; j < totals.Count; j++)
			{
				for (int k = 0; k < this.list_player_score.Count; k++)
				{
					int total = -1;
					if (this._gameManagerScript.targetScore.players[k].bPlay)
					{
						total = int.Parse(this.list_player_score[k][this.list_player_score[k].Count - 1].text);
					}
					if (total > -1 && total == totals[j])
					{
						rankedPlayers.Add(k);
						// Overwriting the matched cell with "-1" uses that player up, so tied
						// totals go to different players in index order.
						this.list_player_score[k][this.list_player_score[k].Count - 1].text = "-1";
						break;
					}
				}
			}
			for (int l = 0; l < rankedPlayers.Count; l++)
			{
				int totalScore = 0;
				// Columns 0..4 are rebuilt from the stored per-distance scores rather than read
				// from the text cells, which now hold "-1".
				for (int m = 0; m < this.list_score_board[l].Count - 1; m++)
				{
					int distanceScore = 0;
					for (int n = 0; n < this._gameManagerScript.targetScore.players[rankedPlayers[l]].score[m].Length; n++)
					{
						distanceScore += this._gameManagerScript.targetScore.players[rankedPlayers[l]].score[m][n];
					}
					totalScore += distanceScore;
					this.list_score_board[l][m].text = distanceScore.ToString();
				}
				this.list_score_board[l][this.list_score_board[l].Count - 1].text = totalScore.ToString();
				// The rank ball sprite follows the player index, not the rank row.
				this.list_rank_ball[l].sprite = this.list_rank_ball_img[rankedPlayers[l]];
				this.list_rank_ball[l].enabled = true;
			}
			// Clears and hides rank rows beyond the number of active players.
			for (int row = rankedPlayers.Count; row < 4; row++)
			{
				for (int col = 0; col < this.list_score_board[row].Count; col++)
				{
					this.list_score_board[row][col].text = string.Empty;
				}
				this.list_score_board[row][this.list_score_board[row].Count - 1].text = string.Empty;
				this.list_rank_ball[row].enabled = false;
			}
			this.list_player_score_board[this._gameManagerScript.targetScore.playerCount - 1].SetActive(false);
			this.parent_player_score.SetActive(false);
		}
		else
		{
			this.control_green.SetActive(true);
			this.taget_attempts_number.SetActive(true);
			this.target_score.SetActive(true);
			this.list_player_score_board[this._gameManagerScript.targetScore.playerCount - 1].SetActive(true);
			this.parent_player_score.SetActive(true);
			this.obj_goal.SetActive(true);
			this.player_desc.SetActive(true);
		}
		this.exit_button.SetActive(true);
		this.information_bar.SetActive(false);
		this.priceBar.SetActive(true);
		this._ball_scpt.value_move_dist = 0f;
		this._ball_scpt.value_remain_dist = (float)this.value_distance;
		this.bHoleInAction = false;
		this._firework.SetActive(false);
		base.StopCoroutine("HoleInAction2");
	}

	/// <summary>
	/// While the ball is holed, tilts the camera by -Time.deltaTime degrees about X each physics
	/// step.
	/// </summary>
	private void HoleInAction1()
	{
		if (this._ball_scpt.bHoleIn)
		{
			this._camera.transform.Rotate(new Vector3(-Time.deltaTime, 0f, 0f));
		}
	}

	/// <summary>
	/// Chases the rings from yellow out to white and back, one at a time every 0.1 s with a 0.15 s
	/// pause at each end, about 1.3 s per cycle, until StopCheck2 stops it by name.
	/// </summary>
	private IEnumerator HoleInAction2()
	{
		for (;;)
		{
			for (int i = 0; i < this.listTarget.Count; i++)
			{
				this.HoleInTargetBright(i);
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.15f);
			for (int j = this.listTarget.Count - 1; j >= 0; j--)
			{
				this.HoleInTargetBright(j);
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.15f);
		}
	}

	/// <summary>
	/// Lights only the ring at brightNum; -1 lights every ring and -2 turns them all off.
	/// </summary>
	private void HoleInTargetBright(int brightNum)
	{
		if (brightNum == -1)
		{
			for (int i = 0; i < this.listTarget.Count; i++)
			{
				this.listTarget[i].SetActive(true);
			}
		}
		else if (brightNum == -2)
		{
			for (int j = 0; j < this.listTarget.Count; j++)
			{
				this.listTarget[j].SetActive(false);
			}
		}
		else
		{
			for (int k = 0; k < this.listTarget.Count; k++)
			{
				if (k == brightNum)
				{
					this.listTarget[k].SetActive(true);
				}
				else
				{
					this.listTarget[k].SetActive(false);
				}
			}
		}
	}
}
