/*
 * Moves a camera rig that follows the ball during a putt. ReadyTransform places the rig 2.1 up and
 * 2.2 behind the ball, pitches the child camera 20 degrees and clears the follow state; BallCtrl
 * then calls MoveTransform(ball, hole) each fixed step of a shot. While the ball is more than 2.5
 * away, the rig yaws toward it and eases forward. Once the hole distance starts growing, turning
 * stops (bUp); if the ball is also beyond 0.8 from the hole, the rig instead tilts and climbs with
 * the change in hole distance (bUp2).
 */
using UnityEngine;
using System;

public class CameraCtrl : MonoBehaviour
{
    public GameObject camera;
    private float tempDis = 0.0f;
    /// <summary>
    /// Follow distance; the rig only moves while the ball is farther away than this.
    /// </summary>
    private float _MoveCamera = 2.5f;

    private float _HeightCamera = 2.1f;
    /// <summary>
    /// When the rig is more than 1.2 above the ball it sinks each call; at 2.1 above, by (1.2 −
    /// 2.1) × deltaTime.
    /// </summary>
    private float _HeightMinCamera = 1.2f; 


	private float oldHoleDistance = 0.0f;
	private float oldSpeed = 0.0f;

	private float oldSideOffset = 0.0f;
	public bool bUp = false;
	private bool bUp2 = false;
	private float yVelocity = 0.0f;

    public void ReadyTransform(Vector3 position, Quaternion rotation)
    {
        base.transform.rotation = Quaternion.Euler(Vector3.zero);
		camera.transform.rotation = Quaternion.Euler( new Vector3 (20f, 0f, 0f));
        this.transform.position = position;
        this.transform.rotation = rotation;
		base.transform.Rotate(new Vector3(0f, 0f, -rotation.eulerAngles.z));
		base.transform.Translate (new Vector3 (0f,_HeightCamera,-2.2f));

		tempDis = 0.0f;
		oldHoleDistance = 0.0f;
		oldSpeed = 0.0f;
		oldSideOffset = 0.0f;
		this.bUp2 = bUp = false;
    }

	public void MoveTransform( float dis )
    {
            base.transform.Translate(0f,0f,dis);  
    }

    public void MoveTransform(Transform ball,Transform hole)
    {
        float balldis = Vector3.Distance(this.transform.position, ball.position);
        float holedis = Vector3.Distance(ball.position, hole.position);

        float sideOffset = base.transform.InverseTransformPoint(ball.transform.position).x;
        float holeDistChange = Math.Abs(oldHoleDistance - holedis);

        if (balldis > _MoveCamera)
		{
			if(!bUp2){
                float updown;
                updown = transform.position.y - ball.transform.position.y;
                if(updown > _HeightMinCamera)
                {
                    updown = (_HeightMinCamera - updown) * Time.deltaTime;
                }
                else
                {
                    updown = 0f;
                }


				// Closes 4 × deltaTime of the gap beyond 2.5 each call; at a deltaTime of 0.02,
				// that is 8%.
				float easing = Time.deltaTime * 4f;
				if(!bUp){
					Vector3 forward = ball.position - base.transform.position;     
					Vector3 target = new Vector3(forward.x, ball.position.y, forward.z);     
					Quaternion lookRotation = Quaternion.LookRotation(target);     
					float targetYaw = Mathf.SmoothDampAngle(base.transform.rotation.eulerAngles.y, lookRotation.eulerAngles.y, ref this.yVelocity, 0f);     
					float yawStep = (targetYaw - base.transform.rotation.eulerAngles.y) * easing;     
					base.transform.rotation = Quaternion.Euler(base.transform.rotation.eulerAngles.x, base.transform.rotation.eulerAngles.y + yawStep, base.transform.rotation.eulerAngles.z); 

                    base.transform.Translate(0f, updown, (balldis - (_MoveCamera)) * easing);
                }else{
                    base.transform.Translate(0, 0, (balldis - (_MoveCamera)) * easing);
				}


				// oldHoleDistance is 0 after ReadyTransform, so the first call cannot set bUp.
				if(oldHoleDistance > 0.0f && oldHoleDistance < holedis){
					this.bUp = true;
					if(holedis > 0.8f){
						this.bUp2 = true;
					}
				}
			}else{
				// Pitches by as many degrees as the hole distance changed, and drifts with the
				// ball's sideways motion in rig space.
				base.transform.Rotate(new Vector3(holeDistChange,0,0));
                base.transform.Translate((sideOffset - oldSideOffset) * 0.2f, holeDistChange * 0.1f, holeDistChange * 0.1f);
			}
        }

		oldSideOffset = sideOffset;
        oldHoleDistance = holedis;

    }


}
