/*
 * Shows a score result on the UI object named "ScoreMsg", which Start finds. SetText loads either
 * a 29-frame sprite sequence from Resources or a single still image, depending on the message.
 * Play shows the object and lets FixedUpdate advance one tick each time more than 0.03 seconds
 * have passed. Frames change only while m_rootName is not "wait". After frame 29 the name switches
 * to "wait", and at index 120 playback stops and the object is hidden.
 */
using UnityEngine;
using System.Collections.Generic; 

public class ScoreMsgFor2DImage : MonoBehaviour {
	private const float				TICK_TIME = 0.03f;

	private GameObject              m_ScoreMsg=null;
	private float m_lastTime=0;
	private bool m_bPlay = false;
	string m_rootName = string.Empty;
	List< Sprite > m_imageList =new List<Sprite>();
	/// <summary>
	/// This index is 1-based: tick n shows m_imageList[n-1].
	/// </summary>
	int m_index = 1;
	private MatchPlayManager		m_MatchPlayManager  = null;

	void Start () {
		m_ScoreMsg = GameObject.Find("ScoreMsg");
	}
	
	void Update () {
	}

	void FixedUpdate () {
		if( m_bPlay){
			float now = Time.time;
			if( now - m_lastTime > TICK_TIME ){
				m_lastTime = now;

				// "wait" skips the frame change. SetText leaves it set for still images and for
				// unknown messages, which keeps the empty list from being indexed.
				if( m_rootName == "wait" ){
				}else{
					m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = m_imageList[m_index-1];
				}

				m_index ++;

				// Ticks at indexes 1–29 show frames, and then 90 wait ticks follow. That makes 119
				// ticks, at least about 3.6 seconds.
				if( m_index >= 120 ){
					m_bPlay = false;
					Hide();
				}else if( m_index >= 30 ){
					m_rootName = "wait";
				}
			}
		}
	}
	public void SetText( string msg )
	{
		// Resets the frame counter, so SetText belongs before Play.
		m_index = 1;
		m_rootName = "wait";
		m_imageList.Clear();
		if( msg == "HoleInOne" ){
			// Frames load as six-digit zero-padded names, 000001 through 000029.
			m_rootName = "score/hole_in/hoin_";
			for(int i=1;i<=29;i++){
				Sprite image = Resources.Load (m_rootName + i.ToString("000000"), typeof (Sprite)) as Sprite;
				m_imageList.Add(image);
			}
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = m_imageList[0];
		}else if( msg == "Eagle" ){
			m_rootName = "score/eagle/eagle_";
			for(int i=1;i<=29;i++){
				Sprite image = Resources.Load (m_rootName + i.ToString("000000"), typeof (Sprite)) as Sprite;
				m_imageList.Add(image);
			}
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = m_imageList[0];
		}else if( msg == "Birdie" ){
			m_rootName = "score/birdie/dirdie_";
			for(int i=1;i<=29;i++){
				Sprite image = Resources.Load (m_rootName + i.ToString("000000"), typeof (Sprite)) as Sprite;
				m_imageList.Add(image);
			}
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = m_imageList[0];
		}else if( msg == "Par" ){
			m_rootName = "score/par/par_";
			for(int i=1;i<=29;i++){
				Sprite image = Resources.Load (m_rootName + i.ToString("000000"), typeof (Sprite)) as Sprite;
				m_imageList.Add(image);
			}
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = m_imageList[0];
		}else if( msg == "Bogey" ){
			Sprite image = Resources.Load ("score/bogey", typeof (Sprite)) as Sprite;
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = image ;
		}else if( msg == "Double Bogey" ){
			Sprite image = Resources.Load ("score/double_bogey", typeof (Sprite)) as Sprite;
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = image ;
		}else if( msg == "Triple Bogey" ){
			Sprite image = Resources.Load ("score/triple_bogey", typeof (Sprite)) as Sprite;
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = image ;
		}else if( msg == "Quadruple Bogey" ){
			Sprite image = Resources.Load ("score/quadruple_bogey", typeof (Sprite)) as Sprite;
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = image ;
		}else if( msg == "Double Par" ){
			Sprite image = Resources.Load ("score/double_par", typeof (Sprite)) as Sprite;
			m_ScoreMsg.GetComponent<UnityEngine.UI.Image>().sprite = image ;
		}
	}

	// 実際に描画
	public void Show(){
		m_ScoreMsg.SetActive(true);
	}
	public void Hide(){
		m_ScoreMsg.SetActive(false);
	}
	public void Play(){
		 this.Show();
		m_bPlay = true;
	}
}
