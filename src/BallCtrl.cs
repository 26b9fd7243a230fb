/*
 * Simulates a putted golf ball. A shot comes from the sensor on Android or from the keyboard
 * elsewhere, and Putting applies an impulse along the ball's local forward axis and sets a spin
 * budget in rb.maxAngularVelocity. Each FixedUpdate drains that budget at rates set by whether the
 * ball is on the green, its step speed and the slope. The ball freezes once it reverses with
 * little budget left, nearly stops, or falls below y -20. Stopping starts the StopCheck coroutine,
 * which waits, reports to the practice, target or match manager chosen by _gameType, puts the ball
 * back at its start pose (except in matches) and clears the shot flags and sensor values. The
 * SetLie methods place the ball before a shot and record startPosition, which FixedUpdate and
 * StopCheck read back.
 */
using UnityEngine;
using System.Collections;

public class BallCtrl : MonoBehaviour {




    /// <summary>
    /// _gameType picks which of the three play managers gets the start, stop and hole-in calls.
    /// </summary>
    public enum      GameType     { Practice, Traget,Match };

    public GameType _gameType;

    public enum ForceDirection
    {
        x,z
    }

    /// <summary>
    /// With x, the push is along local x and reversal is judged from world-x velocity. With z, the
    /// push is along local z and velocity is projected onto the line from startPosition to the
    /// hole.
    /// </summary>
    public ForceDirection _direction = ForceDirection.z;

    /// <summary>
    /// Running average of frame time: Update moves it 10% of the way toward the current frame's
    /// time.
    /// </summary>
    private float deltaTime; 
    private bool isAndroid = false;


    public GameObject _sensor;
    public SensorScript scpSensor;
    public Transform _hole_up;
    public PracticePlayManager2 _practicePlayManager;

	public TargetPlayManager2 _targetPlayManager;

	public MatchPlayManager _matchPlayManager;
    private Rigidbody rb; 
    private SphereCollider spcol;
	private MeshRenderer renderer;
    public bool bStart=false;
    public bool bStop=false;
    public bool bHoleIn = false;
    private Vector3 _ball_before_position = Vector3.zero;
	public Vector3 startPosition;
	private Vector3 startRotation;
    private float oldVelocity;
    private bool bVelocityGap;


	/// <summary>
	/// Kept between shots, so Putting with force 0 reuses the last value.
	/// </summary>
	public float _force = 1.4f;
    /// <summary>
    /// Multiplied by _force to give the starting spin budget; for example 1.4 × 40 = 56.
    /// </summary>
    public float _start_spin = 40.0f;
    public float _middle_spin = 5.0f;
	public bool bGreen = true;
    /// <summary>
    /// Fraction of the first measured step speed below which the break-phase drain applies; for
    /// example 2.0 × 0.4 gives a threshold of 0.8.
    /// </summary>
    public float _break_velocity = 0.4f;
    public float _break_spin = 15.0f;
    public float _out_spin = 50.0f;
    public float _startd_angular_drag = 0.5f;
    /// <summary>
    /// Set to _force × 0.05 in Putting and subtracted from the base drag on the green, so harder
    /// shots roll with less drag.
    /// </summary>
    private float _sub_angular_drag;

	/// <summary>
	/// Vertical offset applied by the SetLie methods; getGreenHeight subtracts it again.
	/// </summary>
	public float _ball_height=0.0f;
	/// <summary>
	/// Putting sets this to -1, which marks it as not yet measured for the current shot.
	/// </summary>
	private float breakVelocity;
    private bool bBreakTime = false;

    private Transform ballWhiteShot;
    public Transform _shot_position;

    private GameObject _camera;
    public CameraCtrl cameraCtrl;
	public float value_move_dist = 0.0f;
	public float value_remain_dist = 0.0f;
	public float value_ground_line_angle = 0.0f;

