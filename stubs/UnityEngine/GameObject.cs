// Stand-in for UnityEngine.GameObject: components, activation, tags, lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		internal bool m_dontDestroy, m_held, m_dying;
		internal long m_seq;
		string m_tag = "Untagged";
		[ThreadStatic] internal static GameObject _adding;

		public GameObject(string name)
		{
			m_name = name;
			Host.Register(this);
			m_transform = (Transform)Host.AddComponent(this, typeof(Transform), true);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored here; Unity throws when the tag is not one defined in its tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform == null || m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Host.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)Host.AddComponent(this, typeof(T), false); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] a = GetComponentsInChildren<T>(includeInactive);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> l)
		{
			if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go.m_components) if (!c.m_destroyed && c is T) l.Add((T)(object)c);
			foreach (Transform t in go.m_transform.m_children) Collect(t.m_gameObject, includeInactive, l);
		}

		/// <summary>
		/// A message with no receiving method is silently dropped, while Unity's default
		/// RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName) { Host.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, value, true); }

		public static GameObject FindWithTag(string tag)
		{
			// An undefined tag gives null in this stub, unlike Unity, which throws.
			foreach (GameObject go in Host.Objects(true)) if (go.m_tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Host.Objects(true)) if (go.m_tag == tag) l.Add(go);
			return l.ToArray();
		}
	}
}
