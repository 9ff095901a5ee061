// Stands in for EasyMotion2D's SpriteAnimation: plays a clip for its length (scaled by its state's speed), raising its events by SendMessage, then stops, loops or holds (ClampForever).
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteAnimation : MonoBehaviour
	{
		public bool playAutomatically = true;
		internal List<SpriteAnimationClip> clips = new List<SpriteAnimationClip>();
		Dictionary<string, SpriteAnimationState> m_states;
		SpriteAnimationClip m_clip;
		SpriteAnimationState m_state;
		float m_time;
		bool m_playing;
		bool m_paused;
		int m_playCount;

		public void AddClip(SpriteAnimationClip clip)
		{
			clips.Add(clip);
		}

		public SpriteAnimationClip clip
		{
			get { return m_clip != null ? m_clip : (clips.Count > 0 ? clips[0] : null); }
		}

		public SpriteAnimationState this[string name]
		{
			get
			{
				if (m_states == null)
					m_states = new Dictionary<string, SpriteAnimationState>();
				SpriteAnimationState state;
				if (!m_states.TryGetValue(name, out state))
				{
					state = new SpriteAnimationState { name = name };
					m_states[name] = state;
				}
				return state;
			}
		}

		public bool Play(string name)
		{
			m_clip = clips.Find(delegate (SpriteAnimationClip c) { return c.name == name; });
			if (m_clip == null)
				m_clip = new SpriteAnimationClip(name, 1f, false);
			m_state = this[name];
			m_time = 0f;
			m_playing = true;
			m_paused = false;
			m_playCount++;
			return true;
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_time = 0f;
		}

		public void Pause(string name)
		{
			if (m_playing && m_clip.name == name)
				m_paused = true;
		}

		public void Resume(string name)
		{
			if (m_playing && m_clip.name == name)
				m_paused = false;
		}

		public bool IsPlaying(string name)
		{
			return m_playing && !m_paused && m_clip.name == name;
		}

		void Start()
		{
			if (playAutomatically && m_clip == null && clips.Count > 0)
				Play(clips[0].name);
		}

		void Update()
		{
			if (!m_playing || m_paused || m_time >= m_clip.length && m_clip.wrapMode == WrapMode.ClampForever)
				return;
			float from = m_time;
			m_time += Time.deltaTime * m_state.speed;
			for (int guard = 0; guard < 100; guard++)
			{
				bool end = m_time >= m_clip.length;
				if (!Raise(from, end ? m_clip.length : m_time, end))
					return;
				if (!end)
					return;
				if (!m_clip.loop || m_clip.length <= 0f)
				{
					m_playing = m_clip.wrapMode == WrapMode.ClampForever;
					m_time = m_clip.length;
					return;
				}
				m_time -= m_clip.length;
				from = 0f;
			}
		}

		// raises the events in [from, to) (to included at the clip's end); false when a receiver stopped or replayed the animation
		bool Raise(float from, float to, bool end)
		{
			int count = m_playCount;
			SpriteAnimationClip playing = m_clip;
			for (int i = 0; i < playing.events.Count; i++)
			{
				SpriteAnimationEvent e = playing.events[i];
				if (e.time < from || e.time > to || (e.time == to && !end))
					continue;
				GameObject receiver = Receiver(e.functionName);
				if (receiver != null)
					receiver.SendMessage(e.functionName, e);
				if (count != m_playCount || !m_playing || this == null)
					return false;
			}
			return true;
		}

		// the event goes to this object, or, when none of its scripts has the method, to the nearest parent that has it
		GameObject Receiver(string functionName)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
				{
					if (Host.Methods(mb.GetType(), functionName).Length > 0)
						return t.gameObject;
				}
			}
			return null;
		}
	}
}
