using UnityEngine;
using System.Collections.Generic;

// Sound singleton: one AudioSource for the background music (BGA), a few for effects.
// Music follows Define._enablemusic (mute), effects Define._enablesound (not started / muted).
public class AudioManager : MonoBehaviour
{
	const int MAX_EFFECT = 8;

	static AudioManager m_instance;
	public static AudioManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("AudioManager");
				m_instance = go.AddComponent<AudioManager>();
				DontDestroyOnLoad(go);
			}
			return m_instance;
		}
	}

	AudioSource m_bga;
	List<AudioSource> m_effects = new List<AudioSource>();
	int m_nextEffect;

	void Awake()
	{
		m_instance = this;
		m_bga = gameObject.AddComponent<AudioSource>();
	}

	/// <summary> isEffect false: plays on the BGA channel (music); delay in seconds </summary>
	public void PlayAudioClip(AudioClip clip, bool isLoop = false, bool isEffect = true, float volume = 1.0f, float delay = 0.0f)
	{
		if (clip == null) return;

		AudioSource src = m_bga;
		if (isEffect)
		{
			if (!GameDefine.Define._enablesound) return;
			src = GetEffectSource();
			src.mute = false;
		}
		else
		{
			src.Stop();
			src.mute = !GameDefine.Define._enablemusic;
		}

		src.clip = clip;
		src.loop = isLoop;
		src.volume = volume;
		if (delay > 0.0f) src.PlayDelayed(delay);
		else src.Play();
	}

	AudioSource GetEffectSource()
	{
		foreach (AudioSource s in m_effects)
			if (!s.isPlaying) return s;

		if (m_effects.Count < MAX_EFFECT)
		{
			AudioSource s = gameObject.AddComponent<AudioSource>();
			m_effects.Add(s);
			return s;
		}

		m_nextEffect = (m_nextEffect + 1) % MAX_EFFECT;
		m_effects[m_nextEffect].Stop();
		return m_effects[m_nextEffect];
	}

	public void StopAudioClip(AudioClip clip)
	{
		foreach (AudioSource s in m_effects)
			if (s.clip == clip) s.Stop();
	}

	public void PlayBGAClip(AudioClip clip, bool isLoop)
	{
		PlayAudioClip(clip, isLoop, false);
	}

	public void StopBGA()
	{
		m_bga.Stop();
		m_bga.clip = null;
	}

	public void PauseBGA()
	{
		m_bga.Pause();
	}

	public void ResumeBGA()
	{
		if (m_bga.clip != null) m_bga.UnPause();
	}

	public bool isBGAOpend()
	{
		return m_bga.clip != null;
	}

	/// <summary> option panel: music on/off (GameRuns starts the battle music at volume 0 when off) </summary>
	public void BGAOnOff(bool on)
	{
		m_bga.mute = !on;
		if (on && m_bga.volume <= 0.0f) m_bga.volume = 1.0f;
	}

	/// <summary> option panel: effects on/off </summary>
	public void EffectOnOff(bool on)
	{
		foreach (AudioSource s in m_effects)
			s.mute = !on;
	}
}
