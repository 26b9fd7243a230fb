using UnityEngine;

/// <summary>
/// The boot scene's script and the game's start: keeps the host bridge, the sensor and the menu
/// sounds across scene loads, opens the sensor's serial port and loads the main menu.
/// </summary>
public class MainScript : MonoBehaviour {

	public static ComActivity m_ComActivity = null;

	void Start () {
		GameObject com = GameObject.Find("ComActivity");
		m_ComActivity = com.GetComponent<ComActivity>();
		DontDestroyOnLoad(com);

		GameObject sensor = GameObject.FindGameObjectWithTag("Sensor");
		DontDestroyOnLoad(sensor);
		DontDestroyOnLoad(GameObject.FindGameObjectWithTag("SoundBase"));
		sensor.GetComponent<SensorScript>().StartSerial();

		Application.LoadLevel("Putting PRACTICE _no weed&Mtree");
		Application.LoadLevelAdditive("GameSelect_Putting");
	}
}
