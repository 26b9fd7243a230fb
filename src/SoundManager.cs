/*
 * Loads a fixed, ordered list of sound clips from Resources in Awake and plays them through the
 * AudioSource on the same GameObject. Each public method picks its clips by list position. The
 * background clip loops as the source's own clip, while effects and fanfares use PlayOneShot so
 * they layer over it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake from the same GameObject, so the play methods need Awake to have run and an
	/// AudioSource to be attached.
	/// </summary>
	private AudioSource audio;
	public List<AudioClip> audioClip = new List<AudioClip>();

	void Awake ()
	{
		// Clips go in at fixed positions, and the play methods index by those positions: 0
		// background, 1 hit, 2 empty, 3 cup bounce, 4 to 9 eagle, birdie and par
		// fanfare-and-ending pairs, 10 ready, 11 and 12 voices, 13 other fanfare, 14 fail fanfare.
		// A clip that fails to load is added as null, so later positions do not shift.
		AudioClip clip;
		clip = Resources.Load ("Sound/BG_Bird") as AudioClip;
		audioClip.Add (clip);

		clip = Resources.Load ("Sound/Hit") as AudioClip;
		audioClip.Add (clip);

		// A null placeholder keeps slot 2 filled, so the clips after it land on the indices the
		// play methods use.
		audioClip.Add (null);

		clip = Resources.Load ("Sound/Effect_Bound_Cup") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/Eagle_Fanfare") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/eagle_end") as AudioClip;
		audioClip.Add (clip);

		clip = Resources.Load ("Sound/Birdie_Fanfare") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/birdy_end") as AudioClip;
		audioClip.Add (clip);

		clip = Resources.Load ("Sound/Par_Fanfare") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/par_end") as AudioClip;
		audioClip.Add (clip);

		clip = Resources.Load ("Sound/Ready") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/Voice_awoo") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/Voice_NicePut") as AudioClip;
		audioClip.Add (clip);
		clip = Resources.Load ("Sound/Other_Fanfare") as AudioClip;
		audioClip.Add (clip);

		clip = Resources.Load ("Sound/Fail_Fanfare") as AudioClip;
		audioClip.Add (clip);

		audio = GetComponent<AudioSource> ();
	}

	public void End ()
	{
		audio.Stop ();
		for (int i = 0; i < audioClip.Count; i++) {
			// Skips the null placeholder, since UnloadAsset needs an actual asset.
			if (audioClip [i] != null) {
				Resources.UnloadAsset (audioClip [i]);

			}
		}
	}


	public void Audio_BG_ON ()
	{
		// Set as the source's own looping clip rather than a one-shot, so Audio_BG_OFF's Stop can
		// end it.
		audio.clip = audioClip [0];
		audio.loop = true;
		audio.Play ();
	}

	public void Audio_BG_OFF ()
	{
		audio.Stop ();
	}


	public void Audio_HoleCup ()
	{
		// Both one-shots start in the same call, so the two clips sound together over the
		// background.
		audio.PlayOneShot (audioClip [3]);
		audio.PlayOneShot (audioClip [9]);
	}

	public void Audio_HoleIn ()
	{
		audio.PlayOneShot (audioClip [4]);
		audio.PlayOneShot (audioClip [5]);
	}

	public void Audio_HoleYellow ()
	{
		audio.PlayOneShot (audioClip [6]);
		audio.PlayOneShot (audioClip [7]);
	}

	public void Audio_HoleRed ()
	{
		audio.PlayOneShot (audioClip [8]);
		audio.PlayOneShot (audioClip [9]);
	}

	public void Audio_HoleOther ()
	{
		audio.PlayOneShot (audioClip [13]);
	}

	public void Audio_HoleFail ()
	{
		audio.PlayOneShot (audioClip [14]);
	}


	public void Audio_Hit ()
	{
		audio.PlayOneShot (audioClip [1]);
	}

	public void Audio_Btn_Click ()
	{
		audio.PlayOneShot (audioClip [2]);
	}

	public void Audio_Ready ()
	{
		audio.PlayOneShot (audioClip [10]);
	}

	public void Audio_Awoo ()
	{
		audio.PlayOneShot (audioClip [11]);
	}

	public void Audio_NicePut ()
	{
		audio.PlayOneShot (audioClip [12]);
	}
}
