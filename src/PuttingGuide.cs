/*
 * Simulates a putt on a guide rigidbody to see how the ball would roll toward the cup. StartPG
 * resets the run state, aims this object at the cup, picks a launch force from the adjustment
 * distance and calls Putting. Putting applies a one-off velocity change and sets a cap on angular
 * velocity. While m_startIndex is 0, FixedUpdate shrinks that cap each physics step by an amount
 * that depends on speed and slope, until the ball reverses, slows down or falls. StopProcess then
 * reports to MatchPlayManager.EndPuttingGuide with m_classIndex. StopPG sets m_startIndex to 2,
 * which suppresses that report.
 */
using UnityEngine;

public class PuttingGuide : MonoBehaviour {

	public MatchPlayManager		m_MatchPlayManager	= null;
	public Rigidbody			m_ballRigidbody		= null;
	public Vector3				m_startPos			= Vector3.zero;
	public Vector3				m_holePos			= Vector3.zero;
	public float				m_maxDist			= 0f;
	public float				m_adjustDist		= 0f;

	enum ForceDirection
	{
		x,
		z
	}
	ForceDirection 	_direction  = ForceDirection.z;
	float			_start_spin = 40f;
	float			_middle_spin = 5f;
	float			_break_velocity = 0.3f;
	float			_break_spin = 15f;
	float			_out_spin   = 50f;
	float			_startd_angular_drag = 0.5f;
	float			_sub_angular_drag    = 0f;
	public float	_ball_height = 0.8f;
	
	Vector3	_ball_before_position		= Vector3.zero;
	bool 	bBreakTime 					= false;
	float 	breakVelocity 				= -1f;
	float 	oldVelocity 				= 0f;
	float 	_force 						= 1.4f;
	bool 	bVelocityGap 				= false;
	float 	value_ground_line_angle 	= 0f;

	/// <summary>
	/// m_startIndex is 0 while rolling, 1 after a finished run has been reported, and 2 after
	/// StopPG. FixedUpdate acts only while it is 0.
	/// </summary>
	public int m_classIndex 	= 0;
	public int m_startIndex 	= 0;
	public float m_remainDist	= 1000f;
	public float m_anglePG	= 0f;
	public float m_forcePG	= 0f;

	void Start () {
	
	}

	// ゴルフの初期値をセットする
	public void StartPG(float adjustDist, Vector3 posBall, Vector3 posHoleCup){
		m_startIndex 	= 0;
		m_remainDist	= 1000f;
		breakVelocity 	= -1f;
		bBreakTime 		= false;
		bVelocityGap 	= false;

		// PuttingGuide オブジェクトの初期位置をセットする
		m_startPos = new Vector3(posBall.x, posBall.y, posBall.z);
		m_holePos = new Vector3(posHoleCup.x, posHoleCup.y, posHoleCup.z);

		// 初期位置から、カップまでの距離を計算しておく
		m_maxDist = Vector3.Distance(posBall, posHoleCup);
		m_adjustDist = adjustDist;

		// PuttingGuide オブジェクトをマッチプレイの PuttingGuide 初期位置に持ってくる
		transform.position = new Vector3(posBall.x, posBall.y, posBall.z);
		transform.LookAt(m_holePos);

		// The base force is 0.356 per unit of adjustDist, with a boost for short putts. adjustDist
		// 2 gives 0.712 × 2.5 = 1.78, adjustDist 5 gives 1.78 × 1.6 = 2.848, and above 6 there is
		// no boost.
		m_forcePG = 3.56f * adjustDist/10;
		if( adjustDist <= 2f ){
			m_forcePG *= 2.5f;
		}else if( adjustDist <= 3 ){
			m_forcePG *= 2.2f;
		}else if( adjustDist <= 4 ){
			m_forcePG *= 1.9f;
		}else if( adjustDist <= 5 ){
			m_forcePG *= 1.6f;
		}else if( adjustDist <= 6 ){
			m_forcePG *= 1.3f;
		}

		// PuttingGuide を実行する
		Putting(m_forcePG, m_anglePG);
	}

	public void StopPG(){
        m_ballRigidbody.Sleep();
		m_startIndex = 2;
	}

	void Putting(float force, float angle){
		Rigidbody rigidbody = m_ballRigidbody;
		// A zero force keeps the previous _force, which starts at 1.4.
		if (force != 0)	
			_force = force;

		// The value 1000 skips the turn. Any other angle adds a yaw of 1.5 × angle on top of the
		// LookAt heading set in StartPG.
		if ( angle != 1000f )
		{
			value_ground_line_angle = angle * 1.5f;
			transform.Rotate(new Vector3(0f, value_ground_line_angle, 0f));
		}

		if (_direction == ForceDirection.x)
		{
			var v = new Vector3(_force, 0f, 0f);
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX;
			rigidbody.AddRelativeForce(v, ForceMode.VelocityChange);
		}
		else
		{
			var v = new Vector3(0f, 0f, _force);
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ;
			rigidbody.AddRelativeForce(v, ForceMode.VelocityChange);
		}
		// This cap is the spin budget that FixedUpdate drains. For example, force 1.78 with
		// _start_spin 40 gives 71.2.
		rigidbody.maxAngularVelocity = _force * _start_spin;
		breakVelocity		= -1f;
		_ball_before_position 	= Vector3.zero;
		// Harder putts lower the base drag by 5% of the force.
		_sub_angular_drag		= _force * 0.05f;
		
		bVelocityGap = false;
		bBreakTime = false;
		// 開始
		rigidbody.WakeUp();
		if (_direction == ForceDirection.x)
		{
			oldVelocity = rigidbody.velocity.x;
		}
		else
		{
			// This is the velocity projected onto the start-to-cup line. A later sign change shows
			// the ball rolling back.
			oldVelocity = Vector3.Dot(rigidbody.velocity, m_holePos - m_startPos);
		}
	}