    public GameObject _ready;
	private ComActivity _comActivity;
    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            isAndroid = true;
        }

        rb = GetComponent<Rigidbody>();
        renderer = GetComponent<MeshRenderer>();
        spcol = GetComponent<SphereCollider>(); 
    }

	// Use this for initialization
	void Start () {
        // Physics.gravity is global, so this changes every rigidbody in the scene, not just the
        // ball.
        Physics.gravity = new Vector3(0, -6.867f, 0);
        
		// Needs a GameObject named ComActivity that carries that component.
		_comActivity = GameObject.Find("ComActivity").GetComponent<ComActivity>();

    }

    // Update is called once per frame
    void Update()
    {
        deltaTime += (Time.deltaTime- deltaTime) * 0.1f;

		// test...
		if(!isAndroid){
			// Keyboard test controls. 'a' putts with the last _force and no aim change, since
			// Putting treats 1000 as "no angle". '1' and '2' turn the ball 0.5 degrees and put its
			// rigidbody to sleep.
			if(Input.GetKeyDown("a")){
                Putting(0.0f, 1000.0f);
            }else if(Input.GetKeyDown("1")){
                base.transform.Rotate(new Vector3(0f,-0.5f,0f));
                rb.Sleep();
            }else if(Input.GetKeyDown("2")){
                base.transform.Rotate(new Vector3(0f,0.5f,0f));
                rb.Sleep();
            }
		}
		else
		{
            // A shot is read once the sensor raises isShot while the ball is idle.
            if (!bStart && scpSensor.isShot)
            {
                if (_gameType == GameType.Traget && _targetPlayManager.bGameOver)
                {
                    // Setting mAngle to -1000 sends the shot into the out-of-range branch below,
                    // so it is discarded when the target game is over or the match user is not
                    // ready.
                    scpSensor.mAngle = -1000.0f;
                }
                if (_gameType == GameType.Match && _matchPlayManager.m_bUserReady == false)
                {
                    scpSensor.mAngle = -1000.0f;
                }

                // Shots aimed beyond ±40 degrees are dropped. Init clears isShot so the same
                // reading is not handled again next frame.
                if (scpSensor.mAngle < -40.0f || scpSensor.mAngle > 40.0f)
                {
                    Init();
                }
                else
                {
                    Putting(scpSensor.mSpeed, scpSensor.mAngle + scpSensor.mAngle_modify);
                }

            }
        }
	}

	void FixedUpdate () {  

		// Physics is only simulated between Putting and the reset at the end of StopCheck;
		// otherwise the ball is put to sleep every step.
		if(bStart){
			// maxAngularVelocity serves as the spin budget; once it reaches zero the drain and
			// stop tests are skipped, but the distances below still update.
			if(rb.maxAngularVelocity > 0){   
				float _spin = 0.0f;
				float v;
				if(_direction == ForceDirection.x)
				{
					v  = rb.velocity.x;
				}else{
					// The sign of this projection flips when the ball rolls back toward the start,
					// which the reversal test relies on.
					v  = Vector3.Dot(rb.velocity, _hole_up.position - startPosition);
				}

				if(bGreen){
					float stepSpeed = 0.0f;
					float rise = 0.0f;
                    // Right after Putting this is Vector3.zero, so the first green step measures
                    // neither rise nor speed.
                    if( _ball_before_position != Vector3.zero)
                    {
						rise = base.transform.position.y - _ball_before_position.y;
                    }

					// Uphill (rise > 0) adds 0.01 drag and downhill adds 0.02, with a small dead band
					// so flat ground keeps the base drag.
					if(rise > 0.00001f){
						rb.angularDrag = _startd_angular_drag - _sub_angular_drag + 0.01f;
					}else if(rise < -0.00001f){
						rb.angularDrag = _startd_angular_drag - _sub_angular_drag + 0.02f;
					}else{
						rb.angularDrag = _startd_angular_drag - _sub_angular_drag;
					}


                    if (_ball_before_position != Vector3.zero)
                    { 
                        // Speed from the displacement over one step. Readings of 30 or more leave
                        // stepSpeed at 0, so they neither set nor trigger the break threshold.
                        float velocity = Vector3.Distance(_ball_before_position, transform.position) / Time.deltaTime;
                        if (velocity < 30)
                        {
                            stepSpeed = velocity;
                        }
                    }

                    // The first nonzero step speed fixes the threshold for the whole shot.
                    if (stepSpeed != 0 && breakVelocity == -1.0f)
                    {
                        breakVelocity = stepSpeed * _break_velocity;
                    }

                    if (stepSpeed != 0 && stepSpeed < breakVelocity)
                    {
                        if (stepSpeed < 0.5f)
                        {
                            // With _break_spin 15 on flat ground, the drain is 7.5 per second
                            // below speed 0.5 and 15 per second above it. Rising ground subtracts
                            // that step's rise.
                            _spin = ((_break_spin * 0.5f) - rise) * Time.deltaTime;
                        }
                        else
                        {
                            _spin = (_break_spin - rise) * Time.deltaTime;
                        }

                        if (!bBreakTime)
                        {
                            bBreakTime = true;
                        }

                    }
                    else
                    {
						// Normal rolling drain, floored at 1 per second so the budget keeps
						// shrinking even uphill.
						float spinRate = _middle_spin - rise;
						if(spinRate < 1.0f){
							spinRate = 1.0f;
						}
						_spin = spinRate * Time.deltaTime;
                    }
                    _ball_before_position = base.transform.position;
                }
                else
                {
                    // Off the green in practice, a ball more than 10 from the hole ends the shot
                    // at once. A closer ball spins down quickly at _out_spin.
                    if (_gameType == GameType.Practice)
                    {
                        if (value_remain_dist > 10)
                        {
                            rb.constraints = RigidbodyConstraints.FreezeAll;

                            if (!bStop)
                            {
                                rb.Sleep();
                                bStop = true;
                                // bStop makes sure StopCheck starts only once per shot.
                                StartCoroutine("StopCheck");
                            }
                        }
                        else {
                            _spin = _out_spin * Time.deltaTime;
                            bBreakTime = true;
                        }

                    }
					else if (_gameType == GameType.Match) {
						// m_greenOutPos is recorded in OnCollisionExit. A zero in any coordinate
						// counts as "no exit recorded", so the fast out spin applies.
						if(_matchPlayManager.m_greenOutPos.x != 0.0f && _matchPlayManager.m_greenOutPos.y != 0.0f && _matchPlayManager.m_greenOutPos.z != 0.0f)
						{
							float outDistance = Vector3.Distance(_matchPlayManager.m_greenOutPos, _hole_up.transform.position);
							if (outDistance > 3.0f)
							{
								rb.constraints = RigidbodyConstraints.FreezeAll;
								
								if (!bStop)
								{
									rb.Sleep();
									bStop = true;
									StartCoroutine("StopCheck");
								}
							}
							else {
								_spin = _out_spin * Time.deltaTime;
								bBreakTime = true;
							}
						}
						else{
							_spin = _out_spin * Time.deltaTime;
							bBreakTime = true;
						}
					}
                    else
                    {
                        _spin = _out_spin * Time.deltaTime;
                        bBreakTime = true;
                    }
				}

                // Drains this step's share of the budget. bBreakTime turns on the stop tests
                // below.
                rb.maxAngularVelocity -= _spin;
                if (bBreakTime)
                {

                    // A negative product means the velocity along the line to the hole changed
                    // sign, so the ball reversed direction; the first reversal cuts the spin
                    // budget to 30%.
                    float velocityProduct = oldVelocity * v;

                    if (!bVelocityGap && velocityProduct < 0.0f)
                    {
                        bVelocityGap = true;
						rb.maxAngularVelocity *= 0.3f;
                    }

					// Stops once the ball has reversed and the budget is under 2, or its speed is
					// at most 0.1, or it has fallen below y -20.
					if ((rb.maxAngularVelocity < 2.0f && bVelocityGap) || rb.velocity.magnitude <= 0.1f || base.transform.position.y < -20.0f)
					{
                        rb.constraints = RigidbodyConstraints.FreezeAll;
                        if (!bStop)
                        {
                            bStop = true;
                            StartCoroutine("StopCheck");
                        }

                    }

                    // Updated only during the break phase, so reversal is measured against the
                    // last break-phase step, or against the seed from Putting.
                    oldVelocity = v;
                }


                MoveCamera();
            }


            // After a hole-in these values stay as OnTriggerEnter set them.
            if (!bHoleIn)
            {
                value_move_dist = Vector3.Distance(this.transform.position, startPosition);
				value_remain_dist = Vector3.Distance(this.transform.position, _hole_up.position);
            }


        }else{  
			// On Android the ready indicator shows while the sensor is not ready.
			rb.Sleep();
		if( isAndroid )
		{
			_ready.SetActive( !scpSensor.isReady );
		}
		else
		{
			 _ready.SetActive( false );
		}
		}	

	}

    /// <summary>
    /// StopCheck calls this after the reset, except in matches.
    /// </summary>
    public void ReadyCamera()
    {
        if (cameraCtrl != null)
        {
            cameraCtrl.ReadyTransform(this.transform.position, this.transform.rotation);
        }
    }

	private void MoveCamera()
    {
        if (cameraCtrl != null)
        {
            cameraCtrl.MoveTransform(this.transform, _hole_up.transform);
        }
    }

    /// <summary>
    /// mAngle 1000 is the same "no reading" marker that StopCheck writes.
    /// </summary>
    public void Init()
    {

        if (scpSensor != null)
        {
            scpSensor.isShot = false;
            scpSensor.mSpeed = 0.0f;
            scpSensor.mAngle = 1000.0f;
            scpSensor.mDist = 0.0f;
        }
        
    }

	/// <summary>
	/// Casts down from 2 units above lastPosition and, if the hit collider is named Green, rests
	/// the ball on it with its center one world radius above. If the ray misses or hits another
	/// collider, the position is kept, but the ball still faces the hole and becomes the start
	/// pose.
	/// </summary>
	public void SetLieDistancePositionForMatch(float dist,Vector3 lastPosition)
	{
        Vector3 start = new Vector3(lastPosition.x, lastPosition.y + 2.0f, lastPosition.z);
        RaycastHit floorHit; 

        if ( Physics.Raycast(start, Vector3.down,out floorHit , Mathf.Infinity) )
                if(floorHit.collider.name  == "Green")
                {
					base.transform.position = new Vector3(floorHit.point.x, floorHit.point.y + spcol.radius * transform.localScale.x, floorHit.point.z);

                }
        _ball_height = 0.0f;
		this.transform.LookAt(_hole_up);
		startPosition = base.transform.position;
        startRotation = base.transform.eulerAngles;

        rb.Sleep();
	}

	/// <summary>
	/// Turns _shot_position away from the hole, then moves it toward the hole by the excess so it
	/// lies valueDef away; for example, 5 away with valueDef 3 moves it by 2. It then moves it back
	/// by valueDef/cos(lie) − valueDef; a lie of 60 degrees with valueDef 3 adds 3. Lies near 90
	/// degrees push that divisor toward 0.
	/// </summary>
	public void SetLieDistancePosition(float valueDef,float lieAngle)
	{
        _shot_position.LookAt(_hole_up);
		_shot_position.Rotate(new Vector3(0f,180f,0f));
        float dist = Vector3.Distance(_shot_position.position, _hole_up.position);
        float excess = dist - valueDef;
		_shot_position.Translate (new Vector3 (0f, 0f, -1.0f*excess));


		float cosLie =  Mathf.Cos(lieAngle*Mathf.Deg2Rad);
		float extraLength= (valueDef/cosLie) - valueDef;
		_shot_position.Translate (new Vector3 (0f,0f,extraLength));


        this.transform.position = _shot_position.position;
		this.transform.rotation = _shot_position.rotation;
        // Turned half around, the ball faces the hole, so Putting's local-forward impulse heads
        // there.
        this.transform.Rotate(new Vector3(0f, 180f, 0f));

        RaycastHit floorHit;
        float len = 0;
        //도착할때 있을 그린높이 
        if ( Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.down), out floorHit, Mathf.Infinity) )
                len = floorHit.distance;
        
        // Radius minus the floor distance along local down; translating by it leaves the ball's
        // center one radius above the floor. With radius 0.02 and the floor 0.5 below, it moves by
        // -0.48. If the ray misses, len stays 0 and the ball rises by one radius.
        _ball_height = spcol.radius *  transform.localScale.x - len;
		Vector3 goup = new Vector3 (0f,_ball_height, 0f);
        this.transform.Translate(goup);


		startPosition = this.transform.position;
        startRotation = base.transform.eulerAngles;
        rb.Sleep();
	}

    /// <summary>
    /// Uses the world z of _shot_position minus dist as the move along its local z. When local z
    /// matches world z, z 8 with dist 3 moves it by 5, to z 3.
    /// </summary>
    public void SetLieDistancePosition2(float dist)
    {
        
        float excess = this._shot_position.position.z- dist;
        _shot_position.Translate(new Vector3( 0f, 0f, -excess));
        this.transform.position = _shot_position.position;
        this.transform.rotation = _shot_position.rotation;
        this.transform.Rotate(new Vector3(0f, 180f, 0f));

        RaycastHit floorHit;
        float len = 0;
        //도착할때 있을 그린높이 
        if (Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.down), out floorHit, Mathf.Infinity))
            len = floorHit.distance;

        _ball_height = spcol.radius * transform.localScale.x - len;
        Vector3 goup = new Vector3(0f, _ball_height , 0f);
        this.transform.Translate(goup);

        startPosition = this.transform.position;
        startRotation = base.transform.eulerAngles;

        rb.Sleep();
    }

	/// <summary>
	/// Same placement as the other SetLie methods, without moving _shot_position first.
	/// </summary>
	public void SetLiePosition()
    {
        this.transform.position = _shot_position.position;
        this.transform.rotation = _shot_position.rotation;
        this.transform.Rotate(new Vector3(0f, 180f, 0f));

        RaycastHit floorHit;
        float len = 0;
        //도착할때 있을 그린높이 
        if ( Physics.Raycast(this.transform.position, this.transform.TransformDirection(Vector3.down), out floorHit, Mathf.Infinity) )
                len = floorHit.distance;
        
        _ball_height = spcol.radius *  transform.localScale.x - len;

		Vector3 goup = new Vector3 (0f,_ball_height, 0f);
        this.transform.Translate(goup);

        startPosition = this.transform.position;
        startRotation = base.transform.eulerAngles;
        rb.Sleep();
	}


    /// <summary>
    /// Ball height above the raised hole point, less the SetLie offset.
    /// </summary>
    public float getGreenHeight()
    {
        float len = 0;
        len = this.transform.position.y -_hole_up.position.y - _ball_height;
        return len;
    }

	/// <summary>
	/// Each unit of value adds 2 to the starting spin and takes 0.05 off the base drag; value 5
	/// gives spin 50 and drag 0.25. It also resets the middle and break spins.
	/// </summary>
	public void SetGreenSpeed(float value)
	{
		_middle_spin = 10.0f;
		_break_spin = 30.0f;
		_start_spin= 40.0f + value*2;
		rb.angularDrag = 0.5f - value * 0.05f;
		_startd_angular_drag = rb.angularDrag;
	}

	/// <summary>
	/// Raises the hole point by one ball radius so it lines up with the ball's center. Each call
	/// raises it again.
	/// </summary>
	public void SetHoleUpPosition()
    {
        Vector3 goup = new Vector3 (0f,spcol.radius * transform.localScale.x, 0f);
        this._hole_up.Translate(goup);
	}

    /// <summary>
    /// Order matters to the managers: settle wait, first stop report, extra target delay, second
    /// wait, result report, pose reset, final report, then the flags are cleared for the next shot.
    /// </summary>
    IEnumerator StopCheck()
    {
		if (_gameType == GameType.Match) {
			yield return new WaitForSeconds (0.2f);
		} else {
			yield return new WaitForSeconds (1.0f);
		}

        
        if (_gameType == GameType.Practice) 
        {
        	_practicePlayManager.StopCheck1();

		}else if (_gameType == GameType.Traget) 
        {
			_targetPlayManager.StopCheck1();
			//타겟연습 못맞출시에 딜레이..
			yield return new WaitForSeconds( _targetPlayManager.stopDelay );
		}
				
				
		if (_gameType == GameType.Match) {
			yield return new WaitForSeconds (0.8f);
		}
		else {
			yield return new WaitForSeconds (2f);
		}

		if (isAndroid) {
			_ready.SetActive (false);
		}

        if (_gameType == GameType.Practice)
        {
            Vector3 ballPosition = this.transform.position;
            if (bHoleIn)
            {
                // A holed practice shot is logged at the origin with zero remaining distance.
                ballPosition = new Vector3(0,0,0);
                value_remain_dist = 0;
            }
            _practicePlayManager.AddHistory(value_move_dist, value_ground_line_angle, ballPosition, value_remain_dist);

        }
        else if (_gameType == GameType.Traget)
        {
            _targetPlayManager.StopCheck();
        }
		else if (_gameType == GameType.Match)
		{
				_matchPlayManager.StopCheck(); 
		}


		// A match ball stays where it stopped; other modes return it to startPosition for a repeat
		// putt.
		if (_gameType == GameType.Match) {
		}
		else {
			this.transform.position = startPosition;
			this.transform.eulerAngles = startRotation;
		}

		if (_gameType == GameType.Practice)
		{
			_practicePlayManager.StopCheck();
		}
		else if (_gameType == GameType.Traget)
		{
			_targetPlayManager.StopCheck2();
		}
	
        // Clearing bStart returns the ball to idle, so FixedUpdate sleeps it and Update accepts
        // the next shot.
        bHoleIn = false;
		bStop = false;
        bGreen = true;
        bStart = false;
        bVelocityGap = false;
        bBreakTime = false;
		value_ground_line_angle = 0.0f;

        scpSensor.isShot = false;
        scpSensor.mSpeed = 0.0f;
        scpSensor.mAngle = 1000.0f;
        scpSensor.mDist = 0.0f;
        rb.Sleep();
		if (_gameType == GameType.Match) {
		}
		else {
			ReadyCamera();
		}
    }

    /// <summary>
    /// After 2 seconds, putts with the last _force and no aim change.
    /// </summary>
    IEnumerator AutoPutting()
    {
        yield return new WaitForSeconds(2f);
        Putting(0.0f, 1000.0f);
    }

	public void Putting(float force,float angle)
	{
		if (_gameType == GameType.Match && _matchPlayManager.m_bUserReady == false ) 
		{
			return;
		}


		// A force of 0 reuses _force. Below 0.1 the call does nothing, not even turning the ball.
		if( force != 0.0f )
		{
			_force = force;
		}

		if( _force < 0.1 )
		{
			return;
		}

		if (isAndroid) {
			_comActivity.reset_sleep();

			scpSensor.isReady = false;
		}

		// 1000 means "keep the aim". Otherwise the ball turns by 1.5 × angle degrees about y; a
		// sensor angle of 10 gives 15, and that value is later logged in practice history.
		if( angle != 1000.0f)
		{
			value_ground_line_angle = angle*1.5f;
			base.transform.Rotate(new Vector3(0f,value_ground_line_angle,0f));

		}
		if (_gameType == GameType.Practice)
		{
			_practicePlayManager.StartCheck();
		}
		else if (_gameType == GameType.Traget)
		{
			_targetPlayManager.StartCheck();
		}
		else if (_gameType == GameType.Match)
		{
			_matchPlayManager.StartCheck();
		}

		Vector3 force_dir;

		if( _direction == ForceDirection.x)
		{
			force_dir = new Vector3(_force, 0f, 0f );
            // Freezing rotation about the push axis leaves the roll to the perpendicular axis.
            rb.constraints = RigidbodyConstraints.FreezeRotationX;
		}
		else{
			force_dir = new Vector3(0f, 0f, _force);
            rb.constraints = RigidbodyConstraints.FreezeRotationZ;
        }

        // The impulse is in the ball's local frame, so the turn above steers the shot.
        rb.AddRelativeForce(force_dir, ForceMode.Impulse); 

        rb.maxAngularVelocity = _force * _start_spin;
 
        // Resets the speed threshold and the previous position so this shot measures them fresh.
        breakVelocity = -1.0f;
        _ball_before_position = Vector3.zero; 
		_sub_angular_drag = _force* 0.05f;

        bVelocityGap = false;
        bBreakTime = false;
        bHoleIn = false;
        bStart = true;

		_ready.SetActive(false);

		// The ball may still be asleep from the idle steps.
		rb.WakeUp ();

        // Seeds the reversal test with the velocity read at this point.
        if (_direction == ForceDirection.x)
        {
            oldVelocity = rb.velocity.x;
        }
        else
        {
            oldVelocity = Vector3.Dot(rb.velocity, _hole_up.position - startPosition);
        }
		
	}
	/// <summary>
	/// Treats the ball and hole positions as vectors from the world origin, normalizes both, and
	/// returns the angle between them in degrees.
	/// </summary>
	private float getGreenDegree(){ 
        Vector3 ball_Position = this.transform.position;
		Vector3 hole_Position = _hole_up.position;

		float power_len = Mathf.Sqrt(
			(this.transform.position.x * this.transform.position.x) +
			(this.transform.position.y * this.transform.position.y) +
            (this.transform.position.z * this.transform.position.z)
		);

		ball_Position.x = ball_Position.x / power_len;
		ball_Position.y = ball_Position.y / power_len;
		ball_Position.z = ball_Position.z / power_len;

		power_len = Mathf.Sqrt(
			(_hole_up.position.x * _hole_up.position.x) +
			(_hole_up.position.y * _hole_up.position.y) +
			(_hole_up.position.z * _hole_up.position.z)
		);

		hole_Position.x = hole_Position.x / power_len;
		hole_Position.y = hole_Position.y / power_len;
		hole_Position.z = hole_Position.z / power_len;

		float dot_r = (ball_Position.x * hole_Position.x) + (ball_Position.y * hole_Position.y) + (ball_Position.z * hole_Position.z);
		dot_r = Mathf.Acos(dot_r);
		
		//라디안 -> 도.. 
		float angle = dot_r * Mathf.Rad2Deg;

		return Mathf.Abs (angle);
	}

	//거리를 구함
	public float GetHoleDistance()
	{
		float hole_distance = Vector3.Distance(transform.position, _hole_up.position);
		return hole_distance;
	}

    private void OnCollisionExit(Collision collision)
    {
        // Leaving the collider named Green switches FixedUpdate to its off-green branch. In
        // matches, the exit point is recorded only if the ball is more than 1 from the hole.
        if (collision.gameObject.name.CompareTo("Green") == 0)
        {
            bGreen = false;
            Debug.Log("out Green");

            if (_gameType == GameType.Match)
            {
                float dist =  Vector3.Distance(this.transform.position , _hole_up.position);
                if (dist > 1.0f)
                {
                    _matchPlayManager.m_bGreenOut = true;
                    _matchPlayManager.m_greenOutPos = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
                }
            }
         }

    }

	void OnTriggerEnter(Collider collider){
        // Practice and target take the moved distance from their manager. A match marks the hole
        // bottom and calls Ball2HoleCup.
        if (collider.gameObject.name.CompareTo("HOLE_CUP_IN_TRIGGER") == 0)
        {
			bHoleIn = true;
			value_remain_dist = 0.0f;
            if (_gameType == GameType.Practice)
            {
                value_move_dist = _practicePlayManager.value_distance;
                _practicePlayManager.HoleInCheck();
            }
            else if (_gameType == GameType.Traget)
            {
                value_move_dist = _targetPlayManager.value_distance;
                _targetPlayManager.HoleInCheck();
            }
			else if (_gameType == GameType.Match)
			{
				_matchPlayManager.m_bHoleBottom = true;
			}


			if (_gameType == GameType.Match) {
				_matchPlayManager.Ball2HoleCup ();
			}

		}
	}

}
