/*
 * Runs a putting practice scene. Awake loads prefabs, and Start instantiates them, wires the ball
 * controller to the sensor, camera, hole and this manager, and caches UI texts. The player sets
 * hole distance (1 to 20), green speed (-5 to +5) and lie slope and side angle; each change moves
 * or rotates the green through the ball controller and refreshes the distance, adjusted distance
 * and grid. The ball controller calls StartCheck, HoleInCheck, StopCheck1, StopCheck and
 * AddHistory during a shot. The last three shots are shown as text, and up to ten markers are
 * drawn on a target board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PracticePlayManager2 : MonoBehaviour {

    /// <summary>
    /// Holds the loading-bar prefab until Start replaces it with the instance placed under the
    /// Canvas.
    /// </summary>
    GameObject waitLoading;

    GameObject _sensor;
    GameObject _camera;
    GameObject _hole_up;
    GameObject _shot_position;
    GameObject _ball;
    BallCtrl _ball_scpt;
    /// <summary>
    /// This is the ball's own Transform reference, so it follows the ball rather than keeping its
    /// first pose.
    /// </summary>
    Transform _ball_default_transform;
    GameObject _green;
    /// <summary>
    /// Captured in Start before any lie change so that Btn_lie_reset can restore the green exactly.
    /// </summary>
    Vector3 _green_default_position;
    Vector3 _green_default_rotation;
    GameObject _flag;


    Text text_distance;
    Text text_green;

    /// <summary>
    /// Starts at 20, but Start calls InitOption(-15), so the first shown distance is 5.
    /// </summary>
    public int value_distance = 20;
    /// <summary>
    /// Index 0 to 10 into the green speed table in SetGreen. The start value 5 is the neutral 0
    /// entry.
    /// </summary>
    int value_green = 5;

    Text text_goal_dist;
    GameObject obj_goal;
    Text text_goal_dist2;
    Text text_goal_remain_dist;

    Text text_ground_line_angle;
    Text text_move_dist;
    Text text_remain_dist;

    Text text_adjust_dist;
    float value_adjust_distance;

    Text text_sensor_dist;
    Text text_current_dist;
    Text text_current_angle;

    Text text_pre_dist;
    Text text_pre_angle;

    Text text_prepre_dist;
    Text text_prepre_angle;

    /// <summary>
    /// Past shots as History values, newest last, trimmed to at most 15 entries.
    /// </summary>
    ArrayList arrBallHistory = new ArrayList();
    /// <summary>
    /// Three TextHistory rows in display order; row 0 shows the newest shot.
    /// </summary>
    ArrayList arrBallTextHistory = new ArrayList();
    /// <summary>
    /// Pool of ten target markers created in Start, reused by AddTargetBall.
    /// </summary>
    ArrayList arrTargetBall = new ArrayList();
    /// <summary>
    /// Entry 0 marks the newest shot on the board and entry 1 marks older shots.
    /// </summary>
    List<Sprite> sp_target_ball = new List<Sprite>();

    GameObject targetBoard;
    /// <summary>
    /// Holds the marker prefab from Awake until Start has cloned the pool. After that,
    /// AddTargetBall reuses it for the marker being placed.
    /// </summary>
    GameObject targetBall;
    /// <summary>
    /// Next pool slot to fill; it stops at 9 once all ten markers are used.
    /// </summary>
    int indexBall = 0;
    /// <summary>
    /// Once the pool is full, this cycles 0 to 8 through the marker that takes over the previous
    /// newest position.
    /// </summary>
    int oldIndexBall = 0;


    GameObject target_green;

    GameObject control_green;
    GameObject exit_button;
    GameObject lie_control_bar;
    GameObject practice_score;
    GameObject control_distance;
    GameObject slope_bar;

    /// <summary>
    /// Slope angle in degrees derived from lieHeight over value_distance. It is also the green's
    /// current X rotation away from its default.
    /// </summary>
    float lieAngle = 0;
    /// <summary>
    /// Displayed side angle, changed by 0.5 per press. Its sign is opposite to the Y rotation
    /// applied to the green.
    /// </summary>
    float lieSideAngle = 0;
    /// <summary>
    /// Height offset of the hole, changed by 0.01 per press.
    /// </summary>
    float lieHeight = 0;
    float lieSideUnit = 0.5f;
    float lieUpDownUnit = 0.01f;

    GameObject _grid;
    GridRenderer _gridScript;

    GameObject _sound;
    SoundManager _soundManager;

    /// <summary>
    /// True when the ready object was inactive last fixed step. AudioCheck uses it to spot the
    /// change from active to inactive.
    /// </summary>
    bool checkReady;

    bool isFirst = true;

    SoundBaseManager _soundBaseManager;

    void Awake()
    {
        _camera = Resources.Load("Prefab/MainCamera") as GameObject;
        _flag = Resources.Load("Prefab/Flag") as GameObject;
        _ball = Resources.Load("Prefab/ball-w") as GameObject;
        targetBall = Resources.Load("Prefab/TargetBall") as GameObject;
        _grid = Resources.Load("Prefab/GridRenderer") as GameObject;
        _sound = Resources.Load("Prefab/SoundManager") as GameObject;

        waitLoading = Resources.Load("Prefab/loading bar") as GameObject;
    }

	void Start () {

        // The loading bar must exist before SetLanguageUI, which swaps its sprite. It is hidden
        // right after.
        waitLoading = Instantiate(waitLoading);
        waitLoading.transform.SetParent(GameObject.Find("Canvas").transform);
        waitLoading.transform.localPosition = Vector3.zero;

        SetLanguageUI();

        waitLoading.SetActive(false);

        _hole_up = GameObject.Find("02_HOLE_CUP");
        _shot_position = GameObject.Find("04_TEE_SHOT_POS");
        _sensor = GameObject.FindGameObjectWithTag("Sensor");

        _camera = Instantiate(_camera);
        _ball = Instantiate(_ball);
        _flag = Instantiate(_flag);
        _grid = Instantiate(_grid);
        _soundManager = Instantiate(_sound).GetComponent<SoundManager>();
        _soundBaseManager = GameObject.FindGameObjectWithTag("SoundBase").GetComponent<SoundBaseManager>();
        
        // Ten markers are created hidden up front, so AddTargetBall never instantiates during
        // play.
        for (int i = 0; i < 10; i++)
        {
            GameObject newBall = Instantiate(targetBall);
            newBall.SetActive(false);
            arrTargetBall.Add(newBall);
        }

        Sprite sp = Resources.Load<Sprite>("UI/ball 01");
        sp_target_ball.Add(sp);
        sp = Resources.Load<Sprite>("UI/ball 02");
        sp_target_ball.Add(sp);

        _ball_default_transform = _ball.transform;
        _ball_scpt = _ball.GetComponent<BallCtrl>();

        _ball_scpt._sensor = _sensor;
        _ball_scpt.cameraCtrl = _camera.GetComponent<CameraCtrl>();

        _ball_scpt._hole_up = _hole_up.transform;
        _ball_scpt._shot_position = _shot_position.transform;
        _ball_scpt.scpSensor = _sensor.GetComponent<SensorScript>();

        // The ball controller keeps this reference to call back the shot hooks and AddHistory.
        _ball_scpt._practicePlayManager = this.GetComponent<PracticePlayManager2>();

        _ball_scpt.SetHoleUpPosition();
        _ball_scpt._gameType = BallCtrl.GameType.Practice;

        _ball_scpt._ready = GameObject.Find("/Canvas/ball ready");

        // Runs after every field above is assigned, since the controller's setup may read any of
        // them.
        _ball_scpt.Init();

        _green = GameObject.Find("Green");
        _green_default_position = _green.transform.position;
        _green_default_rotation = _green.transform.rotation.eulerAngles;

        _gridScript = _grid.GetComponent<GridRenderer>();

        GameObject obj = GameObject.Find("/Canvas/control distance/control distance txt");
        text_distance = obj.transform.GetComponent<Text>();

        obj = GameObject.Find("/Canvas/control Green/control Green Text ");
        text_green = obj.transform.GetComponent<Text>();

        obj = GameObject.Find("/Canvas/Information bar 01/Text 03");
        text_move_dist = obj.transform.GetComponent<Text>();

        obj = GameObject.Find("/Canvas/Information bar 01/Text 02");
        text_remain_dist = obj.transform.GetComponent<Text>();

        obj = GameObject.Find("/Canvas/Information bar 01/Text 01");
        text_ground_line_angle = obj.transform.GetComponent<Text>();


        obj = GameObject.Find("/Canvas/slope Bar/Text 01");
        text_goal_dist = obj.transform.GetComponent<Text>();

        obj = GameObject.Find("/Canvas/slope Bar/Text 02");
        text_goal_remain_dist = obj.transform.GetComponent<Text>();

        obj = GameObject.Find("/Canvas/slope Bar/Text 03");
        text_adjust_dist = obj.transform.GetComponent<Text>();


        // The sensor distance text is cached and then hidden. Update still writes to it while the
        // ball rolls.
        obj = GameObject.Find("/Canvas/Information bar 01/Text Sensor");
        text_sensor_dist = obj.transform.GetComponent<Text>();
        obj.SetActive(false);


        obj_goal = GameObject.Find("/Canvas/target distance");
        obj = GameObject.Find("/Canvas/target distance/Text");
        text_goal_dist2 = obj.transform.GetComponent<Text>();
        obj_goal.SetActive(false);


        // Rows are built newest first: suffix -01 is the latest shot, -02 the one before, -03 the
        // oldest shown.
        TextHistory row = new TextHistory();
        obj = GameObject.Find("/Canvas/practice score/Text 02-01");
        Text text = obj.transform.GetComponent<Text>();
        row.distance = text;
        obj = GameObject.Find("/Canvas/practice score/Text 01-01");
        text = obj.transform.GetComponent<Text>();
        row.angle = text;
        obj = GameObject.Find("/Canvas/practice score/Text 03-01");
        text = obj.transform.GetComponent<Text>();
        row.remainDistance = text;
        arrBallTextHistory.Add(row);

        row = new TextHistory();
        obj = GameObject.Find("/Canvas/practice score/Text 02-02");
        text = obj.transform.GetComponent<Text>();
        row.distance = text;
        obj = GameObject.Find("/Canvas/practice score/Text 01-02");
        text = obj.transform.GetComponent<Text>();
        row.angle = text;
        obj = GameObject.Find("/Canvas/practice score/Text 03-02");
        text = obj.transform.GetComponent<Text>();
        row.remainDistance = text;
        arrBallTextHistory.Add(row);

        row = new TextHistory();
        obj = GameObject.Find("/Canvas/practice score/Text 02-03");
        text = obj.transform.GetComponent<Text>();
        row.distance = text;
        obj = GameObject.Find("/Canvas/practice score/Text 01-03");
        text = obj.transform.GetComponent<Text>();
        row.angle = text;
        obj = GameObject.Find("/Canvas/practice score/Text 03-03");
        text = obj.transform.GetComponent<Text>();
        row.remainDistance = text;
        arrBallTextHistory.Add(row);


        targetBoard = GameObject.Find("/Canvas/target");
        control_green = GameObject.Find("/Canvas/control Green");
        exit_button = GameObject.Find("/Canvas/Exit button");
        lie_control_bar = GameObject.Find("/Canvas/lie control bar");
        practice_score = GameObject.Find("/Canvas/practice score");
        control_distance = GameObject.Find("/Canvas/control distance");
        slope_bar = GameObject.Find("/Canvas/slope Bar");
        target_green = GameObject.Find("/21_TERRAIN/Green/target 02");
        target_green.SetActive(false);


        // Moves the distance from 20 to 5 and brings the green, speed, texts, grid and music to
        // their starting state.
        InitOption(-15);
    }
	
	
	void Update () {


        text_move_dist.text = string.Format("{0:0.0}m", _ball_scpt.value_move_dist);

        // The sensor text only changes while the ball has started and a nonzero distance came in;
        // otherwise it keeps its last value.
        if (_ball_scpt.bStart && _ball_scpt.scpSensor.mDist != 0)
            text_sensor_dist.text = string.Format("{0:0.0}", _ball_scpt.scpSensor.mDist);

        text_remain_dist.text = string.Format("{0:0.0}m", _ball_scpt.value_remain_dist);


        float slopeValue = _ball_scpt.value_ground_line_angle;
        // The controller reports 1000 when it has no slope reading, so that case is shown as 0.0.
        if (slopeValue == 1000)
            slopeValue = 0;
        text_ground_line_angle.text = string.Format("{0:0.0}", slopeValue);
	}


    /// <summary>
    /// Closest hole distance seen in the current roll, reset to 1000 by StartCheck.
    /// </summary>
    float minDistance = 1000;
    /// <summary>
    /// True until the near-miss sound has played for this shot.
    /// </summary>
    bool bMinDistance = true;
    /// <summary>
    /// A roll that came closer than 0.3 to the hole without dropping counts as a near miss.
    /// </summary>
    float awooDistance = 0.3f;
    void FixedUpdate()
    {
        float distance = _ball_scpt.GetHoleDistance();
        if (distance < 0)
            distance = 0;

        // The flag is hidden when the ball is within 3 units of the hole. It is shown again only
        // when the ball is neither rolling nor stopped.
        if( distance <= 3)
        {
            if (_flag.activeSelf)
                _flag.SetActive(false);
        }            
        else if (!_ball_scpt.bStart && !_ball_scpt.bStop)
        {
            _flag.SetActive(true);
        }

        AudioCheck();
    }

    void SetLanguageUI()
    {
        // Language 0 or below keeps the scene's built-in sprites. Values 1 to 3 pick a resource
        // folder.
        if (ComActivity._nLang < 1)
            return;

        string languageFolder = null;
        switch (ComActivity._nLang)
        {
            case 1:
                languageFolder = "UI_ENG/";
                break;
            case 2:
                languageFolder = "UI_CHN/";
                break;
            case 3:
                languageFolder = "UI_JPN/";
                break;
        }

        List<Image> ui_image = new List<Image>();
        ui_image.Add(GameObject.Find("/Canvas/bar-PRACTICE").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/target distance").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/practice score").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/lie control bar").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/control distance").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/control Green").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/slope Bar").GetComponent<Image>());
        ui_image.Add(GameObject.Find("/Canvas/Information bar 01").GetComponent<Image>());
        ui_image.Add(waitLoading.GetComponent<Image>());

        // This list is parallel to ui_image by index. Adding an image means adding its path at the
        // same position.
        List<string> ui_image_str = new List<string>();
        List<Sprite> ui_image_sp = new List<Sprite>();
        ui_image_str.Add(languageFolder + "bar-PRACTICE");
        ui_image_str.Add(languageFolder + "target distance");
        ui_image_str.Add(languageFolder + "practice score");
        ui_image_str.Add(languageFolder + "lie control bar");
        ui_image_str.Add(languageFolder + "control distance");
        ui_image_str.Add(languageFolder + "control Green");
        ui_image_str.Add(languageFolder + "slope Bar");
        ui_image_str.Add(languageFolder + "Information bar 01");
        ui_image_str.Add(languageFolder + "loading bar");
        for (int i = 0; i < ui_image_str.Count; i++)
        {
            ui_image_sp.Add(Resources.Load<Sprite>(ui_image_str[i]));
        }
        for (int i = 0; i < ui_image.Count; i++)
        {
            ui_image[i].sprite = ui_image_sp[i];
        }
    }

    void AudioCheck()
    {
        // The ready sound plays once each time the ready object goes from active to inactive. It
        // also plays on the first step if the object starts inactive.
        if (!checkReady && !_ball_scpt._ready.activeSelf)
            _soundManager.Audio_Ready();

        checkReady = !_ball_scpt._ready.activeSelf;

        if (_ball_scpt.bStart && bMinDistance)
        {
            float dist = _ball_scpt.GetHoleDistance();
            if (dist < minDistance)
                minDistance = dist;

            // The near-miss sound needs the camera up, no hole-in, the ball now more than 0.15
            // away, and a minimum below 0.3. Clearing bMinDistance keeps it to one play per shot.
            if (_ball_scpt.cameraCtrl.bUp && !_ball_scpt.bHoleIn && dist > 0.15 && minDistance < awooDistance)
            {
                bMinDistance = false;
                _soundManager.Audio_Awoo();
            }
        }
    }


    private void InitOption(int distUnit)
    {
        // distUnit is added without a range check. With the start value of 20, the call from Start
        // gives 5.
        value_distance += distUnit;
        text_distance.text = string.Format("{0}", value_distance);
        text_remain_dist.text = text_distance.text;
        string distText = string.Format("{0}m", value_distance);
        text_goal_dist.text = distText;
        text_goal_dist2.text = distText;
        _ball_scpt.value_remain_dist = value_distance;

        SetLieDistance();

        // SetGreen(0) applies the current speed index without changing it, which gives the neutral
        // "0(3.0m)" entry at start.
        SetGreen(0);
        AdjustDistance();
        text_adjust_dist.text = string.Format("{0:0.0}m", value_adjust_distance);

        // The grid is built for the new distance and then hidden, because the lie starts flat.
        InitGrid();
        HideGrid();

        _soundManager.Audio_BG_ON();
    }

    /// <summary>
    /// 보정거리 계산
    /// </summary>
    private void AdjustDistance()
    {
        // Example: green height below 0 and lieHeight 0.1 gives 1.8, so distance 5 becomes 6.8.
        // Otherwise, lieAngle 2 and lieHeight 0.1 give 0.8 - 1.0 = -0.2, so distance 5 becomes
        // 4.8.
        float adjustValue = 0;
        if (_ball_scpt.getGreenHeight() < 0)
        {
            adjustValue = lieHeight * 18;
        }
        else
        {
            adjustValue = Mathf.Abs(lieAngle) * 0.4f - Mathf.Abs(lieHeight) * 10;
        }

        value_adjust_distance = value_distance + adjustValue;
    }

    private void SetWaitLoading()
    {
        waitLoading.SetActive(true);
    }

    public void Btn_Exit()
    {
        _soundBaseManager.Audio_Btn_Click();
        SetWaitLoading();
        _soundManager.End();
        // The practice scene is reloaded, and then the game selection scene is loaded on top of
        // it.
        Application.LoadLevel("Putting PRACTICE _no weed&Mtree");
        Application.LoadLevelAdditive("GameSelect_Putting");

        System.GC.Collect();
    }


    public void Btn_lie_left()
    {
        _soundBaseManager.Audio_Btn_Click();
        // Rotates the green +0.5 degrees about Y while the shown side angle goes down by 0.5. The
        // right button does the opposite.
        _green.transform.Rotate(new Vector3(0, lieSideUnit, 0));//_green.transform.Rotation gole side left
        lieSideAngle -= lieSideUnit;
        SetLiePosition();
        ShowGrid();
    }

    public void Btn_lie_up()
    {
        _soundBaseManager.Audio_Btn_Click();
        // Raises the hole height by 0.01 with the distance unchanged. SetLieDistance turns this
        // into a new slope angle.
        SetLieDistance(lieUpDownUnit, 0);
        ShowGrid();
    }

    public void Btn_lie_right()
    {
        _soundBaseManager.Audio_Btn_Click();
        _green.transform.Rotate(new Vector3(0, -lieSideUnit, 0));//_green.transform.Rotation gole side right
        lieSideAngle += lieSideUnit;
        SetLiePosition();
        ShowGrid();
    }

    public void Btn_lie_down()
    {
        _soundBaseManager.Audio_Btn_Click();
        SetLieDistance(-lieUpDownUnit, 0);
        ShowGrid();
    }

    public void Btn_lie_reset()
    {
        _soundBaseManager.Audio_Btn_Click();
        // Restores the green pose captured in Start and zeroes all lie values. ShowGrid then hides
        // the grid, because both lie inputs are zero.
        _green.transform.position = _green_default_position;
        _green.transform.rotation = Quaternion.Euler(_green_default_rotation);
        lieAngle = 0;
        lieSideAngle = 0;
        lieHeight = 0;

        SetLieDistance();
        AdjustDistance();
        text_adjust_dist.text = string.Format("{0:0.0}m", value_adjust_distance);
        ShowGrid();
    }

    private void SetLiePosition()
    {
        // Only the ball controller and camera are refreshed here; the distance and green tilt are
        // left as they are.
        _ball_scpt.SetLiePosition();
        _ball_scpt.ReadyCamera();

        text_goal_remain_dist.text = string.Format("{0:0.00}({1:0.0})", lieHeight, lieSideAngle);
    }

    private void SetLieDistance()
    {
        // Places the ball for the current distance and slope angle without rotating the green.
        // InitOption and Btn_lie_reset use it after setting lie values.
        _ball_scpt.SetLieDistancePosition(value_distance, lieAngle);
        _ball_scpt.ReadyCamera();

        text_goal_remain_dist.text = string.Format("{0:0.00}({1:0.0})", lieHeight, lieSideAngle);
    }

    private void SetLieDistance(float heightUnit, int distUnit)
    {
        // Slope angle in degrees from rise over run, taken as radians. Example: height 0.1 over
        // 5 m gives about 1.15 degrees.
        float prevAngle = lieHeight / value_distance * Mathf.Rad2Deg;

        // Height and distance change before the range check. When the distance leaves 1 to 20, it
        // is clamped and the method returns before the angle, green tilt, ball position and texts
        // are recomputed.
        lieHeight += heightUnit;
        value_distance += distUnit;
        if (value_distance < 1)
        {
            value_distance = 1;
            return;
        }
        else if (value_distance > 20)
        {
            value_distance = 20;
            return;
        }
        float currentAngle = lieHeight / value_distance * Mathf.Rad2Deg;
        lieAngle = currentAngle;

        // The green is rotated only by the change in angle, since Rotate is relative. Example:
        // 1.15 degrees to 2.29 degrees turns it by 1.14.
        float rotateValue = currentAngle - prevAngle;
        _green.transform.Rotate(new Vector3(rotateValue, 0, 0));//_green.transform.Rotation goal height


        // The ball is placed at the slope length rather than the flat distance. Example: height
        // 0.1 over 5 gives about 5.001.
        float lieHoleDistance = Mathf.Sqrt( lieHeight * lieHeight + value_distance * value_distance );
        _ball_scpt.SetLieDistancePosition2(lieHoleDistance );
        _ball_scpt.ReadyCamera();

        text_goal_remain_dist.text = string.Format("{0:0.00}({1:0.0})", lieHeight, lieSideAngle);

        AdjustDistance();
        text_adjust_dist.text = string.Format("{0:0.0}m", value_adjust_distance);
    }

    public void Btn_distance_prev()
    {
        _soundBaseManager.Audio_Btn_Click();
        // The ±1 step passes through SetLieDistance, which keeps the distance within 1 to 20 and
        // keeps the slope angle matched to the new distance.
        SetDistance(-1);
        ShowGrid();
    }
    public void Btn_distance_next()
    {
        _soundBaseManager.Audio_Btn_Click();
        SetDistance(1);
        ShowGrid();
    }

    private void SetDistance(int value)
    {
        // The texts below read value_distance after any clamping in SetLieDistance, so they always
        // show the stored distance.
        SetLieDistance(0, value);
        text_distance.text = string.Format("{0}", value_distance);
        text_remain_dist.text = text_distance.text;
        string distText = string.Format("{0}m", value_distance);
        text_goal_dist.text = distText;
        text_goal_dist2.text = distText;
        _ball_scpt.value_remain_dist = value_distance;
    }



    public void Btn_green_prev()
    {
        _soundBaseManager.Audio_Btn_Click();
        SetGreen(-1);
    }
    public void Btn_green_next()
    {
        _soundBaseManager.Audio_Btn_Click();
        SetGreen(1);
    }

    private void SetGreen(int value)
    {
        // Presses past either end leave the index at 0 or 10.
        value_green += value;
        if (value_green < 0)
        {
            value_green = 0;
        }
        else if (value_green > 10)
        {
            value_green = 10;
        }

        string str = "0";
        float greenValue = 6;
        // Every index from 0 to 10 has a case, so greenValue is always index minus 5. For example,
        // index 7 sends +2 with the label "+2(3.6m)".
        switch(value_green)
        {
            case 0:
                str = "-5(1.8m)";
                greenValue = -5.0f;
                break;
            case 1:
                str = "-4(2.0m)";
                greenValue = -4.0f;
                break;
            case 2:
                str = "-3(2.2m)"; 
                greenValue = -3.0f;
                break;
            case 3:
                str = "-2(2.4m)";
                greenValue = -2.0f;
                break;
            case 4:
                str = "-1(2.7m)";
                greenValue = -1.0f;
                break;
            case 5:
                str = "0(3.0m)";
                greenValue = 0.0f;
                break;
            case 6:
                str = "+1(3.3m)";
                greenValue = 1.0f;
                break;
            case 7:
                str = "+2(3.6m)";
                greenValue = 2.0f;
                break;
            case 8:
                str = "+3(3.9m)"; 
                greenValue = 3.0f;
                break;
            case 9:
                str = "+4(4.2m)";
                greenValue = 4.0f;
                break;
            case 10:
                str = "+5(4.5m)";
                greenValue = 5.0f;
                break;
        }

        text_green.text = string.Format("{0}", str);
        _ball_scpt.SetGreenSpeed(greenValue);
    }


    public void AddHistory(float moveDist, float angle, Vector3 pos, float remainDist)
    {
        // Records the shot and rewrites the three score rows, newest first. It then places a board
        // marker for the stop position.
        History hist = new History(moveDist, angle, remainDist, pos);
        arrBallHistory.Add(hist);

        History shot;
        TextHistory row;
        int index = 0;
        // Walks back from the newest shot and fills rows 0, 1 and 2. With fewer than three shots,
        // the lower rows keep their old text.
        for (var i = arrBallHistory.Count - 1; i >= 0; i--)
        {
            shot = (History)arrBallHistory[i];
            // TextHistory is a struct, but its fields are Text references, so writing through this
            // copy updates the on-screen texts.
            row = (TextHistory)arrBallTextHistory[index];
            row.angle.text = string.Format("{0:0.0}", shot.angle);
            row.distance.text = string.Format("{0:0.0}m", shot.move);
            row.remainDistance.text = string.Format("{0:0.0}m", shot.remain);
            if (index == 2)
                break;
            index++;
        }

        // Trimming after the add keeps the list at 15 entries at most; only the newest three are
        // ever displayed.
        if (arrBallHistory.Count > 15)
            arrBallHistory.RemoveAt(0);

        AddTargetBall(pos, remainDist);
    }

    public void AddTargetBall(Vector3 pos, float remainDist )
    {
        RectTransform boardTransform = targetBoard.GetComponent<RectTransform>();
        // The board is treated as 255 units across. Example: a 510 px wide board gives 2 px per
        // unit, and pos.x is scaled by 100 before that.
        float pixelPerUnit = boardTransform.rect.width / 255;
        targetBall = (GameObject)arrTargetBall[indexBall];
        targetBall.transform.parent = targetBoard.transform;
        RectTransform ballTransform = targetBall.GetComponent<RectTransform>();

        float distX = -(pos.x * 100 * pixelPerUnit * boardTransform.pivot.x);
        float distZ = -(pos.z * 100 * pixelPerUnit * boardTransform.pivot.y);
        float boardRectX = boardTransform.rect.width / 2 - 5;
        float boardRectY = boardTransform.rect.height / 2 - 5;

        // A stop outside the board, with a 5 px margin, draws nothing and does not advance the
        // pool indices.
        if (-boardRectX < distX && distX < boardRectX
            && -boardRectY < distZ && distZ < boardRectY)
        {

            // Example: the first shot fills slot 0 and moves indexBall to 1; the second fills slot
            // 1, and slot 0 switches to the older sprite through olderIndex 0.
            indexBall++;
            if (indexBall > 9)
            {
                indexBall = 9;
                // Once slot 9 is in use it always holds the newest stop. The slot at oldIndexBall
                // takes slot 9's previous position, so the last ten stops stay drawn.
                if (targetBall.activeSelf)
                {
                    GameObject oldMarker = (GameObject)arrTargetBall[oldIndexBall];
                    RectTransform oldMarkerRect = oldMarker.GetComponent<RectTransform>();
                    oldMarkerRect.localPosition = ballTransform.localPosition;
                    ballTransform.localPosition = new Vector3(distX, distZ);

                    oldIndexBall++;
                    if (oldIndexBall > 8)
                        oldIndexBall = 0;
                }
                else
                {
                    ballTransform.localPosition = new Vector3(distX, distZ);

                    ((GameObject)arrTargetBall[8]).GetComponent<Image>().sprite = sp_target_ball[1];
                    targetBall.GetComponent<Image>().sprite = sp_target_ball[0];
                    targetBall.SetActive(true);

                }
            }
            else
            {
                ballTransform.localPosition = new Vector3(distX, distZ);

                int olderIndex = indexBall - 2;
                if (olderIndex >= 0)
                    ((GameObject)arrTargetBall[olderIndex]).GetComponent<Image>().sprite = sp_target_ball[1];

                targetBall.GetComponent<Image>().sprite = sp_target_ball[0];
                targetBall.SetActive(true);
            }
        }
    }

   


    public void StartCheck()
    {
        _soundManager.Audio_Hit();

        // Starts near-miss tracking over for this shot.
        bMinDistance = true;
        minDistance = 1000;

        HideGrid();
        // Every control panel is hidden during the shot, and only the target distance panel is
        // shown.
        control_green.SetActive(false);
        exit_button.SetActive(false);
        lie_control_bar.SetActive(false);
        targetBoard.SetActive(false);
        practice_score.SetActive(false);
        control_distance.SetActive(false);
        slope_bar.SetActive(false);
        obj_goal.SetActive(true);
    }

    public void HoleInCheck()
    {
        if (_ball_scpt.bHoleIn)
        {
            _soundManager.Audio_HoleCup();
            _soundManager.Audio_NicePut();
        }
    }

    public void StopCheck1()
    {
        // Gives the near-miss sound a last chance when the ball stops, if it has not played during
        // the roll.
        if (!_ball_scpt.bHoleIn && bMinDistance && minDistance < awooDistance)
        {
            bMinDistance = false;
            _soundManager.Audio_Awoo();
        }
    }

    public void StopCheck()
    {
        ShowGrid();
        // Move distance is cleared and remaining distance reset to the set distance, ready for the
        // next shot's readout.
        _ball_scpt.value_move_dist = 0;
        _ball_scpt.value_remain_dist = value_distance;
        control_green.SetActive(true);
        exit_button.SetActive(true);
        lie_control_bar.SetActive(true);
        targetBoard.SetActive(true);
        practice_score.SetActive(true);
        control_distance.SetActive(true);
        slope_bar.SetActive(true);
        obj_goal.SetActive(false);
    }


    private void InitGrid()
    {
        _gridScript.InitGrid(_ball.transform, value_distance);
    }


    private void ShowGrid()
    {
        // The grid only appears when the lie has a slope or side angle; a flat lie hides it.
        if (lieSideAngle == 0 && lieHeight == 0)
        {
            HideGrid();
            return;
        }

        _grid.SetActive(true);
        _gridScript.SetGrid(_ball.transform, value_distance);
    }

    private void HideGrid()
    {
        _gridScript.StopGrid();
        _grid.SetActive(false);
    }

    /// <summary>
    /// One recorded shot: distance moved, angle, distance left to the hole and stop position.
    /// </summary>
    private struct History
    {
        public float move;
        public float angle;
        public float remain;
        public Vector3 position;
        public History(float move, float angle, float remain, Vector3 position)
        {
            this.move = move;
            this.angle = angle;
            this.remain = remain;
            this.position = position;
        }
    }

    /// <summary>
    /// References to the three Text fields of one score row.
    /// </summary>
    struct TextHistory
    {
        public Text distance;
        public Text angle;
        public Text remainDistance;
    }
}
