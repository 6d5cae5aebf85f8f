// Stand-in for the Unity engine's player loop: lifecycle messages, frames, coroutines, Invoke, delayed
// Destroy, Instantiate's hierarchy copy, 2D trigger contacts and animator clips. The host (the start, tests)
// drives it through the members marked "host".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public static class Engine
	{
		internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static List<GameObject> objects = new List<GameObject>();
		static List<Component> behaviours = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static bool loading;
		static bool endOfFrame;

		/// <summary>host: what Debug.Log printed, sounds played, and errors caught in scripts.</summary>
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Sounds = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		/// <summary>host: set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>host: false keeps Debug.Log off the console (tests).</summary>
		public static bool Echo = true;

		// ---- host ----
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.asset = true;
			return go;
		}
		public static void BeginLoad() { loading = true; }
		public static void EndLoad()
		{
			loading = false;
			foreach (Component c in behaviours.ToList())
				if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy && !mb.awoken) Wake(mb);
				else if (c is Animator a && a.isActiveAndEnabled) a.Enabled();
		}
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !QuitRequested; i++) Step();
		}
		public static void Broadcast(string message, params object[] args)
		{
			foreach (Component c in behaviours.ToList())
				if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, message, args);
		}
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) Kill(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); touching.Clear();
			Time.timeScale = 1f; Time.time = 0f; Time.unscaledTime = 0f; Time.frameCount = 0;
			Input.pending.Clear(); Input.down.Clear();
			Resources.assets.Clear();
			QuitRequested = false;
			Log.Clear(); Sounds.Clear(); Errors.Clear();
			PlayerPrefs.Load();
			GooglePlayGames.PlayGamesPlatform.Instance.Forget();
			Social.Restore();
			Log.Clear();
		}

		/// <summary>host: one frame; input (a press, a click) is handled after the frame's Start calls,
		/// before Update, as Unity's event system does.</summary>
		public static void Step(Action input = null)
		{
			// Every frame lasts exactly 1/60 s, whereas Unity measures the real time between
			// frames.
			const float dt = 1f / 60f;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += dt;
			Time.frameCount++;
			Input.down.Clear();
			Input.down.UnionWith(Input.pending);
			Input.pending.Clear();

			foreach (Component c in behaviours.ToList())
				if (c is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
			input?.Invoke();
			Triggers();
			// Only Start, Update and LateUpdate are called, whereas Unity also runs FixedUpdate.
			foreach (Component c in behaviours.ToList())
				if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
			RunCoroutines(false);
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed) Call(inv.owner, inv.method);
			}
			foreach (Animator a in behaviours.OfType<Animator>().ToList())
				if (a.isActiveAndEnabled) a.Advance(Time.deltaTime);
			foreach (Component c in behaviours.ToList())
				if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate");
			RunCoroutines(true);
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
			{
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
			Input.down.Clear();
		}

		// ---- object model ----
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Added(Component c)
		{
			if (!(c is Behaviour)) return;
			behaviours.Add(c);
			if (!loading && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
		}
		static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}
		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}
		static IEnumerable<GameObject> Reached(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.active)
					foreach (GameObject g in Reached(child.gameObject)) yield return g;
		}
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (loading) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (GameObject g in Reached(go).ToList())
			{
				foreach (Component c in g.components.ToList())
				{
					if (c.destroyed) continue;
					if (now)
					{
						if (c is MonoBehaviour mb && !mb.awoken) Wake(mb);
						else if (c is Behaviour b && b.enabled) { if (b is Animator a) a.Enabled(); Call(b, "OnEnable"); }
					}
					else if (c is Behaviour b)
					{
						if (b.enabled) Call(b, "OnDisable");
						if (b is Animator a) a.Stop();
						if (b is MonoBehaviour mb2) StopCoroutines(mb2, x => true);
					}
				}
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (loading || !b.gameObject.activeInHierarchy) return;
			if (b.enabled && b is MonoBehaviour mb && !mb.awoken) Wake(mb);
			else Call(b, b.enabled ? "OnEnable" : "OnDisable");
		}
		internal static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject go in objects.ToList())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) yield return go;
				else foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static void Destroy(Object obj, float delay)
		{
			if (obj is null || obj.destroyed) return;
			// Destroying an asset is silently ignored here; Unity refuses too but logs an error.
			if (obj is GameObject g ? g.IsAsset : obj is Component c && c.gameObject.IsAsset) return;
			doomed.Add((obj, Time.time + delay));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				Transform p = go.transform.parent;
				foreach (GameObject g in Tree(go).Reverse().ToList()) Kill(g);
				if (p != null) p.children.Remove(go.transform);
			}
			else if (obj is Component c) { Retire(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToList()) Retire(c);
			go.destroyed = true;
			objects.Remove(go);
		}
		static void Retire(Component c)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.gameObject.activeInHierarchy && b.enabled && (!(b is MonoBehaviour m) || m.awoken)) Call(b, "OnDisable");
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			if (c is MonoBehaviour mb2) { StopCoroutines(mb2, x => true); invokes.RemoveAll(i => i.owner == mb2); }
			c.destroyed = true;
			behaviours.Remove(c);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool Call(object target, string name, params object[] args)
		{
			args = args ?? new object[0];
			var key = (target.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return false;
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name.StartsWith("On"))) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
			return true;
		}
		public static void Report(Exception ex)
		{
			string where = ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			string line = ex.GetType().Name + ": " + ex.Message + " " + where;
			Errors.Add(line);
			Debug.LogError(line);
		}
		internal static void Send(GameObject go, string method, object arg, bool withArg)
		{
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour && !c.destroyed) { if (!(withArg && Call(c, method, arg))) Call(c, method); }
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(co);
			Resume(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}
		static void Resume(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex) { Report(ex); more = false; }
			if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
			object w = co.routine.Current;
			if (w is IEnumerator inner) w = StartCoroutine(co.owner, inner);
			co.wait = w;
			co.frame = Time.frameCount;
			co.resumeAt = w is WaitForSeconds s ? Time.time + s.seconds : 0f;
		}
		static void RunCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed) continue;
				bool ready = co.wait is WaitForEndOfFrame ? atEndOfFrame
					: atEndOfFrame ? false
					: co.wait is WaitForSeconds ? Time.time >= co.resumeAt && co.frame < Time.frameCount
					: co.wait is Coroutine inner ? inner.done
					: co.frame < Time.frameCount;
				if (ready) Resume(co);
			}
		}
		internal static void Invoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, Time.time + delay)); }
		internal static void CancelInvoke(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == owner); }

		// ---- 2D triggers ----
		static void Triggers()
		{
			var live = behaviours.OfType<BoxCollider2D>().Where(b => b.isActiveAndEnabled).ToList();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
					if ((live[i].isTrigger || live[j].isTrigger) && live[i].Overlaps(live[j])) now.Add((live[i], live[j]));
			// Only OnTriggerEnter2D is sent, and no Rigidbody2D is needed; Unity also sends
			// OnTriggerStay2D and OnTriggerExit2D and needs a Rigidbody2D on one of the pair.
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
			{
				Send(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2, true);
				Send(pair.Item2.gameObject, "OnTriggerEnter2D", pair.Item1, true);
			}
			touching = now;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool was = loading;
			loading = true;
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			loading = was;
			if (!loading && copy.activeInHierarchy)
				foreach (GameObject c in Tree(copy).ToList())
					foreach (Component comp in c.components.ToList())
						if (comp is MonoBehaviour mb && c.activeInHierarchy && !mb.awoken) Wake(mb);
			return map[original];
		}
		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component made = (Component)Activator.CreateInstance(c.GetType(), true);
					made.Attach(copy);
					copy.components.Add(made);
					Added(made);
					map[c] = made;
				}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Events.UnityEventBase ev) return ev.Copy();
			if (value is AnimatorClip clip)
			{
				var copy = new AnimatorClip { param = clip.param, length = clip.length, events = clip.events };
				foreach (GameObject go in clip.shown) copy.shown.Add((GameObject)Remap(go, map));
				return copy;
			}
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Other references, including instances of plain serializable classes, are shared with
			// the original, whereas Unity's serializer gives the copy its own instance.
			return value;
		}
	}
}
