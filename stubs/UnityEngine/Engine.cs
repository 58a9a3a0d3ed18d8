// Stand-in for the Unity engine's player loop: levels, object lifecycle, messages, coroutines, frames.
// This is the host's side (example/ and tests call it; the game's scripts do not).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> levels = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<int, bool>> pendingLoads = new List<KeyValuePair<int, bool>>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<GameObject> deferred = new List<GameObject>();
		static bool loading, prefabMode;
		static int buildingLevel;
		static float fixedAccumulator;

		/// <summary>Seconds of unscaled time each frame advances.</summary>
		public static float FrameStep = 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>Exceptions thrown by the scripts' messages; logged and counted as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		internal static int loadedLevel = -1;

		/// <summary>Clears every object, level and timer: a fresh player.</summary>
		public static void Reset()
		{
			objects.Clear(); levels.Clear(); pendingLoads.Clear(); pendingDestroys.Clear(); deferred.Clear();
			Exceptions.Clear();
			Debug.Lines.Clear();
			loading = prefabMode = false; loadedLevel = -1; frameCount = 0; fixedAccumulator = 0;
			Time.Reset();
			Random.InitState(0);
			Input.Reset();
			ResetHooks?.Invoke();
		}

		/// <summary>Other stand-ins clear their static state here on Reset.</summary>
		public static event Action ResetHooks;

		public static void RegisterLevel(int index, string name, Action build) { levels[index] = new KeyValuePair<string, Action>(name, build); }

		internal static string LevelName(int index) { return levels.TryGetValue(index, out var l) ? l.Key : ""; }

		/// <summary>Builds a prefab: every object made inside belongs to no level and has no lifecycle.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			bool was = prefabMode;
			prefabMode = true;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
			finally { prefabMode = was; }
		}

		/// <summary>Loads the first level at once, as the player does at launch.</summary>
		public static void Start(int level) { Load(level, false); }

		internal static int CurrentOwner() { return prefabMode ? -1 : loading ? buildingLevel : Math.Max(loadedLevel, 0); }

		internal static void Register(GameObject go) { if (!go.prefabOnly) objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var go in objects.ToArray()) if (!go.destroyed) yield return go;
		}

		internal static void RequestLoad(int level, bool additive) { pendingLoads.Add(new KeyValuePair<int, bool>(level, additive)); }

		static void Load(int level, bool additive)
		{
			if (!levels.ContainsKey(level)) { Debug.LogError("Level " + level + " couldn't be loaded: no builder registered"); return; }
			if (!additive)
			{
				foreach (var go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				loadedLevel = level;
			}
			int first = objects.Count;
			loading = true;
			buildingLevel = level;
			try { levels[level].Value(); }
			finally { loading = false; }
			var built = objects.GetRange(first, objects.Count - first);
			built.AddRange(deferred);
			deferred.Clear();
			foreach (var go in built) WakeOne(go);
			foreach (var go in SceneObjects())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && go.activeInHierarchy) Call(mb, "OnLevelWasLoaded", level);
		}

		static void WakeOne(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) Activate(c);
		}

		static void Activate(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour mb0) Call(mb0, "Awake", null);
			}
			if (c is Behaviour b && b.enabledRaw && !b.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				b.enabledCalled = true;
				if (b is MonoBehaviour mb) Call(mb, "OnEnable", null);
				else Notify(b, true);
			}
		}

		static void Deactivate(Component c)
		{
			if (c is Behaviour b && b.enabledCalled)
			{
				b.enabledCalled = false;
				if (b is MonoBehaviour mb) { Call(mb, "OnDisable", null); }
				else Notify(b, false);
			}
		}

		static void Notify(Behaviour b, bool on) { if (b is IEngineBehaviour eb) eb.OnEngineEnable(on); }

		internal static void ComponentAdded(Component c)
		{
			var go = c.gameObject;
			if (go.prefabOnly) return;
			// While a level is being built, this returns without Awake or OnEnable, so the
			// component waits for the wake pass after the builder returns. Unity runs Awake inside
			// AddComponent on an active object.
			if (loading) return;
			Activate(c);
		}

		/// <summary>Wakes a freshly instantiated hierarchy.</summary>
		internal static void Wake(GameObject root)
		{
			if (root.prefabOnly) return;
			// During a level build, the instantiated tree is only queued in deferred and is woken
			// with the level's own objects. Unity's Instantiate runs Awake on an active copy
			// before it returns.
			if (loading) { AddTree(root, deferred); return; }
			var list = new List<GameObject>();
			AddTree(root, list);
			foreach (var go in list) WakeOne(go);
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform) AddTree(t.gameObject, list);
		}

		internal static void ActivityChanged(GameObject go, bool nowActive)
		{
			if (go.prefabOnly || loading) return;
			foreach (var c in go.components.ToArray())
			{
				if (nowActive) Activate(c);
				else
				{
					Deactivate(c);
					if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				}
			}
			foreach (Transform t in go.transform)
				if (t.gameObject.activeSelf) ActivityChanged(t.gameObject, nowActive);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || b.gameObject.prefabOnly || loading || !b.gameObject.activeInHierarchy) return;
			if (b.enabledRaw) Activate(b); else Deactivate(b);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var c in go.components.ToArray()) Deactivate(c);
				foreach (Transform t in go.transform) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.destroyed = true;
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform && !c.gameObject.destroyed) { DestroyNow(c.gameObject); return; }
				Deactivate(c);
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (c.awoken) Call(mb, "OnDestroy", null);
				}
				if (c is IEngineBehaviour eb) eb.OnEngineDestroy();
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message on a script, whatever its access, as Unity does; true if it had one.</summary>
		public static bool Call(MonoBehaviour mb, string name, object arg)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1) args = new[] { arg != null || !ps[0].ParameterType.IsValueType ? arg : Activator.CreateInstance(ps[0].ParameterType) };
				var result = m.Invoke(mb, args);
				if (result is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
			return true;
		}

		internal static void Report(Exception ex)
		{
			Exceptions.Add(ex);
			Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
		}

		internal static void Advance(Coroutine co)
		{
			co.lastFrame = frameCount;
			co.resumeAt = -1f;
			co.waitFixed = false;
			co.waitingOn = null;
			try
			{
				while (co.stack.Count > 0 && !co.done)
				{
					var top = co.stack.Peek();
					if (!top.MoveNext()) { co.stack.Pop(); continue; }
					var cur = top.Current;
					if (cur is WaitForSeconds w) { co.resumeAt = Time.time + w.seconds; return; }
					if (cur is WaitForFixedUpdate) { co.waitFixed = true; return; }
					if (cur is IEnumerator inner) { co.stack.Push(inner); continue; }
					if (cur is Coroutine other) { if (!other.done) { co.waitingOn = other; return; } continue; }
					return;
				}
			}
			catch (Exception ex) { Report(ex); }
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is MonoBehaviour mb && mb.enabledRaw) list.Add(mb);
			return list;
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledRaw && mb.gameObject.activeInHierarchy; }

		static void Broadcast(string message)
		{
			foreach (var mb in Behaviours()) if (Live(mb) && mb.started) Call(mb, message, null);
		}

		/// <summary>Runs one frame: Start, FixedUpdate and physics steps, Update, coroutines, LateUpdate, destruction, level loads.</summary>
		public static void Step()
		{
			// Unlike Unity's player loop, a frame here has no rendering, OnGUI or end-of-frame
			// stage; it is only these script, physics and coroutine passes.
			frameCount++;
			Time.Advance(FrameStep);
			foreach (var mb in Behaviours())
				if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start", null); }
			fixedAccumulator += Time.deltaTime;
			var frameDelta = Time.deltaTime;
			// There is no cap like Unity's Time.maximumDeltaTime: every whole fixed step
			// accumulated this frame runs before Update.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate();
				foreach (var mb in Behaviours())
					foreach (var co in mb.coroutines.ToArray())
						if (co.waitFixed && !co.done) Advance(co);
			}
			Time.deltaTime = frameDelta;
			Broadcast("Update");
			foreach (var mb in Behaviours())
				foreach (var co in mb.coroutines.ToArray())
				{
					if (co.done || co.waitFixed || co.lastFrame == frameCount) continue;
					if (co.waitingOn != null && !co.waitingOn.done) continue;
					if (co.resumeAt >= 0 && Time.time < co.resumeAt) continue;
					Advance(co);
				}
			Broadcast("LateUpdate");
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (var d in pendingDestroys.ToArray())
				if (d.Value <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
			while (pendingLoads.Count > 0)
			{
				var l = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Load(l.Key, l.Value);
			}
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Sends a message to every script, as the player does for application events.</summary>
		public static void SendToAll(string message, object arg)
		{
			foreach (var go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, message, arg);
		}

		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

		/// <summary>
		/// Only OnApplicationQuit is sent and PlayerPrefs saved, and every object stays alive.
		/// Unity then tears down the scene, calling OnDisable and OnDestroy.
		/// </summary>
		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}

	/// <summary>Engine components (not scripts) that follow their enable state or destruction.</summary>
	internal interface IEngineBehaviour
	{
		void OnEngineEnable(bool on);
		void OnEngineDestroy();
	}
}
