// Stands in for the Unity engine API: the player loop (driven by a host), time, input, screen, application, logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class EngineHost {
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;
		internal static int frame;
		internal static bool inEndOfFrame;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static List<GameObject> Roots() { return new List<GameObject>(roots); }

		public static void Reset() {
			while (roots.Count > 0) foreach (GameObject g in roots.ToArray()) DestroyNow(g);
			destroyQueue.Clear();
			coroutines.Clear();
			pendingScene = null;
			frame = 0;
			Time.time = 0f;
			QuitRequested = false;
			Input.Clear();
			EventSystems.EventSystem.current = null;
			EventSystems.EventSystem.selected = null;
			GUI.drawn.Clear();
			Cursor.texture = null;
			PlayerPrefs.prefs = null;
		}

		public static void RunFrames(int n) {
			for (int i = 0; i < n; i++) RunFrame();
		}

		public static void RunSeconds(float seconds) {
			float end = Time.time + seconds;
			while (Time.time < end - 0.0001f) RunFrame();
		}

		/// <summary>
		/// Each frame runs FixedUpdate exactly once, before Update. Unity instead runs it zero or
		/// more times per frame, according to its fixed timestep.
		/// </summary>
		public static void RunFrame() {
			frame++;
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started && b.isActiveAndEnabled && !b.destroyed) {
					b.started = true;
					Send(b, "Start");
				}
			}
			Phase("FixedUpdate");
			Phase("Update");
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.wait is WaitForEndOfFrame || co.frame >= frame) continue;
				if (co.wait is WaitForSeconds && Time.time < co.until - 0.0001f) continue;
				Step(co);
			}
			Phase("LateUpdate");
			GUI.drawn.Clear();
			Phase("OnGUI");
			inEndOfFrame = true;
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.done && co.wait is WaitForEndOfFrame && co.frame <= frame) Step(co);
			}
			inEndOfFrame = false;
			coroutines.RemoveAll(c => c.done);
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingScene != null) LoadPendingScene();
			Input.EndFrame();
			// Time advances by the fixed deltaTime and ignores timeScale, unlike Unity, where
			// deltaTime is measured per frame and timeScale scales how fast Time.time grows.
			Time.time += Time.deltaTime;
		}

		static void Phase(string message) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
			}
		}

		static void LoadPendingScene() {
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject g in roots.ToArray()) {
				if (!g.keepOnLoad) DestroyNow(g);
			}
			// An unregistered name leaves an empty scene after the old objects are destroyed,
			// unlike Unity, which logs an error and keeps the current scene.
			if (!scenes.TryGetValue(scene, out Action build)) {
				Debug.Log("Scene '" + scene + "' is not registered: empty scene loaded");
				return;
			}
			try {
				build();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		internal static List<GameObject> All() {
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject g in roots.ToArray()) Collect(g, all);
			return all;
		}

		static void Collect(GameObject g, List<GameObject> all) {
			all.Add(g);
			foreach (Transform t in g.tf.children) Collect(t.gameObject, all);
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in All()) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					if (c is MonoBehaviour b) list.Add(b);
				}
			}
			return list;
		}

		internal static List<FieldInfo> Fields(Type type) {
			if (fields.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null; t = t.BaseType) {
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			}
			fields[type] = list;
			return list;
		}

		internal static void Send(MonoBehaviour b, string message) {
			Type type = b.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(type, message)] = m;
			}
			if (m == null) return;
			try {
				object result = m.Invoke(b, null);
				if (result is IEnumerator routine) b.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Wake(MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy) SetOn(b, true);
		}

		internal static void SetOn(MonoBehaviour b, bool on) {
			if (b.on == on) return;
			b.on = on;
			Send(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void Activate(GameObject g) {
			foreach (Component c in g.components.ToArray()) {
				if (!g.activeInHierarchy) return;
				if (c is MonoBehaviour b && !b.destroyed) Wake(b);
			}
			foreach (Transform t in g.tf.children.ToArray()) {
				if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
			}
		}

		internal static void Deactivate(GameObject g) {
			foreach (Component c in g.components.ToArray()) {
				if (c is MonoBehaviour b) {
					SetOn(b, false);
					StopCoroutines(b);
				}
			}
			foreach (Transform t in g.tf.children.ToArray()) {
				if (t.gameObject.activeSelf) Deactivate(t.gameObject);
			}
		}

		internal static void StopCoroutines(MonoBehaviour b) {
			foreach (Coroutine co in coroutines) {
				if (ReferenceEquals(co.owner, b)) co.done = true;
			}
		}

		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject g) {
				if (g.activeInHierarchy) Deactivate(g);
				DestroyTree(g);
				Transform p = g.tf.parentT;
				if (p != null) p.children.Remove(g.tf);
				else roots.Remove(g);
			} else if (o is Component c) {
				if (c is MonoBehaviour b) {
					SetOn(b, false);
					StopCoroutines(b);
					if (b.awoken) Send(b, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			} else {
				o.destroyed = true;
			}
		}

		static void DestroyTree(GameObject g) {
			foreach (Transform t in g.tf.children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in g.components.ToArray()) {
				if (c is MonoBehaviour b) {
					StopCoroutines(b);
					if (b.awoken) Send(b, "OnDestroy");
				}
				c.destroyed = true;
			}
			g.destroyed = true;
		}

		internal static void Step(Coroutine co) {
			try {
				if (!co.routine.MoveNext()) {
					co.done = true;
					return;
				}
			} catch (Exception e) {
				co.done = true;
				Debug.LogException(e);
				return;
			}
			co.wait = co.routine.Current;
			co.frame = inEndOfFrame ? frame + 1 : frame;
			if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Screen {
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions { get; set; } = {
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1920, height = 1080 }
		};

		/// <summary>
		/// Width, height and fullscreen change at once, whereas Unity applies a resolution switch
		/// only after the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android, tvOS }

	public static class Application {
		static string dataPath;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Unlike Unity's fixed, read-only per-platform folder, this path comes from the setter, a
		/// GAME_DATA_PATH environment variable or the working directory. The folder is created on
		/// each read.
		/// </summary>
		public static string persistentDataPath {
			get {
				string p = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
			set { dataPath = value; }
		}

		/// <summary>
		/// Only sets a flag for the host to read, whereas a Unity player build exits.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, string> prefs;
		static string loadedFrom;

		static string File() { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }

		static Dictionary<string, string> Prefs() {
			string file = File();
			if (prefs == null || loadedFrom != file) {
				loadedFrom = file;
				prefs = System.IO.File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(file)) : new Dictionary<string, string>();
			}
			return prefs;
		}

		/// <summary>
		/// Every set rewrites the whole JSON file at once, whereas Unity keeps changes in memory
		/// until PlayerPrefs.Save or quitting.
		/// </summary>
		static void Set(string key, string value) {
			Prefs()[key] = value;
			System.IO.File.WriteAllText(File(), JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
		public static float GetFloat(string key) { return Prefs().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f; }
		public static int GetInt(string key) { return Prefs().TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0; }
		public static string GetString(string key) { return Prefs().TryGetValue(key, out string v) ? v : ""; }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Debug {
		static void Write(string level, object message) { Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString())); }

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Error", exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim()); }
	}

	public enum KeyCode { None, Escape, LeftShift, R, V }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		static HashSet<string> buttonsDown = new HashSet<string>(), buttonsNext = new HashSet<string>();
		static HashSet<int> mouseDown = new HashSet<int>(), mouseNext = new HashSet<int>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

		public static void PressKey(KeyCode k) {
			held.Add(k);
			keysNext.Add(k);
		}
		public static void ReleaseKey(KeyCode k) { held.Remove(k); }
		public static void SetAxis(string name, float v) { axes[name] = v; }
		public static void PressButton(string name) { buttonsNext.Add(name); }
		public static void PressMouseButton(int b) { mouseNext.Add(b); }
		public static void SetTouches(params Touch[] t) { touches = t; }

		internal static void BeginFrame() {
			keysDown.UnionWith(keysNext);
			buttonsDown.UnionWith(buttonsNext);
			mouseDown.UnionWith(mouseNext);
			keysNext.Clear();
			buttonsNext.Clear();
			mouseNext.Clear();
		}

		internal static void EndFrame() {
			keysDown.Clear();
			buttonsDown.Clear();
			mouseDown.Clear();
		}

		internal static void Clear() {
			EndFrame();
			BeginFrame();
			EndFrame();
			held.Clear();
			axes.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public enum CursorMode { Auto }

	public static class Cursor {
		public static Texture2D texture { get; internal set; }
		public static Vector2 hotspot { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
		}
	}

	public class GUIStyle {
	}

	public sealed class GUISkin : Object {
		public GUIStyle box { get; set; } = new GUIStyle();
	}

	public class GUI {
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();
		public static List<string> drawn { get; } = new List<string>();
	}

	public class GUILayout {
		/// <summary>
		/// These calls only record area markers and label text in GUI.drawn, drawing nothing and
		/// ignoring the rect and style, unlike Unity.
		/// </summary>
		public static void BeginArea(Rect screenRect, GUIStyle style) { GUI.drawn.Add("BeginArea"); }
		public static void EndArea() { GUI.drawn.Add("EndArea"); }
		public static void Label(string text) { GUI.drawn.Add(text); }
	}

	public sealed class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main {
			get {
				foreach (GameObject g in EngineHost.All()) {
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Both conversions assume an orthographic camera without rotation, unlike Unity, which
		/// also handles perspective projection and the camera's rotation.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3((position.x - c.x + w) / (2 * w) * pixelWidth, (position.y - c.y + h) / (2 * h) * pixelHeight, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(c.x - w + position.x / pixelWidth * 2 * w, c.y - h + position.y / pixelHeight * 2 * h, c.z + position.z);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public class SceneManager {
		public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		/// <summary>
		/// Only logs the event and returns nothing, while Unity sends it to its analytics service
		/// and returns an AnalyticsResult.
		/// </summary>
		public static void CustomEvent(string customEventName) { Debug.Log("Analytics event: " + customEventName); }

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
		}
	}
}

namespace UnityEngine.Serialization {
	public class FormerlySerializedAsAttribute : Attribute {
		/// <summary>
		/// The old name is ignored here; Unity's serializer uses it to load data saved under a
		/// field's previous name.
		/// </summary>
		public FormerlySerializedAsAttribute(string oldName) {
		}
	}
}
