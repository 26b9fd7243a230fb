/*
 * Runs the setup screen for a putting target game: it turns inserted coins into an allowed player
 * count, lets the player pick attempts, and starts or leaves the game scene. It also hosts three
 * popup groups: an angle offset for the sensor, language and distance-unit choices, and an update
 * prompt, each shown inside a shared backdrop. A password-guarded operator panel edits the
 * per-player charge, the password itself, and a stored counter. The charge is kept in a text file
 * and the other settings in PlayerPrefs. Awake finds or creates the game manager, Start wires
 * every UI object by scene path, and FixedUpdate re-checks the coin count every physics step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class TargetSetupManager2 : MonoBehaviour
{
    /// <summary>
    /// Prefix for the fixed-charge label; SetCoinPlayer appends strCharge and a currency suffix to
    /// it.
    /// </summary>
    private const string _strFixedCharge    = "1인/";
    private GameObject  waitLoading;
    private GameObject _camera;

    private GameObject _gameManager;
    private TargetGameManager _gameManagerScript;

    private GameObject target_score;
    private SoundBaseManager _soundBaseManager;

    private GameObject startButton;
    private Text fixedCharge;
    private Text insertCharge;

    private GameObject popupBack;
    private GameObject popupOption;

    private GameObject optCharge;
    private Text optChargeText;
    private GameObject optPwd;
    private GameObject optCal;
    private GameObject popupPwd;
    private GameObject popupSave;
    /// <summary>
    /// Selects what Btn_Option_Yes commits: 0 writes the charge file, 1 saves strPwd as the new
    /// password, 2 commits nothing.
    /// </summary>
    private int optionType = 0;
    /// <summary>
    /// Chooses where SetKey echoes typed digits: 0 shows masked stars in the password popup
    /// (pwdText1), any other value shows plain digits in the password-set panel (pwdText2).
    /// </summary>
    private int keyType = 0;
    private Text optCalText;

    private List<Text[]> text_score = new List<Text[]>();
    private List<Button> btn_players = new List<Button>();
    private List<List<Sprite>> sp_btn_players = new List<List<Sprite>>();
    private List<Button> btn_attempts = new List<Button>();
    private List<List<Sprite>> sp_btn_attempts = new List<List<Sprite>>();


    /// <summary>
    /// The four player buttons. SetCoinPlayer shows at most one of them at a time, the one matching
    /// the count the coins pay for.
    /// </summary>
    private List<GameObject> listPlayer = new List<GameObject>();

    private string chargePath;

    /// <summary>
    /// Digits typed so far through SetKey, capped at four characters.
    /// </summary>
    private string strPwd = string.Empty;
    private string OPTION_PWD = "option_pwd";
    private string OPTION_CAL = "option_cal";
    /// <summary>
    /// pwdText1 holds the four masked slots of the entry popup; pwdText2 holds the four plain slots
    /// of the password-set panel.
    /// </summary>
    private List<Text> pwdText1 = new List<Text>();
    private List<Text> pwdText2 = new List<Text>();
    /// <summary>
    /// Per-player charge kept as text and parsed with int.Parse wherever it is used, so it must
    /// always hold an integer string.
    /// </summary>
    private string strCharge = "1000";



    private GameObject _popupBack;
    private GameObject _update;
    private GameObject _updatePopup;

    private GameObject _sensor;
    private SensorScript _sensor_script;

    private GameObject _option;
    private Text text_option;

    /// <summary>
    /// Angle offset handed to the sensor; it is persisted under "option_angle" and edited in steps
    /// of 0.1.
    /// </summary>
    private float value_option = 0.0f;

    private GameObject 		    _lang;
    private List<Button> 		btn_lang = new List<Button>();
    private List<List<Sprite>> 	list_sp_lang = new List<List<Sprite>>();
    /// <summary>
    /// Language code chosen in the popup but not yet committed; Btn_Lang_Yes copies it to
    /// ComActivity._nLang.
    /// </summary>
    private int					_nLang = 0;
    /// <summary>
    /// Index of the highlighted language button (0 to 4). It is kept apart from _nLang because the
    /// ENG and USA buttons share language code 1.
    /// </summary>
    private int                 _nLang_btn = 0;

    private List<Button>        btn_unit = new List<Button>();
    private List<List<Sprite>>  list_sp_unit = new List<List<Sprite>>();
    /// <summary>
    /// 0 means meters and 1 means feet; Btn_Lang_Yes turns it into ComActivity.isMeter.
    /// </summary>
    private int                 _nDistUnit = 0;

    private GameObject selectPlayerCount;
    private Text selectPlayerCountText;

    private ComActivity _comActivity;

    /// <summary>
    /// Runs before Start, so the game manager and the attempt sprites exist before Start calls
    /// SetSelectAttempt.
    /// </summary>
    private void Awake() {
        _camera = Resources.Load("Prefab/MainCamera") as GameObject;

        // Btn_Start marks the manager DontDestroyOnLoad, so a manager may already exist when this
        // scene loads again; it is reused rather than duplicated.
        _gameManager = GameObject.FindGameObjectWithTag("TargetGameManager");
        if(_gameManager == null)
        {
            // The prefab is loaded and then replaced by its instance in the same variable, so
            // _gameManager always refers to a scene object after this block.
            _gameManager = Resources.Load("Prefab/TargetGameManager") as GameObject;
            _gameManager = Instantiate(_gameManager);
        }
        _gameManagerScript = _gameManager.GetComponent<TargetGameManager>();

        // Holds only the prefab here; Start swaps it for an instance under the Canvas.
        waitLoading = Resources.Load("Prefab/loading bar") as GameObject;

        Sprite spr;

        // Each entry of sp_btn_attempts is a pair: index 0 is the normal sprite and index 1 is the
        // selected sprite, which is the layout SetSelectAttempt reads.
        List<Sprite> list_spr = new List<Sprite>();
        spr = Resources.Load<Sprite>("UI/attempts number 01");
        list_spr.Add(spr);
        spr = Resources.Load<Sprite>("UI/attempts number 01_02");
        list_spr.Add(spr);
        sp_btn_attempts.Add(list_spr);

        list_spr = new List<Sprite>();
        spr = Resources.Load<Sprite>("UI/attempts number 02");
        list_spr.Add(spr);
        spr = Resources.Load<Sprite>("UI/attempts number 02_02");
        list_spr.Add(spr);
        sp_btn_attempts.Add(list_spr);

        list_spr = new List<Sprite>();
        spr = Resources.Load<Sprite>("UI/attempts number 03");
        list_spr.Add(spr);
        spr = Resources.Load<Sprite>("UI/attempts number 03_02");
        list_spr.Add(spr);
        sp_btn_attempts.Add(list_spr);

        list_spr = new List<Sprite>();
        spr = Resources.Load<Sprite>("UI/attempts number 04");
        list_spr.Add(spr);
        spr = Resources.Load<Sprite>("UI/attempts number 04_02");
        list_spr.Add(spr);
        sp_btn_attempts.Add(list_spr);   
    }

	// Use this for initialization
	void Start () {

        // The loading bar must be instantiated before SetLanguageUI(true), because that method
        // collects this instance's Image as the last of its eight targets.
        waitLoading = Instantiate(waitLoading);
        waitLoading.transform.SetParent(GameObject.Find("Canvas").transform);
        waitLoading.transform.localPosition = Vector3.zero;

        // Reads the saved angle first, so value_option is ready when it is pushed to the sensor
        // further down.
        LoadAngle();
        SetLanguage();
        // The true flag makes SetLanguageUI collect the target images once; later calls with false
        // only swap their sprites.
        SetLanguageUI(true);

        waitLoading.SetActive(false);
        //==============================================================================================
        // Initial Camera Position
        //==============================================================================================
        _camera = Instantiate(_camera);
        // The camera is instantiated from the prefab loaded in Awake and placed at a fixed pose
        // for this screen.
        _camera.transform.position = new Vector3(4.45f, 13.84f, -0.99f);
        _camera.transform.rotation = Quaternion.Euler(new Vector3(-9.589478f, -108.44f, 0.01004028f));

        _soundBaseManager = GameObject.FindGameObjectWithTag("SoundBase").GetComponent<SoundBaseManager>();


        int player_count    = 5;
        player_count        = 4;
        GameObject target;

        string target_string;
        // Buttons are located by scene path, with the player number 1 to 4 formatted into the
        // object name.
        for (int i = 0; i < player_count; ++i)
        {
            target_string = string.Format("/Canvas/Select Ball Bar button {0}P", i + 1);
            target = GameObject.Find(target_string);
            btn_players.Add(target.GetComponent<Button>());
        }

        // Only the first three attempt buttons are looked up, matching the three-way loop in
        // SetSelectAttempt.
        int attempt_count = 3;
        for (int i = 0; i < attempt_count; ++i)
        {
            target_string = string.Format("/Canvas/taget attempts number/attempts number 0{0}", i+1);
            target = GameObject.Find(target_string);
            btn_attempts.Add(target.GetComponent<Button>());
        }

        // Re-applies the player count already stored on the manager, which may carry over from an
        // earlier visit.
        _gameManagerScript.SetPlayerCount(_gameManagerScript.targetScore.playerCount);
	    SetSelectPlayers();

        // Starts with two attempts selected, which SetSelectAttempt shows as index 1 highlighted.
        _gameManagerScript.SetAttempt(2);
        SetSelectAttempt();

        _comActivity = GameObject.Find("ComActivity").GetComponent<ComActivity>();

        // Collects the same four player buttons again into listPlayer. SetCoinPlayer needs this
        // list filled before its first call below.
        for (int i = 0; i < 4; i++) {
            target_string = string.Format("/Canvas/Select Ball Bar button {0}P", i+1);
            target = GameObject.Find(target_string);
            listPlayer.Add(target);
        }

        startButton    = GameObject.Find("/Canvas/Start button");
        fixedCharge    = GameObject.Find("/Canvas/price bar/price bar Text 01").GetComponent<Text>();
        insertCharge   = GameObject.Find("/Canvas/price bar/price bar Text 02").GetComponent<Text>();
        popupBack      = GameObject.Find("/Canvas/popup back");
        popupOption    = GameObject.Find("/Canvas/popup back/option background");
        optCharge      = GameObject.Find("/Canvas/popup back/option background/option button charge info");
        optChargeText  = GameObject.Find("/Canvas/popup back/option background/option button charge info/option button charge info Text").GetComponent<Text>();
        optPwd         = GameObject.Find("/Canvas/popup back/option background/option button password Set info");

        optCal         = GameObject.Find("/Canvas/popup back/option background/option button calculate info");
        optCalText     = GameObject.Find("/Canvas/popup back/option background/option button calculate info/Text").GetComponent<Text>();
        // The calculate and password-set panels start hidden; the option buttons switch among the
        // charge, password and calculate panels later.
        optCal.SetActive(false);

        pwdText2.Add(GameObject.Find("/Canvas/popup back/option background/option button password Set info/password info Text 01").GetComponent<Text>());
        pwdText2.Add(GameObject.Find("/Canvas/popup back/option background/option button password Set info/password info Text 02").GetComponent<Text>());
        pwdText2.Add(GameObject.Find("/Canvas/popup back/option background/option button password Set info/password info Text 03").GetComponent<Text>());
        pwdText2.Add(GameObject.Find("/Canvas/popup back/option background/option button password Set info/password info Text 04").GetComponent<Text>());
        optPwd.SetActive(false);
        popupSave      = GameObject.Find("/Canvas/popup back/option background/exit bar yes");
        popupPwd       = GameObject.Find("/Canvas/popup back/password popup");

        pwdText1.Add(GameObject.Find("/Canvas/popup back/password popup/password button/password button Text 01").GetComponent<Text>());
        pwdText1.Add(GameObject.Find("/Canvas/popup back/password popup/password button/password button Text 02").GetComponent<Text>());
        pwdText1.Add(GameObject.Find("/Canvas/popup back/password popup/password button/password button Text 03").GetComponent<Text>());
        pwdText1.Add(GameObject.Find("/Canvas/popup back/password popup/password button/password button Text 04").GetComponent<Text>());

        // The operator popup is hidden only after all of its children have been found, because
        // GameObject.Find does not see inactive objects.
        popupBack.SetActive(false);

        // Scene decorations and controls not used on this screen are switched off.
        GameObject.Find("/Waterfall").SetActive(false);
        GameObject.Find("/Canvas/option button").SetActive(false);
        GameObject.Find("/Canvas/taget attempts number").SetActive(false);

        GameObject.Find("/Firework").SetActive(false);


        // Seeds the password with "1111" when the lookup returns null, so Btn_Pwd_Yes always has a
        // value to compare against.
        string pwd = PlayerPrefs.GetString(OPTION_PWD, null);
        if (pwd == null)
        {
            PlayerPrefs.SetString(OPTION_PWD, "1111");
        }

        _update         = GameObject.Find("/Canvas/main button-update");
        _update.SetActive(false);
        _updatePopup    = GameObject.Find("/Canvas/popup back 2/update");
        _updatePopup.SetActive(false);


        _sensor = GameObject.FindGameObjectWithTag("Sensor");
        _sensor_script = _sensor.GetComponent<SensorScript>();
        // Applies the saved offset to the sensor straight away, before the option popup is ever
        // opened.
        _sensor_script.mAngle_modify = value_option;
        _option = GameObject.Find("/Canvas/popup back 2/option");
        text_option = GameObject.Find("/Canvas/popup back 2/option/Text").GetComponent<Text>();
        _option.SetActive(false);


        _popupBack         = GameObject.Find("/Canvas/popup back 2");
        _popupBack.SetActive(false);

        // The per-player charge lives in charge.txt under the persistent data path. Its first line
        // is read as the charge.
        chargePath = Application.persistentDataPath + "/charge.txt";

        if (File.Exists(chargePath))
        {
            StreamReader sr = File.OpenText(chargePath);
            strCharge = sr.ReadLine();
            sr.Close();
        }
        else
        {
            // When the file is missing, a default of 1000 is written so later reads find it.
            strCharge = "1000";
            StreamWriter sw = File.CreateText(chargePath);
            sw.WriteLine(strCharge);
            sw.Close();
        }
        // ComActivity._coin mirrors the charge as an integer; Start and SetSelectPlayerCount
        // compare the inserted coins against it.
        ComActivity._coin        = int.Parse(strCharge);
        // Setting the baseline here keeps FixedUpdate from playing the coin sound for coins
        // inserted before this screen opened.
        before_insertCoin   = ComActivity.m_insertCoin;
        SetCoinPlayer();


        // Started by name so it can be stopped by name if needed; it polls every second for as
        // long as the object lives.
        StartCoroutine("CheckUpdate");


        // These must be found before AdAnimation starts, because the coroutine scales them right
        // away.
        objAdText = GameObject.Find("/Canvas/ad/target score 03_02");
        objAdExplosion = GameObject.Find("/Canvas/ad/target score 03_03");
        objAdTitle = GameObject.Find("/Canvas/ad/target score 03_01");

        // With less than one player's charge inserted, play_start is called and the ad runs only
        // on Android; with enough coins the ad always runs.
        if (ComActivity.m_insertCoin < ComActivity._coin)
        {
            MainScript.m_ComActivity.play_start();
            if(Application.platform == RuntimePlatform.Android)
                StartCoroutine("AdAnimation");
        }
        else
        {
            StartCoroutine("AdAnimation");
        }
    }

    /// <summary>
    /// Restarts the ad from its first frame whenever the app regains focus. The string form of
    /// StopCoroutine matches the string form used to start it.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if(focusStatus)
        {
            StopCoroutine("AdAnimation");
            StartCoroutine("AdAnimation");
        }
    }

    /// <summary>
    /// Called every physics step. It keeps the player buttons and labels in sync with the coin
    /// total and plays the coin sound once for each change seen.
    /// </summary>
    void FixedUpdate()
    {
        SetCoinPlayer();
        if (before_insertCoin != ComActivity.m_insertCoin)
        {
            _soundBaseManager.Audio_Coin();
            before_insertCoin   = ComActivity.m_insertCoin;
        }
    }


    private GameObject objAdText;
    private GameObject objAdExplosion;
    private GameObject objAdTitle;
    private int before_insertCoin;

    /// <summary>
    /// Hides the text and explosion, shows the title at full size, waits 1.5 s, then spins the text
    /// ten full turns (3600 degrees) while growing it over 1.5 s. It then pops the explosion and
    /// loops forever, pulsing the title three times, one second per pulse, then resting 10 s, so
    /// each loop lasts about 13 s.
    /// </summary>
    IEnumerator AdAnimation()
    {
        float spinTime = 1.5f;
        float punchTime = 0.2f;
        float toScale = 1.1f;
        int titleCnt = 0;
        objAdText.transform.localScale = new Vector3(0f, 0f, 1f);
        objAdExplosion.transform.localScale = new Vector3(0f, 0f, 1f);
        objAdTitle.transform.localScale = new Vector3(1f, 1f, 1f);

        yield return new WaitForSeconds(1.5f);

        objAdText.transform.localRotation =  Quaternion.Euler(Vector3.zero);
        // Rotation is reset first so the additive spin always ends at the same angle.
        iTween.RotateAdd(objAdText, new Vector3(0, 0, 3600), spinTime);
        iTween.ScaleTo(objAdText, new Vector3(1, 1, 1), spinTime);

        yield return new WaitForSeconds(spinTime);

        objAdExplosion.transform.localScale = new Vector3(1f, 1f, 1f);
        // The punch runs 1.0 s but the coroutine waits only punchTime (0.2 s), so the title pulses
        // begin while the punch is still playing.
        iTween.PunchScale(objAdExplosion, new Vector3(1, 1, 1), punchTime+0.8f);

        yield return new WaitForSeconds(punchTime);

        while(true)
        {
            titleCnt = 3;
            while(titleCnt > 0)
            {
                yield return new WaitForSeconds(0.5f);
                iTween.ScaleTo(objAdTitle, new Vector3(toScale, toScale, toScale), 0.2f);
                yield return new WaitForSeconds(0.5f);
                iTween.ScaleTo(objAdTitle, new Vector3(1f, 1f, 1f), 0.2f);
                titleCnt--;
            }
            yield return new WaitForSeconds(10f);
        }
    }


    /// <summary>
    /// Loads the saved offset, or 0 if none was saved.
    /// </summary>
    private void LoadAngle() {
        value_option = PlayerPrefs.GetFloat("option_angle", 0.0f);
    }


    private void SaveAngle() {
        PlayerPrefs.SetFloat("option_angle", value_option);
    }

    /// <summary>
    /// Reloads the saved angle on every open, so the text shows the stored value. It shows only the
    /// option panel inside the shared backdrop and resets the sleep timer.
    /// </summary>
    public void Btn_Option_On() {
        _soundBaseManager.Audio_Btn_Click();

        LoadAngle();

        text_option.text = string.Format("{0:0.0}", value_option);
        _popupBack.SetActive(true);
        _updatePopup.SetActive(false);
        _lang.SetActive(false);
        _option.SetActive(true);

        _comActivity.reset_sleep();
    }


    /// <summary>
    /// Closing always applies the edited offset to the sensor and saves it; this popup has no
    /// cancel path.
    /// </summary>
    public void Btn_Option_Off() {
        _soundBaseManager.Audio_Btn_Click();

        _sensor_script.mAngle_modify = value_option;
        SaveAngle();
        _popupBack.SetActive(false);
    }


    /// <summary>
    /// Decreases by 0.1 only while above -4.9. For example, -4.8 steps to about -4.9, then to about
    /// -5.0, and stops there. The text is shown with one decimal.
    /// </summary>
    public void Btn_Option_Prev() {
        _soundBaseManager.Audio_Btn_Click();

        if (value_option > -4.9f)
        {
            value_option -= 0.1f;
            text_option.text = string.Format("{0:0.0}", value_option);
        }
    }


    /// <summary>
    /// The mirror of Btn_Option_Prev: it increases by 0.1 only while below 4.9, so it stops near
    /// 5.0.
    /// </summary>
    public void Btn_Option_Next() {
        _soundBaseManager.Audio_Btn_Click();

        if (value_option < 4.9f)
        {
            value_option += 0.1f;
            text_option.text = string.Format("{0:0.0}", value_option);
        }
    }


    /**
*   Language.
*/
    private void SetLanguage()
    {
        // A language code of -1 hides the language button. The button and sprite lists then stay
        // empty, which is why this popup cannot be opened in that case.
        if (-1 == ComActivity._nLang)
        {
            GameObject.Find("/Canvas/main button-language").SetActive(false);
        }
        else
        {
            // Copies the active language as the starting pending choice.
            _nLang = ComActivity._nLang;

            GameObject target;

            // Btn - 1.
            target = GameObject.Find("/Canvas/popup back 2/language bar/language kor");
            btn_lang.Add(target.GetComponent<Button>());
            // Btn - 2.
            target = GameObject.Find("/Canvas/popup back 2/language bar/language eng");
            btn_lang.Add(target.GetComponent<Button>());
            // Btn - 3.
            target = GameObject.Find("/Canvas/popup back 2/language bar/language usa");
            btn_lang.Add(target.GetComponent<Button>());
            // Btn - 4.
            target = GameObject.Find("/Canvas/popup back 2/language bar/language chn");
            btn_lang.Add(target.GetComponent<Button>());
            // Btn - 5.
            target = GameObject.Find("/Canvas/popup back 2/language bar/language jpn");
            btn_lang.Add(target.GetComponent<Button>());


            // Sprite pairs are loaded in the same order as btn_lang, index 0 normal and index 1
            // selected, so SetLanguageButton can use one index for both lists.
            string[] lang_names = { "kor", "eng", "usa", "chn", "jpn" };
            List<Sprite> list_spr;
            for (int i = 0; i < lang_names.Length; ++i)
            {
                list_spr = new List<Sprite>();
                list_spr.Add(Resources.Load<Sprite>("UI/language " + lang_names[i] + " 01"));
                list_spr.Add(Resources.Load<Sprite>("UI/language " + lang_names[i] + " 02"));
                list_sp_lang.Add(list_spr);
            }


            // Sets the pending unit from the current global setting; Btn_Lang later overwrites it
            // from PlayerPrefs when the popup opens.
            if (ComActivity.isMeter) {
                _nDistUnit = 0;
            } else {
                _nDistUnit = 1;
            }

            target = GameObject.Find("/Canvas/popup back 2/language bar/option meter");
            btn_unit.Add(target.GetComponent<Button>());
            target = GameObject.Find("/Canvas/popup back 2/language bar/option feet");
            btn_unit.Add(target.GetComponent<Button>());

            string[] unit_names = { "meter", "feet" };
            for (int i = 0; i < unit_names.Length; ++i)
            {
                list_spr = new List<Sprite>();
                list_spr.Add(Resources.Load<Sprite>("UI/option " + unit_names[i] + "_01"));
                list_spr.Add(Resources.Load<Sprite>("UI/option " + unit_names[i] + "_02"));
                list_sp_unit.Add(list_spr);
            }
        }

        // Assigned in both branches because the option and update popups call _lang.SetActive even
        // when language selection is disabled.
        _lang = GameObject.Find("/Canvas/popup back 2/language bar");
        _lang.SetActive(false);
    }


    /// <summary>
    /// Stores the choice and highlights it: the chosen button gets its selected sprite ([1]) and
    /// the other button gets its normal sprite ([0]).
    /// </summary>
    private void SetDistUnitButton(int unit)
    {
        _nDistUnit = unit;
        if (0 == _nDistUnit)
        {
            btn_unit[0].image.sprite = list_sp_unit[0][1];
            btn_unit[1].image.sprite = list_sp_unit[1][0];
        }
        else
        {
            btn_unit[0].image.sprite = list_sp_unit[0][0];
            btn_unit[1].image.sprite = list_sp_unit[1][1];
        }
    }


    /// <summary>
    /// Highlights exactly one of the five language buttons and resets the others. The index must be
    /// 0 to 4.
    /// </summary>
    private void SetLanguageButton(int index)
    {
        _nLang_btn = index;

        for (int i = 0; i < 5; ++i)
        {
            if (index == i)
            {
                btn_lang[i].image.sprite = list_sp_lang[i][1];
            }
            else
            {
                btn_lang[i].image.sprite = list_sp_lang[i][0];
            }
        }
    }


    /// <summary>
    /// Opening the popup reloads the committed language, button index and unit from PlayerPrefs,
    /// which discards any edits left over from a popup closed with No.
    /// </summary>
    public void Btn_Lang()
    {
        _soundBaseManager.Audio_Btn_Click();

        _nLang = PlayerPrefs.GetInt("language", 0);
        _nLang_btn = PlayerPrefs.GetInt("language_btn", 0);
        SetLanguageButton(_nLang_btn);

        _nDistUnit = PlayerPrefs.GetInt("dist_unit", 0);
        SetDistUnitButton(_nDistUnit);

        _popupBack.SetActive(true);
        _updatePopup.SetActive(false);
        _lang.SetActive(true);
        _option.SetActive(false);
    }

    public void Btn_Lang_KOR()
    {
        _soundBaseManager.Audio_Btn_Click();

        _nLang = 0;
        SetLanguageButton(0);
    }

    public void Btn_Lang_ENG()
    {
        _soundBaseManager.Audio_Btn_Click();

        _nLang = 1;
        SetLanguageButton(1);
    }

    /// <summary>
    /// USA uses the same language code as ENG (1) but highlights its own button, index 2.
    /// </summary>
    public void Btn_Lang_USA()
    {
        _soundBaseManager.Audio_Btn_Click();

        _nLang = 1;
        SetLanguageButton(2);
    }

    public void Btn_Lang_CHN()
    {
        _soundBaseManager.Audio_Btn_Click();

        _nLang = 2;
        SetLanguageButton(3);
    }

    public void Btn_Lang_JPN()
    {
        _soundBaseManager.Audio_Btn_Click();

        _nLang = 3;
        SetLanguageButton(4);
    }

    public void Btn_Lang_m()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetDistUnitButton(0);
    }

    public void Btn_Lang_ft()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetDistUnitButton(1);
    }

    /// <summary>
    /// Commits the pending choices. The UI sprites are reloaded only when the language code
    /// actually changed, while the button index and the unit are always saved.
    /// </summary>
    public void Btn_Lang_Yes()
    {
        // language-
        if (_nLang != ComActivity._nLang)
        {
            ComActivity._nLang = _nLang;
            PlayerPrefs.SetInt("language", _nLang);

            // False reuses the image list gathered at startup and only swaps the sprites to the
            // new language folder.
            SetLanguageUI(false);
        }

        // Saved separately so that reopening the popup highlights USA rather than ENG, even though
        // both store language code 1.
        PlayerPrefs.SetInt("language_btn", _nLang_btn);


        // Dist unit.
        if (0 == _nDistUnit) {
            ComActivity.isMeter = true;
        }
        else {
            ComActivity.isMeter = false;
        }
        PlayerPrefs.SetInt("dist_unit", _nDistUnit);

        _soundBaseManager.Audio_Btn_Click();
        _popupBack.SetActive(false);
    }


    /// <summary>
    /// Closes without saving; the pending fields are overwritten the next time Btn_Lang opens the
    /// popup.
    /// </summary>
    public void Btn_Lang_No()
    {
        _soundBaseManager.Audio_Btn_Click();
        _popupBack.SetActive(false);
    }

    /// <summary>
    /// Derives the player count by integer division of inserted coins by the charge. For example,
    /// 3500 coins at 1000 per player gives 3, so only the 3P button shows, the manager gets 3, and
    /// Start is enabled. 500 coins gives 0, which hides every player button and the Start button.
    /// </summary>
    private void SetCoinPlayer()
    {
        int nPlayer = ComActivity.m_insertCoin / int.Parse(strCharge);

        // Cases 1 to 3 each show just the one button matching the count; counts of 4 or more all
        // show the 4P button.
        switch (nPlayer)
        {
            case 0:
                listPlayer[0].SetActive(false);
                listPlayer[1].SetActive(false);
                listPlayer[2].SetActive(false);
                listPlayer[3].SetActive(false);
                break;
            case 1:
                listPlayer[0].SetActive(true);
                listPlayer[1].SetActive(false);
                listPlayer[2].SetActive(false);
                listPlayer[3].SetActive(false);
                break;
            case 2:
                listPlayer[0].SetActive(false);
                listPlayer[1].SetActive(true);
                listPlayer[2].SetActive(false);
                listPlayer[3].SetActive(false);
                break;
            case 3:
                listPlayer[0].SetActive(false);
                listPlayer[1].SetActive(false);
                listPlayer[2].SetActive(true);
                listPlayer[3].SetActive(false);
                break;
            default:
                if(nPlayer >= 4)
                {
                    listPlayer[0].SetActive(false);
                    listPlayer[1].SetActive(false);
                    listPlayer[2].SetActive(false);
                    listPlayer[3].SetActive(true);
                }
                break;
        }

        // The count passed to the manager is clamped to 4, so 9000 coins at 1000 per player still
        // gives four players.
        if(nPlayer < 5)
        {
            _gameManagerScript.SetPlayerCount(nPlayer);
        }
        else
        {
            _gameManagerScript.SetPlayerCount(4);
        }

        if (nPlayer == 0)
            startButton.SetActive(false);
        else
            startButton.SetActive(true);

        // The labels are rebuilt on every call, so changes to the charge or the coin total show up
        // within one physics step.
        fixedCharge.text    = _strFixedCharge + "" + strCharge + "원";
        insertCharge.text   = ComActivity.m_insertCoin.ToString();
    }

    /// <summary>
    /// Shows the player count label only when the inserted coins reach at least one player's charge
    /// (ComActivity._coin), and hides it otherwise.
    /// </summary>
    private void SetSelectPlayerCount()
    {
        if (ComActivity.m_insertCoin >= ComActivity._coin)
        {
            selectPlayerCountText.text = string.Format("{0} 명", _gameManagerScript.targetScore.playerCount);
            selectPlayerCount.SetActive(true);
        }
        else
            selectPlayerCount.SetActive(false);
    }

    /// <summary>
    /// Polls check_update once a second. The update button follows the result, and when no update
    /// is reported the update popup is also forced shut.
    /// </summary>
    private IEnumerator CheckUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            bool bUpdate = MainScript.m_ComActivity.check_update();
            _update.SetActive(bUpdate);
            if (false == bUpdate)
            {
                _updatePopup.SetActive(bUpdate);
            }
        }
    }

    /// <summary>
    /// Shows only the update popup inside the shared backdrop; the language and option panels are
    /// hidden so a single panel is visible.
    /// </summary>
    public void Btn_Update()
    {
        _soundBaseManager.Audio_Btn_Click();

        _popupBack.SetActive(true);
        _updatePopup.SetActive(true);
        _lang.SetActive(false);
        _option.SetActive(false);
    }

    /// <summary>
    /// The backdrop is closed before go_update is called.
    /// </summary>
    public void Btn_Update_Yes()
    {
        _soundBaseManager.Audio_Btn_Click();

        _popupBack.SetActive(false);
        MainScript.m_ComActivity.go_update();
    }

    public void Btn_Update_No()
    {
        _soundBaseManager.Audio_Btn_Click();
        _popupBack.SetActive(false);
    }


    private List<Image>     list_lang_base_object   = new List<Image>();
    private List<Button>    list_lang_button_object = new List<Button>();

    /// <summary>
    /// Language 1, 2 and 3 select the UI_ENG, UI_CHN and UI_JPN folders; code 0 and any other value
    /// use the default UI folder.
    /// </summary>
    private void SetLanguageUI(bool bStart)
    {
        string folder = "UI/";

        switch (ComActivity._nLang) {
            case 1: // Eng.
                folder = "UI_ENG/";
                break;
            case 2: // China.
                folder = "UI_CHN/";
                break;
            case 3: // Jpn.
                folder = "UI_JPN/";
                break;
        }

        // Gathers the eight target images once, at startup. Their order must match the order of
        // file_path below, since sprites are assigned by index.
        if (bStart)
        {
            list_lang_base_object.Add(GameObject.Find("/Canvas/Bar-02").GetComponent<Image>());
            list_lang_base_object.Add(GameObject.Find("/Canvas/taget attempts number").GetComponent<Image>());
            list_lang_base_object.Add(GameObject.Find("/Canvas/Start button").GetComponent<Image>());
            list_lang_base_object.Add(GameObject.Find("/Canvas/Select Ball Bar button 1P").GetComponent<Image>());
            list_lang_base_object.Add(GameObject.Find("/Canvas/Select Ball Bar button 2P").GetComponent<Image>());
            list_lang_base_object.Add(GameObject.Find("/Canvas/Select Ball Bar button 3P").GetComponent<Image>());
            list_lang_base_object.Add(GameObject.Find("/Canvas/Select Ball Bar button 4P").GetComponent<Image>());
            list_lang_base_object.Add(waitLoading.GetComponent<Image>());
        }

        // With language selection disabled, the images are still collected but keep their scene
        // sprites.
        if (-1 == ComActivity._nLang)
        {
            return;
        }

        // Eight paths in the same order as list_lang_base_object: two base images, the Start
        // button, the four player buttons, and the loading bar.
        List<string> file_path = new List<string>();
        List<Sprite> list_sp = new List<Sprite>();

        // Base Object.
        file_path.Add(folder + "bar-TARGET");
        file_path.Add(folder + "attempts number");


        // Button Objects.
        file_path.Add(folder + "Start button 03");
        file_path.Add(folder + "Select Player 1p");
        file_path.Add(folder + "Select Player 2p");
        file_path.Add(folder + "Select Player 3p");
        file_path.Add(folder + "Select Player 4p");
        file_path.Add(folder + "loading bar");


        for (int i = 0; i < file_path.Count; ++i)
        {
            list_sp.Add(Resources.Load<Sprite>(file_path[i]));
        }

        // Pairs each image with the sprite at the same index, so adding a target means adding its
        // path at the matching position.
        for (int i = 0; i < list_lang_base_object.Count; ++i)
        {
            list_lang_base_object[i].sprite = list_sp[i];
        }
    }

    /// <summary>
    /// Forces a garbage collection and shows the loading bar just before a scene load.
    /// </summary>
    private void SetWaitLoading()
    {
        System.GC.Collect();
        waitLoading.SetActive(true);
    }

    private void SetSelectPlayers()
    {
    }

    /// <summary>
    /// The manager stores attempts as 1 to 3, so subtracting 1 gives the button index. For example,
    /// attempt 2 highlights button 1 and resets buttons 0 and 2.
    /// </summary>
    private void SetSelectAttempt()
    {
        int selectedIndex = _gameManagerScript.targetScore.attempt - 1;

        for (int i = 0; i < 3; ++i)
        {
            if (i == selectedIndex)
            {
                btn_attempts[i].image.sprite = sp_btn_attempts[i][1];
            }
            else
            {
                btn_attempts[i].image.sprite = sp_btn_attempts[i][0];
            }
        }
    }

    /// <summary>
    /// Refills the manager's game_lie list with four values: even positions get a value between 1
    /// and 3, odd positions get a value between -3 and -1.
    /// </summary>
    private void SetRandomLie()
    {
        _gameManagerScript.game_lie.Clear();

        for (int i = 0; i < 4; ++i)
        {
            if (i % 2 == 0)
            {
                // Rounds to one decimal place by dividing by 0.1, rounding, and multiplying back.
                // For example, 2.347 becomes 23.47, then 23, then about 2.3.
                _gameManagerScript.game_lie.Add(Mathf.Round(Random.Range(1f, 3f) / 0.1f) * 0.1f);
            }
            else
            {
                _gameManagerScript.game_lie.Add(Mathf.Round(Random.Range(-3f, -1f) / 0.1f) * 0.1f);
            }
        }
    }

    /// <summary>
    /// The game manager is destroyed so it does not survive into the selection scene. The base
    /// scene is loaded first and the selection scene is added on top.
    /// </summary>
    public void Btn_Exit()
    {
        _soundBaseManager.Audio_Btn_Click();
        SetWaitLoading();

        Destroy(_gameManager);

        Application.LoadLevel("Putting PRACTICE _no weed&Mtree");
        Application.LoadLevelAdditive("GameSelect_Putting");
    }
    
    /// <summary>
    /// Deducts the cost of the current players from the inserted coins. For example, 3 players at
    /// 1000 each removes 3000, and any surplus stays for the next game.
    /// </summary>
    public void Btn_Start()
    {
        _soundBaseManager.Audio_Btn_Click();

        int useCoin = _gameManagerScript.targetScore.playerCount * int.Parse(strCharge);
        ComActivity.m_insertCoin -= useCoin;

        SetRandomLie();
        SetWaitLoading();
        // The manager is kept across the scene loads so the play scene can read its player count,
        // attempts and game_lie values.
        DontDestroyOnLoad(_gameManager);
        Application.LoadLevel("Putting PRACTICE _no weed&Mtree");
        Application.LoadLevelAdditive("GamePlay_PuttingTarget");
    }


    /// <summary>
    /// Sets the manager's player count directly, in addition to the count SetCoinPlayer derives
    /// from coins on each physics step.
    /// </summary>
    public void Btn_Player_Count_1()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetPlayerCount(1);
        SetSelectPlayers();
    }

    public void Btn_Player_Count_2()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetPlayerCount(2);
        SetSelectPlayers();
    }

    public void Btn_Player_Count_3()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetPlayerCount(3);
        SetSelectPlayers();
    }

    public void Btn_Player_Count_4()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetPlayerCount(4);
        SetSelectPlayers();
    }

    /// <summary>
    /// Each attempt button stores its number on the manager and then refreshes the highlight.
    /// </summary>
    public void Btn_Attempt_Count_1()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetAttempt(1);
        SetSelectAttempt();
    }

    public void Btn_Attempt_Count_2()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetAttempt(2);
        SetSelectAttempt();
    }

    public void Btn_Attempt_Count_3()
    {
        _soundBaseManager.Audio_Btn_Click();

        _gameManagerScript.SetAttempt(3);
        SetSelectAttempt();
    }

    /// <summary>
    /// Opens the operator entry: it clears the masked slots and typed digits, then shows the
    /// password popup with the option panel hidden.
    /// </summary>
    public void Btn_Option()
    {
        _soundBaseManager.Audio_Btn_Click();

        for(int i = 0; i < pwdText1.Count; i++)
        {
            pwdText1[i].text = string.Empty;
        }

        strPwd = string.Empty;
        popupBack.SetActive(true);
        popupOption.SetActive(false);
        popupPwd.SetActive(true);
        popupSave.SetActive(true);
    }

    /// <summary>
    /// On a match it opens the charge panel; on a mismatch it clears the entry so the user can
    /// retype.
    /// </summary>
    public void Btn_Pwd_Yes()
    {
        _soundBaseManager.Audio_Btn_Click();

        // Compared with plain string equality against whatever SetKey has accumulated, so the
        // entry must match the stored digits exactly.
        string pwd = PlayerPrefs.GetString(OPTION_PWD, null);
        if(pwd == strPwd)
        {

            // The charge is re-read from the file so the panel shows the saved value, falling back
            // to 1000 if the file has gone.
            if (File.Exists(chargePath))
            {
                StreamReader sr = File.OpenText(chargePath);
                strCharge = sr.ReadLine();
                sr.Close();
            }
            else
            {
                strCharge = "1000";
            }
            optChargeText.text = strCharge;
            popupPwd.SetActive(false);
            popupOption.SetActive(true);
            optCharge.SetActive(true);
            optPwd.SetActive(false);
            optCal.SetActive(false);
            // keyType 1 makes later key presses show plain digits; optionType 0 means the charge
            // will be committed when Yes is pressed.
            keyType = 1;
            optionType = 0;
        }
        else
        {
            // A failed entry resets both the digits and the masked slots, and keeps masked mode.
            strPwd = string.Empty;
            for (int i = 0; i < pwdText1.Count; i++)
            {
                pwdText1[i].text = string.Empty;
            }
            keyType = 0;
        }
    }

    public void Btn_Pwd_No()
    {
        _soundBaseManager.Audio_Btn_Click();

        popupBack.SetActive(false);

    }


    /// <summary>
    /// Commits the panel picked by optionType. The popup stays open afterwards, and keyType returns
    /// to masked mode.
    /// </summary>
    public void Btn_Option_Yes()
    {
        _soundBaseManager.Audio_Btn_Click();

        switch(optionType)
        {
            // Rewrites charge.txt with the edited value and updates ComActivity._coin, so
            // SetCoinPlayer uses the new charge on the next physics step.
            case 0:
                strCharge = optChargeText.text;
                StreamWriter sw = File.CreateText(chargePath);
                sw.WriteLine(strCharge);
                sw.Close();
                ComActivity._coin = int.Parse(strCharge);
                break;
            case 1:
                // Saves whatever SetKey built in strPwd, which holds between 0 and 4 digits, as
                // the new password.
                PlayerPrefs.SetString(OPTION_PWD, strPwd);
                break;
            case 2:
                break;
        }
        keyType = 0;
    }

    public void Btn_Option_No()
    {
        _soundBaseManager.Audio_Btn_Click();

        popupBack.SetActive(false);
        keyType = 0;
    }

    /// <summary>
    /// Switches to the charge panel and shows the current charge. The save button is shown because
    /// this panel commits on Yes.
    /// </summary>
    public void Btn_Option_Charge()
    {
        _soundBaseManager.Audio_Btn_Click();

        optionType = 0;
        optChargeText.text = strCharge;
        optCharge.SetActive(true);
        optPwd.SetActive(false);
        optCal.SetActive(false);
        popupSave.SetActive(true);
    }

    /// <summary>
    /// The arrows cycle through 1000, 2000, 3000, 4000, 5000 and 10000. Left from 10000 goes to
    /// 5000, and from 2000 to 5000 it steps down 1000. At 1000 the value stays unchanged.
    /// </summary>
    public void Btn_Option_Charge_Left()
    {
        _soundBaseManager.Audio_Btn_Click();

        int value = int.Parse(optChargeText.text);

        if (value > 1000 && value <= 5000)
        {
            value -= 1000;
            if (value < 1000)
                value = 1000;
        }
        else if (value == 10000)
            value -= 5000;
        
        optChargeText.text = value.ToString();
    }

    /// <summary>
    /// Below 5000 it steps up 1000, and from 5000 it jumps to 10000. At 10000 the value stays
    /// unchanged. For example, 4000 becomes 5000 and then 10000.
    /// </summary>
    public void Btn_Option_Charge_Right()
    {
        _soundBaseManager.Audio_Btn_Click();

        int value = int.Parse(optChargeText.text);

        if (value < 5000)
        {
            value += 1000;
        }
        else if (value == 5000)
            value += 5000;

        optChargeText.text = value.ToString();
    }

    /// <summary>
    /// Loads the stored password into strPwd so the key pad edits it in place, shows its digits in
    /// the set panel, and switches to plain-digit mode.
    /// </summary>
    public void Btn_Option_Pwd()
    {
        _soundBaseManager.Audio_Btn_Click();

        optionType = 1;
        // A null result skips the display update, leaving strPwd null for later key presses.
        strPwd = PlayerPrefs.GetString(OPTION_PWD, null);
        if (strPwd == null)
        {
        }
        else
        {
            for (int i = 0; i < pwdText2.Count; i++)
            {
                if (i < strPwd.Length)
                {
                    pwdText2[i].text = strPwd[i].ToString();
                }
                else
                {
                    pwdText2[i].text = string.Empty;
                }
            }
        }

        optCharge.SetActive(false);
        optPwd.SetActive(true);
        optCal.SetActive(false);
        popupSave.SetActive(true);
        keyType = 1;
    }

    /// <summary>
    /// Shows the stored counter (OPTION_CAL, default 0). The save button is hidden because
    /// Btn_Option_Yes commits nothing for optionType 2.
    /// </summary>
    public void Btn_Option_Cal()
    {
        _soundBaseManager.Audio_Btn_Click();

        optionType = 2;
        int cal = PlayerPrefs.GetInt(OPTION_CAL, 0);
        optCalText.text = cal.ToString();
        optCharge.SetActive(false);
        optPwd.SetActive(false);
        optCal.SetActive(true);
        popupSave.SetActive(false);
    }

    /// <summary>
    /// Resets the counter to 0 and reads it back, so the label shows the value that was actually
    /// stored.
    /// </summary>
    public void Btn_Option_Cal_Clear()
    {
        _soundBaseManager.Audio_Btn_Click();

        PlayerPrefs.SetInt(OPTION_CAL, 0);
        int cal = PlayerPrefs.GetInt(OPTION_CAL, 0);
        optCalText.text = cal.ToString();
    }

    /// <summary>
    /// A key of -1 deletes the last digit when one exists; any other key appends its digits while
    /// fewer than four are held. For example, typing 1, 2, 3, 4, 5 leaves "1234", and one delete
    /// leaves "123". The display is then redrawn in the mode set by keyType.
    /// </summary>
    private void SetKey(int key)
    {
        if(key == -1)
        {
            if(strPwd.Length > 0 && strPwd.Length < 5)
            {
                strPwd = strPwd.Remove(strPwd.Length-1);
            }
        }
        else
        {
            if(strPwd.Length < 4)
            {
                strPwd += key.ToString();
            }
        }

        // Masked mode shows one star for each digit typed; the remaining slots are blanked.
        if (keyType == 0)
        {
            for (int i = 0; i < pwdText1.Count; i++)
            {
                if (i < strPwd.Length)
                {
                    pwdText1[i].text = "*";
                }
                else
                {
                    pwdText1[i].text = string.Empty;
                }
            }
        }
        else
        {
            for (int i = 0; i < pwdText2.Count; i++)
            {
                if (i < strPwd.Length)
                {
                    pwdText2[i].text = strPwd[i].ToString();
                }
                else
                {
                    pwdText2[i].text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Each digit button plays the click sound and passes its own value to SetKey; Btn_key_del
    /// passes -1 to delete.
    /// </summary>
    public void Btn_key_0()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(0);
    }

    public void Btn_key_1()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(1);
    }

    public void Btn_key_2()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(2);
    }

    public void Btn_key_3()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(3);
    }

    public void Btn_key_4()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(4);
    }

    public void Btn_key_5()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(5);
    }

    public void Btn_key_6()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(6);
    }

    public void Btn_key_7()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(7);
    }

    public void Btn_key_8()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(8);
    }

    public void Btn_key_9()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(9);
    }

    public void Btn_key_del()
    {
        _soundBaseManager.Audio_Btn_Click();

        SetKey(-1);
    }
}
