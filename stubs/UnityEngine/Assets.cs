// Stand-in for Unity's assets and built-in components: textures, shaders, audio, text, Animation, ParticleSystem, Camera, colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public partial class Texture : Object
	{
		public TextureWrapMode wrapMode { get; set; }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public partial class Texture2D : Texture
	{
		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
	}
	public partial class RenderTexture : Texture
	{
	}
	public partial class Shader : Object
	{
	}
	public partial class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public void SetInt(string name, int value) { m_props[name] = value; }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		/// <summary>
		/// Always true in this stub, whatever the name; Unity answers whether the material's shader
		/// has that property.
		/// </summary>
		public bool HasProperty(string name) { return true; }
	}
	public static class Graphics
	{
		/// <summary>
		/// Does nothing, so dest keeps its old content; Unity renders source into dest through the
		/// material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
	public partial class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; internal set; }
	}

	public partial class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}
	public partial class AudioSource : Behaviour
	{
		float m_time;
		bool m_playing, m_paused;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public void Play() { m_playing = clip != null; m_paused = false; m_time = 0; }
		public void PlayDelayed(float delay) { Play(); m_time = -delay; }
		public void Stop() { m_playing = false; m_paused = false; m_time = 0; }
		public void Pause() { m_paused = true; }
		public void UnPause() { m_paused = false; }
		internal override void EngineEnable() { if (playOnAwake && clip != null && !m_playing) Play(); }
		internal override void EngineDisable() { m_playing = false; }
		internal override void EngineTick(float dt)
		{
			if (!m_playing || m_paused || clip == null) return;
			m_time += dt;
			if (m_time >= clip.length) { if (loop) m_time -= clip.length; else Stop(); }
		}
	}

	public partial class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}
	public partial class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}
	public partial class AnimationState
	{
		internal bool m_playing;
		internal float m_fired = -1f;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float normalizedTime { get { return clip.length > 0 ? time / clip.length : 1f; } set { time = value * clip.length; } }
	}
	public partial class Animation : Behaviour
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationClip clip
		{
			get { if (m_clip == null) m_clip = m_states.Count > 0 ? m_states[0].clip : State("Default").clip; return m_clip; }
			set { m_clip = value; if (value != null && Find(value.name) == null) AddClip(value, value.name); }
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s == null) { s = new AnimationState { name = newName }; m_states.Add(s); }
			s.clip = clip; s.wrapMode = clip.wrapMode;
		}
		/// <summary>
		/// Asking for an unknown name adds an empty state with a one-second clip; Unity's indexer
		/// gives null. For the same reason Play with an unknown name returns true here, where Unity
		/// returns false.
		/// </summary>
		public AnimationState this[string name] { get { return State(name); } }
		AnimationState Find(string n) { foreach (AnimationState s in m_states) if (s.name == n) return s; return null; }
		AnimationState State(string n)
		{
			AnimationState s = Find(n);
			if (s == null) AddClip(new AnimationClip { name = n }, n);
			return Find(n);
		}
		public bool Play() { return Play(clip.name); }
		public bool Play(string animation)
		{
			if (!isActiveAndEnabled) return false;
			AnimationState st = State(animation);
			foreach (AnimationState s in m_states) if (s != st) { s.m_playing = false; s.time = 0; }
			st.time = 0; st.m_playing = true; st.m_fired = -1f;
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_states) { s.m_playing = false; s.time = 0; } }
		internal override void EngineEnable() { if (playAutomatically && (m_clip != null || m_states.Count > 0)) Play(); }
		internal override void EngineDisable() { Stop(); }
		internal override void EngineCopy(Component src)
		{
			m_states.Clear();
			foreach (AnimationState s in ((Animation)src).m_states) m_states.Add(new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed });
		}
		internal override void EngineTick(float dt)
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.m_playing) continue;
				float len = s.clip.length, from = s.time, to = from + dt * s.speed;
				WrapMode wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				// PingPong is run like Loop, always forward, where Unity plays back and forth.
				bool loop = wm == WrapMode.Loop || wm == WrapMode.PingPong;
				if (!loop && to >= len) to = len;
				foreach (AnimationEvent e in s.clip.m_events.ToArray())
				{
					float et = e.time;
					if (loop && len > 0) { while (et + len <= from) et += len; }
					if ((et > from || (from == 0 && et == 0 && s.m_fired < 0)) && et <= to && !m_destroyed)
						SendMessage(e.functionName);
				}
				s.m_fired = to;
				s.time = to;
				if (!loop && to >= len && wm != WrapMode.ClampForever) s.m_playing = false;
			}
		}
	}

	public partial class ParticleSystem : Component
	{
		float m_time;
		bool m_playing;
		public bool loop { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		/// <summary>
		/// Fixed at one second in this stub; Unity reads the duration set on the system's main
		/// module.
		/// </summary>
		public float duration { get { return 1f; } }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		public void Play() { m_playing = true; m_time = 0; }
		public void Stop() { m_playing = false; }
		internal override void EngineEnable() { if (playOnAwake) Play(); }
		internal override void EngineDisable() { m_playing = false; }
		internal override void EngineTick(float dt)
		{
			if (!m_playing) return;
			m_time += dt;
			if (m_time >= duration) { if (loop) m_time -= duration; else m_playing = false; }
		}
	}

	public partial class Camera : Behaviour
	{
		float m_size = -1f;
		/// <summary>
		/// Until set, half the screen height, so one world unit is one pixel; Unity's default is 5.
		/// Every camera here is treated as orthographic.
		/// </summary>
		public float orthographicSize { get { return m_size < 0 ? Screen.height / 2f : m_size; } set { m_size = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (GameObject go in Host.Objects(true))
					foreach (Component c in go.m_components)
						if (c is Camera && ((Camera)c).enabled && !c.m_destroyed)
						{
							// A camera tagged MainCamera wins; failing that, the first enabled
							// camera found is returned, where Unity returns null if none is
							// tagged.
							if (go.tag == "MainCamera") return (Camera)c;
							if (any == null) any = (Camera)c;
						}
				return any;
			}
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position; float h = orthographicSize * 2, w = h * aspect;
			return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position; float h = orthographicSize * 2, w = h * aspect;
			return new Vector3(c.x + (v.x - 0.5f) * w, c.y + (v.y - 0.5f) * h, c.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
			return new Ray(o, Vector3.forward);
		}
	}

	public partial class Collider : Component
	{
		bool m_colliderEnabled = true;
		public bool enabled { get { return m_colliderEnabled; } set { m_colliderEnabled = value; } }
		internal override bool IsEnabled { get { return m_colliderEnabled; } }
		internal virtual bool Contains(Vector3 p) { return false; }
		/// <summary>
		/// Only tests whether the ray's origin lies inside the collider in x and y; direction,
		/// depth and maxDistance are ignored, and the base Collider never hits, unlike Unity's true
		/// ray test.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!m_colliderEnabled || !m_gameObject.activeInHierarchy || !Contains(ray.origin)) return false;
			hitInfo = new RaycastHit { point = ray.origin, distance = 0, collider = this };
			return true;
		}
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		/// <summary>
		/// The default size is 100 by 100 by 1, where Unity's is 1 by 1 by 1.
		/// </summary>
		public Vector3 size { get; set; } = new Vector3(100, 100, 1);
		internal override bool Contains(Vector3 p)
		{
			Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center);
			float hx = Math.Abs(s.x * size.x) / 2, hy = Math.Abs(s.y * size.y) / 2;
			return p.x >= c.x - hx && p.x <= c.x + hx && p.y >= c.y - hy && p.y <= c.y + hy;
		}
	}
}
