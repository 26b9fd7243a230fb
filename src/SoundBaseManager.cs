/*
 * Loads six sound clips from Resources when the object wakes and plays them on demand through the
 * AudioSource attached to the same object. Each clip is stored at a fixed list position, and the
 * public methods play the clip at that position with PlayOneShot, so overlapping plays do not cut
 * each other off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundBaseManager : MonoBehaviour {

	private AudioSource audio;
	private List<AudioClip> audioClip = new List<AudioClip>();

	void Awake() {
		// 0
		AudioClip _b_clip = Resources.Load("Sound/Click") as AudioClip;
		audioClip.Add(_b_clip);
		// 1
		_b_clip = Resources.Load("Sound/Coin_01") as AudioClip;
		audioClip.Add(_b_clip);
		// 2
		_b_clip = Resources.Load("Sound/Voice_Putting_0") as AudioClip;
		audioClip.Add(_b_clip);
		// 3
		_b_clip = Resources.Load("Sound/Voice_Putting_1") as AudioClip;
		audioClip.Add(_b_clip);
		// 4
		_b_clip = Resources.Load("Sound/Voice_Putting_2") as AudioClip;
		audioClip.Add(_b_clip);
		// 5
		_b_clip = Resources.Load("Sound/Voice_Putting_3") as AudioClip;
		audioClip.Add(_b_clip);

		audio = this.GetComponent<AudioSource>();
	}

	////////////////////////////////////////////////////////////////////////////
	// main
	////////////////////////////////////////////////////////////////////////////

	public void Audio_Btn_Click() {
		audio.PlayOneShot(audioClip[0]);
	}

	////////////////////////////////////////////////////////////////////////////
	// game
	////////////////////////////////////////////////////////////////////////////

	public void Audio_Coin() {
		audio.PlayOneShot(audioClip[1]);
	}
	
	public void Audio_Play_Putting(int playNum) {
		// playNum 0 to 3 plays the clips at positions 2 to 5. Any other value plays nothing.
		switch (playNum) {
		case 0:
			audio.PlayOneShot(audioClip[2]);
			break;
		case 1:
			audio.PlayOneShot(audioClip[3]);
			break;
		case 2:
			audio.PlayOneShot(audioClip[4]);
			break;
		case 3:
			audio.PlayOneShot(audioClip[5]);
			break;
		}

	}

}