	void StopProcess()
	{
		m_ballRigidbody.Sleep();
        
		// After StopPG the run stops without calling back.
		if (m_startIndex == 2) {
			return;
		}
		// コールバックを呼ぶ
		m_startIndex = 1;
		m_MatchPlayManager.EndPuttingGuide(m_classIndex); 
	}
	
	public float getGreenHeight()
	{
		return transform.position.y - m_holePos.y;
	}
	
	public void SetGreenSpeed(float value)
	{
		Rigidbody rigidbody = m_ballRigidbody;
		_middle_spin = 10f ;
		_break_spin = 40f;
		// A higher value raises the starting spin and lowers drag. For example, value 2 gives
		// _start_spin 44 and angularDrag 0.4.
		_start_spin = 40f + value * 2f;
		rigidbody.angularDrag = 0.5f - (value * 0.05f);
		// Saved as the base that FixedUpdate adjusts on every step.
		_startd_angular_drag = rigidbody.angularDrag;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void FixedUpdate()
	{
		if ( m_startIndex != 0 )
			return ;
		if (!m_ballRigidbody.IsSleeping())
		{
			Rigidbody rigidbody = m_ballRigidbody;
			bool bOut = true;
			// 力を加えて、打ち出したとき
			if (rigidbody.maxAngularVelocity > 0)
			{
				float spinLoss = 0f;
				float velo ;
				// もし、転がっている方向が、結果的に反対方向になった場合でも
				if (_direction == ForceDirection.x)
				{
					velo = rigidbody.velocity.x;
				}
				else
				{
					velo = Vector3.Dot(rigidbody.velocity, m_holePos - m_startPos);
				}
				if (bOut)
				{
					
					float velocity = 0;
					float height = 0;
					// A zero previous position means there is no sample yet since Putting, so
					// height and speed stay 0 on the first step.
					if (_ball_before_position != Vector3.zero)
					{

						height = transform.position.y - _ball_before_position.y;
					}
					// A rising step adds 0.01 to drag and a falling step adds 0.02. A change
					// within ±0.00001 counts as level and uses the base drag.
					if (height > 0.00001f)
					{
                        rigidbody.angularDrag = (_startd_angular_drag - _sub_angular_drag) + 0.01f;
                    }
					else if (height < -0.00001f)
					{
						// 抵抗アップ
						rigidbody.angularDrag = _startd_angular_drag - _sub_angular_drag + 0.02f;
					}
					else
					{
						rigidbody.angularDrag = _startd_angular_drag - _sub_angular_drag;
					}
					if (_ball_before_position != Vector3.zero)
					{
						// 1フレームの移動距離から、地面距離を計算
						float frameSpeed = (Vector3.Distance(_ball_before_position, transform.position) / Time.deltaTime);
						
						// Speeds of 30 or more are treated as jumps and discarded, which leaves
						// velocity at 0.
						if (frameSpeed < 30f)
						{
							velocity = frameSpeed;
						}
					}
					if (velocity != 0 && breakVelocity == -1)
					{
						// 折り返しタイミングを計算
						breakVelocity = velocity * _break_velocity;
					}
					
					// 速度と、上り坂下り坂を分析
					if (velocity != 0 && velocity < breakVelocity)
					{
						// Below the break speed, spin drains at _break_spin per second, or at half
						// that under 0.5. Subtracting height makes a rising step drain slightly
						// less.
						if (velocity < 0.5f)
						{
							spinLoss = (_break_spin * 0.5f - height) * Time.deltaTime;
						}
						else
						{
							spinLoss = (_break_spin - height) * Time.deltaTime;
						}
						if (!bBreakTime)
						{
							bBreakTime = true;
						}
					}
					else
					{
                        float mSpin = (_middle_spin - height);
                        // The drain is held at 1 per second or more, so the cap keeps shrinking on
                        // steep climbs.
                        if (mSpin < 1f)
                        {
                            mSpin = 1;
                        }
						spinLoss = mSpin * Time.deltaTime;
					}
					_ball_before_position = transform.position;
				}
				else
				{
					spinLoss = _out_spin * Time.deltaTime;
					bBreakTime = true;
				}
				
				rigidbody.maxAngularVelocity -= spinLoss;
				
				// 方向を反転させるラインを越えたかもしれない
				if (bBreakTime)
				{
					// A negative product means the roll direction along the line to the hole flipped
					// since the last step.
					float velocityProduct = oldVelocity * velo;
					// Only the first reversal cuts the cap to 30%.
					if (!bVelocityGap && velocityProduct < 0)
					{
						bVelocityGap = true;
						rigidbody.maxAngularVelocity *= 0.3f;
					}

					// The run ends when a reversed ball's cap falls below 2, when speed is 0.1 or
					// less, or when the ball drops below y -20. All rotation is frozen first.
					if ((rigidbody.maxAngularVelocity < 2f && bVelocityGap) ||
	                    (rigidbody.velocity.magnitude <= 0.1f || transform.position .y < -20)) // ボールの移動が遅すぎる場合ストップする。
					{
						rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY  | RigidbodyConstraints.FreezeRotationX ;
						StopProcess();
					}
					oldVelocity = velo;
				}
			}
		}
	}
	
	void OnCollisionStay(Collision coll)
	{
		// Also refreshed on every contact, so m_remainDist tracks the current distance to the cup.
		float currentDist = Vector3.Distance(m_startPos, transform.position);
		m_remainDist = Vector3.Distance(transform.position, m_holePos);

		// ツアーの移動距離を超えていたら終了
		if(currentDist > m_maxDist + 0.12f){
			StopProcess();
		}
	}
}
