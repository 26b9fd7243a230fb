/*
 * Shows the putting angle from a sensor: once the sensor flags a shot, the measured angle plus the
 * number in an angle text is written with one decimal. The activity object is then woken and the
 * sensor's ready and shot flags are cleared. While the sensor is ready, a ready marker shows and
 * the angle reads "-".
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class OptionPutting : MonoBehaviour {

	GameObject _sensor;
	SensorScript scpSensor;
	ComActivity _comActivity;

	public GameObject angleTextObject;
	Text angleText;

	public GameObject puttingAngleObject;
	Text puttingAngleText;

    public GameObject puttingReady;


  void Start () {
		_sensor = GameObject.FindGameObjectWithTag ("Sensor");
		scpSensor = _sensor.GetComponent<SensorScript> ();
		_comActivity = GameObject.Find ("ComActivity").GetComponent<ComActivity>();

    if (angleTextObject != null) {
      angleText = angleTextObject.GetComponent<Text>();
    }

    if (puttingAngleObject != null) {
      puttingAngleText = puttingAngleObject.GetComponent<Text>();
    }
}

void Update () {

    if (scpSensor.isShot)
		{
			float straight = 0.0f;
			if (angleText != null) {
				straight = float.Parse(angleText.text);
			}
			
			// SensorInit writes 1000 on reset, so 1000 means no angle and the old text stays.
			// Example: angle 2.3 plus text 1.5 shows 3.8.
			if (scpSensor.mAngle != 1000.0f) {
				float shotAngle = scpSensor.mAngle + straight;
				puttingAngleText.text = String.Format("{0:0.0}",shotAngle);
			}

			_comActivity.reset_sleep ();
			
			// Clearing both flags makes each shot handled once. It also hides the ready marker
			// until the sensor sets isReady again.
			scpSensor.isReady = false;
			scpSensor.isShot = false;
		}

    if (scpSensor.isReady)
		{
			puttingReady.SetActive (true);
			puttingAngleText.text = ("-");
		}
		else{
			puttingReady.SetActive (false);
		}
	}
	
	void SensorInit()
	{
		if( scpSensor != null )
		if( scpSensor.isShot ) {
			scpSensor.isShot = false;
			scpSensor.mSpeed = 0.0f;
			scpSensor.mAngle = 1000.0f;
			scpSensor.mDist = 0.0f;
		}
	}
}
