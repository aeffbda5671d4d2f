// Stand-in for the Unity engine's player loop: the host API (scenes, frames, input, settings), life cycle, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// Imitates Unity's player loop. A host feeds registered scenes, taps, key releases and GUI
	/// clicks into Player. Each Frame call then runs, in order: Start, fixed steps, input, Update,
	/// coroutines, due Invoke calls, animation and audio, LateUpdate, OnGUI, end-of-frame
	/// coroutines, due destruction and any pending scene load. After that it advances time by
	/// FrameTime times timeScale. Message methods are found by reflection and cached by type, name
	/// and parameter count. Each coroutine keeps a stack of nested enumerators and the yield value
	/// it waits on. Reset clears all state and reads the settings from environment variables.
	/// </summary>
	public class YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		/// <summary>
		/// Unity reports fractional progress while loading. Here progress is 0 until isDone is set,
		/// then 1.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal double resumeAt;
		internal int steppedFrame;
		internal bool done;
	}

	/// <summary>The host's side of the engine: what Unity's player does around the scripts.</summary>
	public static class Player {
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<GameObject> pendingTaps = new List<GameObject>();
		static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static readonly List<string> guiClicks = new List<string>();
		static readonly List<string> pendingGuiClicks = new List<string>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static int? pendingScene;
		static bool loading;

		internal static double time;
		static double fixedTime;
		static bool fixedStep;
		internal static int frameCount;
		internal static Scene activeScene;
		public const float FrameTime = 1f / 30f;

		// Settings, read from the environment by Reset.
		public static string PersistentDataPath { get; set; }
		public static string[] ResourceRoots { get; set; }
		public static SystemLanguage SystemLanguage { get; set; }
		public static bool InternetReachable { get; set; }
		public static string RemoteSettingsFile { get; set; }
		public static Dictionary<string, string> WebHosts { get; set; }

		static Player() { Reset(); }

		/// <summary>Drops every object, scene, queued input and cached asset, and reads the settings again.</summary>
		public static void Reset() {
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); scenes.Clear();
			pendingTaps.Clear(); pendingKeys.Clear(); keysUp.Clear(); guiClicks.Clear(); pendingGuiClicks.Clear();
			pendingScene = null; loading = false;
			time = 0; fixedTime = 0; frameCount = 0; Time.timeScale = 1;
			activeScene = new Scene(-1, "");
			Random.rng = new System.Random(0);
			string Env(string k) { return Environment.GetEnvironmentVariable(k); }
			PersistentDataPath = Path.GetFullPath(Env("UNITY_PERSISTENT_DATA") ?? "./persistent");
			ResourceRoots = (Env("UNITY_RESOURCES") ?? "").Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
				.Concat(new[] { Path.Combine(AppContext.BaseDirectory, "Resources") }).ToArray();
			SystemLanguage lang;
			SystemLanguage = Enum.TryParse(Env("UNITY_SYSTEM_LANGUAGE"), out lang) ? lang : SystemLanguage.English;
			InternetReachable = Env("UNITY_INTERNET") != "0";
			RemoteSettingsFile = Env("UNITY_REMOTE_SETTINGS");
			WebHosts = (Env("UNITY_WEB_HOSTS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
			PlayerPrefs.Unload();
			Resources.cache.Clear();
			RemoteSettings.Reset();
			Purchasing.UnityPurchasing.Reset();
		}

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		internal static void RequestScene(int index) { pendingScene = index; }
		internal static int SceneIndex(string name) { return scenes.First(s => s.Value.Key == name).Key; }

		public static void Tap(GameObject go) { pendingTaps.Add(go); }
		public static void KeyUp(KeyCode key) { pendingKeys.Add(key); }
		public static void ClickGUI(string text) { pendingGuiClicks.Add(text); }
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void Quit() {
			Broadcast("OnApplicationQuit", null);
			foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
			PlayerPrefs.Save();
		}
		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
		}

		/// <summary>One frame of the player loop, in Unity's order.</summary>
		public static void Frame() {
			if (frameCount == 3) RemoteSettings.Arrive();
			foreach (var b in Behaviours())
				if (!b.started && b.isActiveAndEnabled) {
					b.started = true;
					var r = Invoke(b, "Start", null) as IEnumerator;
					if (r != null && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, r, null);
				}
			// The physics steps of fixedDeltaTime that time has reached: coroutines waiting for one go on.
			for (fixedStep = true; fixedTime + Time.fixedDeltaTime <= time + 1e-6; fixedTime += Time.fixedDeltaTime) StepCoroutines(false);
			// Unity also sends FixedUpdate to scripts at each of these steps. The loop above only
			// resumes coroutines waiting on WaitForFixedUpdate, so a script's FixedUpdate method
			// is never called.
			fixedStep = false;
			keysUp.Clear(); keysUp.UnionWith(pendingKeys); pendingKeys.Clear();
			guiClicks.Clear(); guiClicks.AddRange(pendingGuiClicks); pendingGuiClicks.Clear();
			foreach (var go in pendingTaps.ToArray())
				if (go.activeInHierarchy) TouchTarget(go).SendMessage("OnMouseDownMT", null, SendMessageOptions.DontRequireReceiver);
			pendingTaps.Clear();
			Each("Update");
			StepCoroutines(false);
			foreach (var inv in invokes.ToArray()) {
				if (inv.due > time + 1e-6 || !invokes.Contains(inv) || !inv.owner.gameObject.activeInHierarchy) continue;
				invokes.Remove(inv);
				Call(inv.owner, inv.method, null);
			}
			foreach (var b in Behaviours()) {
				if (!b.isActiveAndEnabled) continue;
				if (b is Animation) ((Animation)b).Advance(Time.deltaTime);
				if (b is AudioSource) ((AudioSource)b).Advance(Time.deltaTime);
			}
			Each("LateUpdate");
			// Unity can call OnGUI several times in one frame, once for each GUI event such as
			// layout and repaint. Here it runs once per frame, after LateUpdate.
			Each("OnGUI");
			StepCoroutines(true);
			foreach (var p in pendingDestroy.ToArray())
				if (p.Value <= time + 1e-6) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
			if (pendingScene.HasValue) LoadPendingScene();
			// Each frame adds a fixed FrameTime of 1/30 s times timeScale, where Unity measures
			// real elapsed time. So Run(1) gives Math.Round(1 / (1/30)) = 30 frames.
			time += FrameTime * Time.timeScale;
			frameCount++;
		}

		/// <summary>
		/// Like a touch on the screen: the spot of the tapped object's collider goes to the front-most
		/// (lowest z) active collider there; the tapped object keeps it when nothing stands in front.
		/// </summary>
		static GameObject TouchTarget(GameObject go) {
			var own = go.GetComponent<BoxCollider>();
			if (own == null || !own.enabled) return go;
			Vector3 spot = own.worldBounds.center;
			GameObject target = go;
			float front = spot.z;
			foreach (var c in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).ToArray()) {
				var b = c.worldBounds;
				if (!c.enabled || b.center.z >= front - 1e-4f || Math.Abs(spot.x - b.center.x) > b.extents.x || Math.Abs(spot.y - b.center.y) > b.extents.y) continue;
				target = c.gameObject;
				front = b.center.z;
			}
			return target;
		}

		static void LoadPendingScene() {
			int index = pendingScene.Value;
			pendingScene = null;
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray()) DestroyNow(go);
			pendingDestroy.RemoveAll(p => p.Key == null);
			KeyValuePair<string, Action> scene;
			if (!scenes.TryGetValue(index, out scene)) {
				Debug.LogError("Scene " + index + " couldn't be loaded");
				return;
			}
			activeScene = new Scene(index, scene.Key);
			var before = new HashSet<GameObject>(objects);
			loading = true;
			try { scene.Value(); }
			finally { loading = false; }
			// Like a loaded scene: every object exists and is wired before the first Awake.
			foreach (var go in objects.Where(o => !before.Contains(o) && o.transform.parent == null).ToArray()) Activate(go);
			SceneManager.RaiseLoaded(activeScene);
		}

		static IEnumerable<Behaviour> Behaviours() {
			return objects.ToArray().SelectMany(o => o.components.OfType<Behaviour>().ToArray());
		}
		static void Each(string method) {
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, method, null);
		}
		static void Broadcast(string method, object arg) {
			foreach (var b in Behaviours()) if (b.gameObject.activeInHierarchy) Call(b, method, arg);
		}

		static MethodInfo FindMethod(Type t, string name, int args) {
			string key = t.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (var cur = t; cur != null && m == null; cur = cur.BaseType)
				m = cur.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
			return methodCache[key] = m;
		}
		/// <summary>Calls a message method by name (with the argument when it takes one); false when there is none.</summary>
		internal static bool Call(object target, string name, object arg) {
			return Invoke(target, name, arg) != NoMethod;
		}
		static readonly object NoMethod = new object();
		internal static object Invoke(object target, string name, object arg) {
			var m = FindMethod(target.GetType(), name, 1);
			if (m == null || arg == null && m.GetParameters()[0].ParameterType.IsValueType) m = null;
			var args = m != null ? new[] { arg } : new object[0];
			if (m == null) m = FindMethod(target.GetType(), name, 0);
			if (m == null) return NoMethod;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Register(GameObject go) { go.inScene = true; objects.Add(go); }

		internal static void ComponentAdded(Component c) {
			if (!loading && c.gameObject.activeInHierarchy && c is Behaviour) Wake((Behaviour)c);
		}
		static void Wake(Behaviour b) {
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable", null); }
		}
		static void Sleep(Behaviour b) {
			if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null); }
		}
		internal static void Activate(GameObject go) {
			foreach (var g in go.SelfAndDescendants(false).ToArray())
				foreach (var b in g.components.OfType<Behaviour>().ToArray()) if (!b.destroyed && g.activeInHierarchy) Wake(b);
		}
		internal static void ActiveChanged(GameObject go, bool was) {
			if (loading || !go.inScene) return;
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now)
				foreach (var g in go.SelfAndDescendants(true).ToArray())
					foreach (var b in g.components.OfType<Behaviour>().ToArray()) {
						Sleep(b);
						if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, c => true);
					}
		}
		internal static void EnabledChanged(Behaviour b) {
			if (b.gameObject == null || !b.gameObject.activeInHierarchy || loading) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		internal static void Destroy(Object obj, float t) {
			if ((object)obj != null) pendingDestroy.Add(new KeyValuePair<Object, double>(obj, time + t));
		}
		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null) {
				foreach (var g in go.SelfAndDescendants(true).Reverse().ToArray()) {
					foreach (var c in g.components.ToArray()) DestroyComponent(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
				return;
			}
			if (obj is Component) { DestroyComponent((Component)obj); ((Component)obj).gameObject.components.Remove((Component)obj); return; }
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			var b = c as Behaviour;
			if (b != null) {
				Sleep(b);
				if (b.awoken) Call(b, "OnDestroy", null);
				if (b is MonoBehaviour) { StopCoroutines((MonoBehaviour)b, x => true); invokes.RemoveAll(i => i.owner == b); }
			}
			c.destroyed = true;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Action<Transform> place = null) {
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Serializer.CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			var clone = Serializer.CloneTree(go, map);
			clone.name = go.name + "(Clone)";
			bool was = loading;
			loading = true;
			try {
				foreach (var g in clone.SelfAndDescendants(true)) Register(g);
				if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
				if (place != null) place(clone.transform);
			}
			finally { loading = was; }
			if (!loading && clone.activeInHierarchy) Activate(clone);
			return (Object)map[original];
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
		}
		static bool Ready(Coroutine c, bool endOfFrame) {
			var w = c.waitFor;
			if (w is WaitForFixedUpdate || fixedStep) return w is WaitForFixedUpdate && fixedStep;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w == null) return c.steppedFrame < frameCount;
			if (w is WaitForSeconds) return time + 1e-6 >= c.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			return c.steppedFrame < frameCount;
		}
		static void StepCoroutines(bool endOfFrame) {
			foreach (var c in coroutines.ToArray())
				if (!c.done && Ready(c, endOfFrame)) Step(c);
		}
		static void Step(Coroutine c) {
			c.steppedFrame = frameCount;
			while (!c.done) {
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; c.stack.Clear(); }
				if (c.done) return;
				if (!moved) {
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { c.stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).done) continue;
				c.waitFor = y;
				if (y is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float t) {
			invokes.Add(new Invocation { owner = owner, method = method, due = time + t });
		}
	}
}
