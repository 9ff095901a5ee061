// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour (coroutines, Invoke) and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_gameObject;
		internal long m_seq;
		internal bool m_awoken, m_enCalled;

		protected Component() { m_gameObject = GameObject._adding; }

		public override string name { get { return m_gameObject != null ? m_gameObject.name : m_name; } set { if (m_gameObject != null) m_gameObject.name = value; } }
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.m_transform : null; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }

		// engine hooks for built-in components (Animation, ParticleSystem...)
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineTick(float dt) { }
		internal virtual void EngineCopy(Component src) { }
		internal virtual bool IsEnabled { get { return true; } }
	}

	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { if (m_enabled == value) return; m_enabled = value; Host.Sync(this); } }
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
		internal override bool IsEnabled { get { return m_enabled; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Host.Call(this, methodName, value, value != null);
			IEnumerator e = r as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			return Host.StartRoutine(this, e, methodName);
		}
		public void StopAllCoroutines() { Host.StopRoutines(this, null, null); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelInvoke(this, null); }
		public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }

	}

	public partial class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Vector3 m_localScale = Vector3.one;

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// worldPositionStays is not read here, so both values behave alike, whereas Unity keeps
		/// the world position only when it is true.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays) { Host.Reparent(this, p); }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.m_gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 position
		{
			// Rotation does not exist in this stub: a world position is the parent's position plus
			// the local position scaled by the parent's lossyScale, where Unity also applies the
			// parent's rotation.
			get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = p - position;
			return new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal IEnumerator m_root;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal double m_until;
		internal int m_minFrame;
		internal bool m_done;
	}
}
