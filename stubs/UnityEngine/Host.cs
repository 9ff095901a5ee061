// The engine loop behind the stand-in: scene registry, messages, frames, coroutines, Invoke, Destroy, scenes, prefabs,
// placeholders and Instantiate; plus the host-facing surface used by play/ and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		public static readonly Dictionary<string, Type> Placeholders = new Dictionary<string, Type>();
		public static string PlayerPrefsPath;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static event Action<string> SceneLoaded;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();	// exceptions thrown by scripts (logged, as Unity does)

		static long _seq;
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Component> _comps = new List<Component>();
		static readonly List<Coroutine> _routines = new List<Coroutine>();
		static readonly List<Inv> _invokes = new List<Inv>();
		static readonly List<Action> _nextFrame = new List<Action>();	// a service's answers, due at the start of the next frame
		static readonly List<KeyValuePair<Object, double>> _doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static readonly Dictionary<Component, HashSet<string>> _keepNull = new Dictionary<Component, HashSet<string>>();
		static string _pendingScene;
		static bool _inFrame, _pausePending;
		static int _callDepth, _buildDepth, _resumeFrame = -1, _phDepth;
		static bool _buildScene;
		static List<GameObject> _built;

		class Inv { public MonoBehaviour mb; public string name; public double at; public float rate; }

		// ---- host surface ----
		public static void Reset()
		{
			foreach (GameObject go in _objects) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
			_objects.Clear(); _comps.Clear(); _routines.Clear(); _invokes.Clear(); _nextFrame.Clear(); _doomed.Clear(); _assets.Clear(); _keepNull.Clear();
			OpenedUrls.Clear(); Exceptions.Clear();
			_pendingScene = null; _pausePending = false; _resumeFrame = -1;
			Time._time = 0; Time._frame = 0; Time._dt = 1f / 30f;
			Input._down = false; Input._pos = Vector3.zero;
			Application.targetFrameRate = -1;
			Random._rng = new System.Random(0);
			PlayerPrefs.Load();
		}
		public static void LoadScene(string name) { if (_inFrame || _callDepth > 0) _pendingScene = name; else DoLoad(name); }
		public static void Step()
		{
			_inFrame = true;
			try
			{
				// Delta time is fixed at one over the target frame rate, or one thirtieth when
				// that is unset, and game time advances by exactly that much per Step. For
				// example, a target of 60 gives 1/60 each Step. Unity measures the real length of
				// each frame instead.
				Time._dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
				Time._frame++;
				Time._time += Time._dt;
				foreach (Action a in _nextFrame.ToArray()) { _nextFrame.Remove(a); a(); }
				Component[] comps = _comps.ToArray();
				foreach (Component c in comps)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_enCalled && !mb.m_started && !mb.m_destroyed)
					{
						mb.m_started = true;
						IEnumerator e = Call(mb, "Start", null, false) as IEnumerator;
						if (e != null) StartRoutine(mb, e, "Start");
					}
				}
				// FixedUpdate runs exactly once per Step, with the same delta as Update. Unity
				// drives it from a separate fixed timestep, so it may run zero or several times in
				// one frame.
				Each(comps, "FixedUpdate");
				Each(comps, "Update");
				RunRoutines(false);
				RunInvokes();
				foreach (Component c in comps) if (!(c is MonoBehaviour) && c.m_enCalled && !c.m_destroyed) c.EngineTick(Time._dt);
				Each(comps, "LateUpdate");
				Each(comps, "OnGUI");
				RunRoutines(true);
				for (int i = 0; i < _doomed.Count; i++)
					if (_doomed[i].Value <= Time._time + 1e-6) { Object o = _doomed[i].Key; _doomed.RemoveAt(i--); DestroyNow(o); }
			}
			finally { _inFrame = false; }
			if (_pendingScene != null) { string s = _pendingScene; _pendingScene = null; DoLoad(s); }
			if (_resumeFrame >= 0 && Time._frame >= _resumeFrame) { _resumeFrame = -1; Resume(); }
			if (_pausePending) { _pausePending = false; Pause(); _resumeFrame = Time._frame + 1; }
		}
		public static void Wait(float seconds) { double end = Time._time + seconds; while (Time._time < end - 1e-6) Step(); }
		public static bool Tap(string nameSuffix)
		{
			foreach (GameObject go in Objects(true))
			{
				string p = PathOf(go);
				if (p != nameSuffix && !p.EndsWith("/" + nameSuffix)) continue;
				Collider col = go.GetComponent<Collider>();
				if (col != null && !col.enabled) return false;
				Send(go, "OnClick", null, false);
				Step();
				return true;
			}
			return false;
		}
		public static void Touch(Vector3 screenPos)
		{
			Input._pos = screenPos;
			Input._down = true;
			Step();
			Input._down = false;
			Step();
		}
		public static void Pause() { Broadcast("OnApplicationFocus", false, true); Broadcast("OnApplicationPause", true, true); }
		public static void Resume() { Broadcast("OnApplicationPause", false, true); Broadcast("OnApplicationFocus", true, true); }
		public static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.m_transform.m_parent; t != null; t = t.m_parent) p = t.m_gameObject.name + "/" + p;
			return p;
		}
		public static List<GameObject> Objects(bool activeOnly)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in _objects.ToArray()) if (go.m_transform.m_parent == null) Walk(go, activeOnly, l);
			return l;
		}
		static void Walk(GameObject go, bool activeOnly, List<GameObject> l)
		{
			if (go.m_destroyed || (activeOnly && !go.m_activeSelf)) return;
			l.Add(go);
			foreach (Transform t in go.m_transform.m_children) Walk(t.m_gameObject, activeOnly, l);
		}
		public static void KeepNull(Component c, string field)
		{
			HashSet<string> s;
			if (!_keepNull.TryGetValue(c, out s)) _keepNull[c] = s = new HashSet<string>();
			s.Add(field);
		}

		// ---- registry ----
		internal static void Register(GameObject go)
		{
			go.m_seq = ++_seq;
			if (_buildDepth > 0) { go.m_held = true; go.m_inScene = _buildScene; _built.Add(go); }
			else go.m_inScene = true;
			if (go.m_inScene) _objects.Add(go);
		}
		internal static Component AddComponent(GameObject go, Type type, bool bare)
		{
			GameObject prev = GameObject._adding;
			GameObject._adding = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { GameObject._adding = prev; }
			c.m_gameObject = go;
			c.m_seq = ++_seq;
			go.m_components.Add(c);
			if (go.m_inScene) _comps.Add(c);
			if (!bare && !go.m_held) { Fill(c); Sync(c); }
			return c;
		}
		internal static List<Object> FindAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in Objects(true))
			{
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}
		internal static void Reparent(Transform t, Transform p)
		{
			if (t.m_parent == p || (p != null && p.IsChildOf(t))) return;
			bool keepWorld = !t.m_gameObject.m_held && (p == null || !p.m_gameObject.m_held);
			Vector3 wp = t.position, ws = t.lossyScale;
			if (t.m_parent != null) t.m_parent.m_children.Remove(t);
			t.m_parent = p;
			if (p != null) p.m_children.Add(t);
			if (keepWorld)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				t.m_localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
				t.position = wp;
			}
			SyncTree(t.m_gameObject);
		}

		// ---- activation ----
		internal static void SyncTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) Sync(c);
			foreach (Transform t in go.m_transform.m_children.ToArray()) SyncTree(t.m_gameObject);
		}
		static bool Live(Component c)
		{
			GameObject go = c.m_gameObject;
			return !c.m_destroyed && !go.m_destroyed && !go.m_dying && go.m_inScene && !go.m_held && go.activeInHierarchy;
		}
		internal static void Sync(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (Live(c) && !c.m_awoken)
			{
				c.m_awoken = true;
				if (mb != null) { Call(mb, "Awake", null, false); Call(mb, "OnApplicationPause", false, true); }	// as Unity does when an object starts
			}
			bool live = Live(c) && c.m_awoken, en = live && c.IsEnabled;
			if (en && !c.m_enCalled)
			{
				c.m_enCalled = true;
				if (mb != null) Call(mb, "OnEnable", null, false); else c.EngineEnable();
			}
			else if (!en && c.m_enCalled)
			{
				c.m_enCalled = false;
				if (mb != null) Call(mb, "OnDisable", null, false); else c.EngineDisable();
			}
			if (!live && mb != null) StopRoutines(mb, null, null);
		}

		// ---- messages ----
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!_methods.TryGetValue(type, out d)) _methods[type] = d = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (!d.TryGetValue(name, out r))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
				d[name] = r = l.ToArray();
			}
			return r;
		}
		internal static object Call(Component target, string name, object value, bool hasArg)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo best = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				bool fits = hasArg ? ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) : ps.Length == 0;
				if (fits) { best = m; break; }
				if (best == null) best = m;
			}
			ParameterInfo[] bp = best.GetParameters();
			object[] args = null;
			if (bp.Length == 1)
			{
				object a = hasArg ? value : null;
				if (a == null && bp[0].ParameterType.IsValueType) a = Activator.CreateInstance(bp[0].ParameterType);
				else if (a != null && !bp[0].ParameterType.IsInstanceOfType(a)) a = Convert.ChangeType(a, bp[0].ParameterType);
				args = new object[] { a };
			}
			_callDepth++;
			try { return best.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e, target, name); return null; }
			finally { _callDepth--; }
		}
		static void Report(Exception e, Component target, string what)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("Exception in " + (target != null ? target.GetType().Name + "." : "") + what + ": " + e);
		}
		internal static void Send(GameObject go, string name, object value, bool hasArg)
		{
			if (Object.IsNull(go) || !go.m_inScene || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) Call(c, name, value, hasArg);
		}
		internal static void Broadcast(string name, object value, bool hasArg)
		{
			foreach (Component c in _comps.ToArray())
				if (c is MonoBehaviour && c.m_awoken && Live(c)) Call(c, name, value, hasArg);
		}
		static void Each(Component[] comps, string name)
		{
			foreach (Component c in comps)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_started && mb.m_enCalled && !mb.m_destroyed) Call(mb, name, null, false);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (!Live(mb)) { Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!"); return null; }
			Coroutine co = new Coroutine { m_owner = mb, m_method = method, m_root = e };
			co.m_stack.Push(e);
			_routines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				_callDepth++;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Report(ex, co.m_owner, "coroutine " + co.m_method); co.m_done = true; return; }
				finally { _callDepth--; }
				if (!more) { co.m_stack.Pop(); if (co.m_stack.Count == 0) co.m_done = true; continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				co.m_wait = y;
				co.m_minFrame = y is WaitForEndOfFrame ? Time._frame : Time._frame + 1;
				if (y is WaitForSeconds) co.m_until = Time._time + ((WaitForSeconds)y).m_seconds;
				return;
			}
		}
		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine co in _routines.ToArray())
			{
				if (co.m_done) continue;
				if (!Live(co.m_owner)) { co.m_done = true; continue; }
				object w = co.m_wait;
				if (Time._frame < co.m_minFrame || (w is WaitForEndOfFrame) != endOfFrame) continue;
				if (w is WaitForSeconds && Time._time < co.m_until - 1e-6) continue;
				if (w is WWW && !((WWW)w).isDone) continue;
				if (w is Coroutine && !((Coroutine)w).m_done) continue;
				Advance(co);
			}
			_routines.RemoveAll(c => c.m_done);
		}
		internal static void StopRoutines(MonoBehaviour mb, string method, IEnumerator e)
		{
			foreach (Coroutine co in _routines)
				if (co.m_owner == (object)mb && (method == null || co.m_method == method) && (e == null || co.m_root == e)) co.m_done = true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			_invokes.Add(new Inv { mb = mb, name = name, at = Time._time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { _invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name)); }
		internal static void NextFrame(Action a) { _nextFrame.Add(a); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return _invokes.Exists(i => i.mb == (object)mb && i.name == name); }
		static void RunInvokes()
		{
			foreach (Inv i in _invokes.ToArray())
			{
				if (!_invokes.Contains(i)) continue;
				if (i.mb.m_destroyed) { _invokes.Remove(i); continue; }
				if (i.at > Time._time + 1e-6) continue;
				if (i.rate > 0) i.at += i.rate; else _invokes.Remove(i);
				Call(i.mb, i.name, null, false);
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o, float t) { if (!Object.IsNull(o)) _doomed.Add(new KeyValuePair<Object, double>(o, Time._time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (comp is Transform) go = comp.m_gameObject;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				Walk(go, false, all);
				foreach (GameObject g in all) g.m_dying = true;
				SyncTree(go);
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour && c.m_awoken) Call(c, "OnDestroy", null, false);
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				foreach (GameObject g in all)
				{
					g.m_destroyed = true;
					_objects.Remove(g);
					foreach (Component c in g.m_components) Forget(c);
				}
			}
			else if (comp != null)
			{
				comp.m_destroyed = true;
				Sync(comp);
				if (comp is MonoBehaviour && comp.m_awoken) Call(comp, "OnDestroy", null, false);
				comp.m_gameObject.m_components.Remove(comp);
				Forget(comp);
			}
			else o.m_destroyed = true;
		}
		static void Forget(Component c)
		{
			c.m_destroyed = true;
			_comps.Remove(c);
			_keepNull.Remove(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { StopRoutines(mb, null, null); CancelInvoke(mb, null); }
		}

		// ---- scenes, prefabs, placeholders ----
		static void DoLoad(string name)
		{
			Action builder;
			if (!Scenes.TryGetValue(name, out builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject go in _objects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
			Build(builder, true);
			if (SceneLoaded != null) SceneLoaded(name);
		}
		static List<GameObject> Build(Action builder, bool scene)
		{
			List<GameObject> savedBuilt = _built;
			bool savedScene = _buildScene;
			_built = new List<GameObject>();
			_buildScene = scene;
			_buildDepth++;
			List<GameObject> built;
			try
			{
				builder();
				List<Component> comps = new List<Component>();
				foreach (GameObject go in _built.ToArray()) comps.AddRange(go.m_components);
				foreach (Component c in comps) Fill(c);
			}
			finally { _buildDepth--; built = _built; _built = savedBuilt; _buildScene = savedScene; }
			if (_buildDepth > 0 && _buildScene == scene) { _built.AddRange(built); return built; }
			List<Component> all = new List<Component>();
			foreach (GameObject go in built) { go.m_held = false; all.AddRange(go.m_components); }
			all.Sort((a, b) => a.m_seq.CompareTo(b.m_seq));
			if (scene) foreach (Component c in all) Sync(c);
			return built;
		}

		static readonly Dictionary<Type, FieldInfo[]> _refFields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] RefFields(Type type)
		{
			FieldInfo[] r;
			if (_refFields.TryGetValue(type, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			if (type.Namespace != "UnityEngine")
				for (Type t = type; t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Type ft = f.FieldType;
						if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) continue;
						if (!ft.IsArray && ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))) continue;
						l.Add(f);
					}
			return _refFields[type] = l.ToArray();
		}
		/// <summary>
		/// Unity leaves an unassigned reference field null. Here each null serialized GameObject or
		/// concrete component field gets a new child object named after the field, plus that
		/// component where the field asks for one, so scripts run without scene wiring. Names
		/// passed to KeepNull are left null, and nested filling stops four levels deep.
		/// </summary>
		static void Fill(Component c)
		{
			if (_phDepth >= 4 || c.m_destroyed) return;
			_phDepth++;
			try
			{
				HashSet<string> keep;
				_keepNull.TryGetValue(c, out keep);
				foreach (FieldInfo f in RefFields(c.GetType()))
				{
					if (f.FieldType.IsArray)
					{
						if (f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));	// serialized arrays are never null
						continue;
					}
					if (!Object.IsNull(f.GetValue(c) as Object) || (keep != null && keep.Contains(f.Name))) continue;
					GameObject child = new GameObject(f.Name);
					Reparent(child.m_transform, c.transform);
					Object val = child;
					if (f.FieldType == typeof(Transform)) val = child.m_transform;
					else if (f.FieldType != typeof(GameObject))
					{
						Component pc = AddComponent(child, f.FieldType, true);
						Fill(pc);
						if (!child.m_held) Sync(pc);
						val = pc;
					}
					f.SetValue(c, val);
				}
			}
			finally { _phDepth--; }
		}

		internal static Object LoadResource(string path, Type type)
		{
			Object o;
			Func<GameObject> pf;
			if (!_assets.TryGetValue(path, out o) || Object.IsNull(o))
			{
				o = null;
				if (Prefabs.TryGetValue(path, out pf))
				{
					Build(() => { o = pf(); }, false);
				}
				else
				{
					// Every file whose name without extension matches, other than .meta files, is
					// read as text and returned as a TextAsset whatever its extension. Unity
					// imports images, audio and other files as their own asset types.
					string full = Path.Combine(ResourcesPath, path), dir = Path.GetDirectoryName(full);
					if (Directory.Exists(dir))
						foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
							if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
							{ o = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(full) }; break; }
					if (o == null)
					{
						string best = null;
						// Where Unity's Resources.Load would give null, the placeholder type with
						// the longest matching path prefix is created and named after the last
						// path segment. For example, with prefixes "Sprites/" and "Sprites/UI/",
						// "Sprites/UI/Button" gives the second type, named "Button".
						foreach (string prefix in Placeholders.Keys) if (path.StartsWith(prefix) && (best == null || prefix.Length > best.Length)) best = prefix;
						if (best != null) { o = (Object)Activator.CreateInstance(Placeholders[best], true); o.name = path.Substring(path.LastIndexOf('/') + 1); }
					}
				}
				if (o != null) _assets[path] = o;
			}
			if (o == null || type == null || type.IsInstanceOfType(o)) return o;
			if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return null;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).m_gameObject : null);
			if (src == null) { Object a = original.CloneAsset(); a.name = original.name + "(Clone)"; return a; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = Copy(src, map, pairs, made);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				if (p.Key is Transform) { ((Transform)p.Value).m_localPosition = ((Transform)p.Key).m_localPosition; ((Transform)p.Value).m_localScale = ((Transform)p.Key).m_localScale; continue; }
				for (Type t = p.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = CopyValue(f.GetValue(p.Key), map, 0);
						if (v != Keep) f.SetValue(p.Value, v);
					}
				if (p.Key is Behaviour) ((Behaviour)p.Value).m_enabled = ((Behaviour)p.Key).m_enabled;
				p.Value.EngineCopy(p.Key);
			}
			root.m_name = src.m_name + "(Clone)";
			root.m_transform.m_localPosition = src.m_transform.position;
			if (_buildDepth == 0)
			{
				foreach (GameObject g in made) g.m_held = false;
				foreach (KeyValuePair<Component, Component> p in pairs) Sync(p.Value);
			}
			return original is Component ? (Object)map[original] : root;
		}
		static GameObject Copy(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> made)
		{
			GameObject ng = new GameObject(src.m_name);
			ng.m_held = true;
			made.Add(ng);
			ng.m_activeSelf = src.m_activeSelf;
			ng.tag = src.tag;
			map[src] = ng;
			map[src.m_transform] = ng.m_transform;
			pairs.Add(new KeyValuePair<Component, Component>(src.m_transform, ng.m_transform));
			foreach (Component c in src.m_components)
				if (!(c is Transform) && !c.m_destroyed) { Component nc = AddComponent(ng, c.GetType(), true); map[c] = nc; pairs.Add(new KeyValuePair<Component, Component>(c, nc)); }
			foreach (Transform t in src.m_transform.m_children)
			{
				if (t.m_gameObject.m_destroyed) continue;
				GameObject child = Copy(t.m_gameObject, map, pairs, made);
				child.m_transform.m_parent = ng.m_transform;
				ng.m_transform.m_children.Add(child.m_transform);
			}
			return ng;
		}
		static readonly object Keep = new object();
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Delegate || depth > 3) return Keep;
			Type t = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1); na.SetValue(e == Keep ? a.GetValue(i) : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CopyValue(e, map, depth + 1); nl.Add(c == Keep ? e : c); }
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
			{
				object n = _memberwise.Invoke(v, null);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object c = CopyValue(f.GetValue(v), map, depth + 1);
						if (c != Keep) f.SetValue(n, c);
					}
				return n;
			}
			return Keep;
		}
		static readonly MethodInfo _memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// ---- OpenURL ----
		internal static void OpenUrl(string url) { OpenedUrls.Add(url); _pausePending = true; }
	}
}
