/*
 * Base for the scene controllers. It holds an inspector-assigned list of audio clips that can be
 * played by name through the shared AudioManager, a helper that fades an AudioSource to silence,
 * and an overridable fade-end hook.
 */
using UnityEngine;

public abstract class GameBasic : MonoBehaviour {

	public AudioClip[]	m_audioClips;

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	protected bool m_bgmfade;

	/// <summary>
	/// Call this once per frame while m_bgmfade is set. Volume drops by one unit per second, so a
	/// source at 1.0 is stopped after about a second, and then the flag clears.
	/// </summary>
	protected void update_bgmfade(AudioSource audiosource) {
		if(m_bgmfade) {
			if(audiosource.volume > 0.0f) {
				audiosource.volume -= Time.deltaTime*1.0f;
				if(audiosource.volume <= 0.0f) {
					audiosource.volume = 0.0f;
					audiosource.Stop();
					m_bgmfade = false;
				}
			}
		}
	}

	public AudioClip play_wave(string strName, bool isLoop = false) {
		// This is a linear search by clip name: the first match wins, and null is returned when no
		// clip has that name.
		for(int i=0; i<m_audioClips.Length; ++i) {
			AudioClip clip = m_audioClips[i];
			if(clip != null && clip.name == strName) {
				AudioManager.Instance.PlayAudioClip(clip, isLoop, true);
				return clip;
			}
		}
		return null;
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void Start () {
	}
	
	void Update () {
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public virtual void did_fade_end() {}
}
