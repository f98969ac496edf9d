// Stand-in for Unity's player loop and its static services (Time, Input, Application,
// PlayerPrefs, Debug, coroutines). The host (example/, tests) drives it with Engine.Frame/Run/Reset;
// Reset also clears the service stand-ins' state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static bool building, endOfFrame;
		static float fixedAccumulator;

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Each Frame adds a fixed 1/60 here and to scaled time, whereas Unity measures real
			// elapsed time between frames.
			Time.realtimeSinceStartup += 1f / 60f;
			Time.frameDelta = Time.timeScale / 60f;
			Time.time += Time.frameDelta;
			Input.BeginFrame();
			Application.LoadPending();
			foreach (MonoBehaviour mb in Live())
			{
				if (!mb.isOn || mb.started) continue;
				mb.started = true;
				Call(mb, "Start", null, false);
			}
			for (fixedAccumulator += Time.frameDelta; fixedAccumulator >= Time.fixedDeltaTime - 1e-6f; fixedAccumulator -= Time.fixedDeltaTime)
			{
				Time.inFixedStep = true;
				Message("FixedUpdate");
				foreach (Rigidbody body in components.OfType<Rigidbody>().ToArray())
					if (body != null && body.gameObject.activeInHierarchy) body.FixedStep(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Message("Update");
			ResumeCoroutines();
			Message("LateUpdate");
			foreach (Camera cam in components.OfType<Camera>().Where(c => c.isOn).ToArray())
			{
				foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>()) if (mb.isOn) Call(mb, "OnPreRender", null, false);
				foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>()) if (mb.isOn) Call(mb, "OnPostRender", null, false);
			}
			endOfFrame = true;
			ResumeCoroutines();
			endOfFrame = false;
			foreach (var pending in pendingDestroys.Where(p => p.Value <= Time.time).ToArray())
			{
				pendingDestroys.Remove(pending);
				if (pending.Key != null) DestroyNow(pending.Key);
			}
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			building = endOfFrame = false;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Screen.Reset();
			GoogleAnalytics.Reset();
			AdHandler.Reset();
			IAB_Manager.Reset();
		}

		static MonoBehaviour[] Live() { return components.OfType<MonoBehaviour>().ToArray(); }
		static void Message(string name)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.isOn && mb.started) Call(mb, name, null, false);
		}

		// Calls a method of any visibility with 0 or 1 parameter; says whether the target had it.
		internal static bool Call(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg) ?? Find(target.GetType(), name, !hasArg);
			if (m == null) return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine) StartCoroutine(target, routine);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError(name + ": " + e.Message); }
			return true;
		}
		static MethodInfo Find(Type type, string name, bool oneParameter)
		{
			if (methods.TryGetValue((type, name, oneParameter), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (oneParameter ? 1 : 0));
			return methods[(type, name, oneParameter)] = found;
		}

		// Brings a component, or every component of an object and its children, in line with its
		// activation: Awake once the object is active, OnEnable / OnDisable as it turns on and off.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}
		internal static void Refresh(Component c)
		{
			if (building || !(c is Behaviour b) || b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			var mb = b as MonoBehaviour;
			if (active && !b.awoken)
			{
				b.awoken = true;
				if (mb != null) Call(mb, "Awake", null, false);
			}
			bool on = active && b.enabledValue && !b.destroyed;
			if (on == b.isOn) return;
			b.isOn = on;
			if (mb != null) Call(mb, on ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void BuildScene(Action build)
		{
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Refresh(go);
		}

		internal static void QueueDestroy(Object obj, float at) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) Teardown(c);
				go.transform.Detach();
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				Teardown(c);
				c.gameObject.components.Remove(c);
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}
		static void Teardown(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable", null, false); }
				if (mb.awoken) Call(mb, "OnDestroy", null, false);
			}
			c.destroyed = true;
			components.Remove(c);
			coroutines.RemoveAll(r => ReferenceEquals(r.owner, c));
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}
		static void ResumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.endOfFrame == endOfFrame && Time.frameCount >= co.readyFrame && Time.time >= co.resumeAt
					&& (co.waitOperation == null || co.waitOperation.isDone))
					Step(co);
			coroutines.RemoveAll(c => c.done);
		}
		static void Step(Coroutine co)
		{
			if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			try { co.done = !co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); co.done = true; }
			if (co.done) return;
			object wait = co.routine.Current;
			co.endOfFrame = wait is WaitForEndOfFrame;
			co.readyFrame = Time.frameCount + (co.endOfFrame && !endOfFrame ? 0 : 1);
			// A yielded Coroutine or any other object just resumes on the next frame here, whereas
			// Unity waits for a yielded Coroutine to finish.
			co.resumeAt = wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
			co.waitOperation = wait as AsyncOperation;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, endOfFrame;
		internal int readyFrame;
		internal float resumeAt;
		internal AsyncOperation waitOperation;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		internal static float frameDelta = 1f / 60f;
		internal static bool inFixedStep;
		public static float time;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup;
		public static int frameCount;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		internal static void Reset()
		{
			time = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameDelta = 1f / 60f;
			inFixedStep = false;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<int> mouseButtons = new HashSet<int>();
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>
		/// Gives the same set value as GetAxis, whereas Unity's raw axis skips the smoothing
		/// GetAxis applies.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }

		public static void SetKey(KeyCode key, bool isDown) { if (isDown) held.Add(key); else held.Remove(key); }
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetMouseButton(int button, bool isDown) { if (isDown) mouseButtons.Add(button); else mouseButtons.Remove(button); }

		internal static void BeginFrame() { down.UnionWith(pressed); pressed.Clear(); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset()
		{
			held.Clear(); pressed.Clear(); down.Clear(); axes.Clear(); mouseButtons.Clear();
			mousePosition = acceleration = Vector3.zero;
		}
	}

	public static class Application
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingLevel = -1;
		static AsyncOperation pendingOperation;
		public static int loadedLevel;
		public static string loadedLevelName = "";
		public static bool quitRequested;

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void LoadLevel(int index) { Request(index); }
		public static void LoadLevel(string name) { Request(scenes.FindIndex(s => s.Key == name)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Request(scenes.FindIndex(s => s.Key == name));
			return pendingOperation = new AsyncOperation();
		}
		static void Request(int index)
		{
			if (index < 0 || index >= scenes.Count) Debug.LogError("Level " + index + " couldn't be loaded: it is not registered.");
			else pendingLevel = index;
		}

		internal static void LoadPending()
		{
			if (pendingLevel < 0) return;
			int index = pendingLevel;
			AsyncOperation operation = pendingOperation;
			pendingLevel = -1;
			pendingOperation = null;
			foreach (GameObject go in Engine.objects.ToArray())
				if (go != null && go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
			loadedLevel = index;
			loadedLevelName = scenes[index].Key;
			Engine.BuildScene(scenes[index].Value);
			if (operation != null) operation.isDone = true;
		}

		/// <summary>
		/// Only sets quitRequested, whereas Unity closes the player outside the editor.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		/// <summary>
		/// Only logs the address, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void Reset()
		{
			scenes.Clear();
			pendingLevel = -1;
			pendingOperation = null;
			loadedLevel = 0;
			loadedLevelName = "";
			quitRequested = false;
		}
	}

	public static class PlayerPrefs
	{
		public static string path;
		static Dictionary<string, object> values;
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (path != null && File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] part = line.Split('\t');
						if (part.Length != 3) continue;
						if (part[0] == "i") values[part[1]] = int.Parse(part[2], CultureInfo.InvariantCulture);
						else values[part[1]] = float.Parse(part[2], CultureInfo.InvariantCulture);
					}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			// Values live in memory and are written only when a path is set, as tab-separated
			// lines; Unity always persists its prefs to platform storage.
			if (path == null) return;
			File.WriteAllLines(path, Values.Select(p => (p.Value is int ? "i\t" : "f\t") + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}
		internal static void Reset() { values = null; path = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Does nothing, whereas Unity pauses the editor.
		/// </summary>
		public static void Break() { }
	}
}
