/*
 * Bridges to the Android activity through Unity's Java interop. Start fetches the current activity
 * and sends "reg_screen". Each public method forwards a command string through Call, which does
 * nothing if no activity was obtained. Command takes incoming strings: the three coin strings add
 * 1000, 5000 or 10000 to a PlayerPrefs total and to the static m_insertCoin, and any other string
 * adds 0. Off Android, a right click adds _coin the same way.
 */
using UnityEngine;

public class ComActivity : MonoBehaviour {

	bool isAndroid = false;
	AndroidJavaClass m_jc = null;
	AndroidJavaObject m_ComActivity = null;
	public static int m_insertCoin = 0;

	public static int _nLang = -1;
	public static bool isMeter = true;

	public static string m_commandFromJar = string.Empty;
	bool isLang = true;
	public static int _coin = 1000;

	// Use this for initialization
	void Start () {
		
		if (Application.platform == RuntimePlatform.Android)
		{
			isAndroid = true;
		}
		// https://docs.unity3d.com/ScriptReference/AndroidJavaObject.Call.html
		try {
			m_jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// https://docs.unity3d.com/ScriptReference/AndroidJavaClass.GetStatic.html
			m_ComActivity = m_jc.GetStatic<AndroidJavaObject>("currentActivity");
			m_ComActivity.Call("Command", "reg_screen");
		}catch(System.Exception e) {
			e.ToString();
			//로컬 테스트
			m_jc = null;
			m_ComActivity = null;
		}

		if( isLang )
		{
			// Language index read from PlayerPrefs, 0 if never saved.
			_nLang = PlayerPrefs.GetInt("language",0);
		}

	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown(1) && !isAndroid )
        {
            int val = PlayerPrefs.GetInt("option_cal", 0);
            val += _coin;
            PlayerPrefs.SetInt("option_cal", val);
			m_insertCoin += _coin;
        }
	}

	public void play_stop()
	{
		Call("play_stop");
	}

	public void play_start()
	{
		Call("play_start");
	}

	public void go_sleep()
	{
		// ready message
		Call("go_sleep");
	}
		
	public void reset_sleep()
	{
		// shot message
        Call("reset_sleep");
    }

	public bool check_update()
	{
		if(m_ComActivity != null)
		{
			return m_ComActivity.Call<bool>("checkUpdate");
		}
		else
		{
			return false;
		}
	}

	public void go_update()
	{
		Call("go_update");
	}

	public void go_launcher()
	{
		Call("go_launcher");
	}

	public void Call(string c)
	{
		if( m_ComActivity == null) return;
		m_ComActivity.Call("Command",c);
	}

	private void Command(string c)
	{
		if( m_ComActivity == null) return;
		m_commandFromJar=c;
		Debug.Log("=== Command From Jar : "+c.ToString()+ " ===");

		int coin = 0;

		if( m_commandFromJar == "coin_1000" )
		{		
			coin = 1000;
		}
		else if( m_commandFromJar == "coin_5000" )
		{		
			coin = 5000;
		}
		else if( m_commandFromJar == "coin_10000" )
		{		
			coin = 10000;
		}

		int val = PlayerPrefs.GetInt("option_cal", 0);
		val += coin;
		PlayerPrefs.SetInt("option_cal", val);
		m_insertCoin += coin;
	}


}
