// A plain stand-in for the Unity engine: the player loop that the host drives (scenes, frames, lifecycle
// messages, coroutines, destruction), time, input, scenes and the small static services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	/// <summary>
	/// The stand-in's own host side: the example and the tests register scenes, load the first one and
	/// step frames; the scripts never call it.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static List<Animation> s_Animations = new List<Animation>();
		static List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
		static HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();
		static List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_PendingScene = -1;
		internal static bool s_Building;

		internal static Scene s_ActiveScene;
		internal static List<string> s_Labels = new List<string>();
		public static int frameCount { get; private set; }

		/// <summary>The labels that OnGUI drew in the last frame.</summary>
		public static IList<string> guiLabels { get { return s_Labels.AsReadOnly(); } }

		/// <summary>Registers a scene at the next build index; build creates its objects.</summary>
		public static void AddScene(string name, Action build) {
			s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>Destroys every object and forgets scenes, time and input, for a fresh start.</summary>
		public static void Reset() {
			foreach (GameObject go in s_Objects.ToArray()) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) {
					c.m_Destroyed = true;
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Animations.Clear();
			s_Destroy.Clear();
			s_Contacts.Clear();
			s_Scenes.Clear();
			s_Labels.Clear();
			s_PendingScene = -1;
			frameCount = 0;
			Input.s_Held.Clear();
			Input.s_Previous.Clear();
		}

		/// <summary>Loads a scene at once, as the player does for the first scene.</summary>
		public static void LoadScene(int index) {
			foreach (GameObject go in s_Objects.ToArray()) {
				if (go.transform.parent == null && !go.m_DontDestroyOnLoad) {
					destroyNow(go);
				}
			}
			s_ActiveScene = new Scene(s_Scenes[index].Key, index);
			s_Building = true;
			int first = s_Objects.Count;
			try {
				s_Scenes[index].Value();
			} finally {
				s_Building = false;
			}
			foreach (GameObject go in s_Objects.GetRange(first, s_Objects.Count - first)) {
				if (go.transform.parent == null) {
					Refresh(go);
				}
			}
			processDestroy();
		}

		internal static void RequestScene(int index) { s_PendingScene = index; }

		internal static int SceneIndex(string name) {
			int index = s_Scenes.FindIndex(x => x.Key == name);
			if (index < 0) {
				throw new ArgumentException("Scene '" + name + "' is not in the build");
			}
			return index;
		}

		/// <summary>Runs frames in Unity's order: Start, trigger contacts, Update, coroutines, animations,
		/// LateUpdate, OnGUI, then destruction and a requested scene load.</summary>
		public static void Step(int frames = 1) {
			for (int n = 0; n < frames; n++) {
				frameCount++;
				foreach (MonoBehaviour b in s_Behaviours.ToArray()) {
					if (!b.m_Started && b.isActiveAndEnabled) {
						b.m_Started = true;
						SendMessage(b, "Start");
					}
				}
				Physics2D.updateContacts(s_Contacts);
				sendToStarted("Update");
				foreach (Coroutine c in s_Coroutines.ToArray()) {
					c.tick();
				}
				s_Coroutines.RemoveAll(x => x.m_Done);
				foreach (Animation a in s_Animations.ToArray()) {
					a.tick();
				}
				sendToStarted("LateUpdate");
				s_Labels.Clear();
				sendToStarted("OnGUI");
				processDestroy();
				if (s_PendingScene >= 0) {
					int index = s_PendingScene;
					s_PendingScene = -1;
					LoadScene(index);
				}
				Input.s_Previous = new HashSet<KeyCode>(Input.s_Held);
			}
		}

		/// <summary>Only the scripts active when the pass begins get it; one switched on during the pass
		/// gets it from the next frame, as in Unity.</summary>
		static void sendToStarted(string message) {
			foreach (MonoBehaviour b in s_Behaviours.FindAll(x => x.m_Started && x.isActiveAndEnabled)) {
				if (b.isActiveAndEnabled) {
					SendMessage(b, message);
				}
			}
		}

		/// <summary>Calls a script's message (private or public) by name; an exception is logged as in
		/// Unity and the frame goes on.</summary>
		internal static void SendMessage(Component target, string message, params object[] args) {
			MethodInfo method = findMethod(target.GetType(), message, args.Length);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + message + "\n" + e.InnerException.StackTrace);
			}
		}

		static MethodInfo findMethod(Type type, string name, int argCount) {
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (!s_Methods.TryGetValue(key, out found)) {
				for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length == argCount) {
							found = m;
							break;
						}
					}
				}
				s_Methods[key] = found;
			}
			return found;
		}

		/// <summary>Brings each behaviour under go in line with its object's state: Awake the first time
		/// it is active, OnEnable and OnDisable as it turns on and off; coroutines stop when it turns off.</summary>
		internal static void Refresh(GameObject go) {
			if (s_Building || go.m_Destroyed) {
				return;
			}
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b == null || b.m_Destroyed) {
					continue;
				}
				if (active && !b.m_Awoken) {
					b.m_Awoken = true;
					SendMessage(b, "Awake");
				}
				bool on = active && b.m_Enabled && !b.m_Destroyed;
				if (on != b.m_OnEnableCalled) {
					b.m_OnEnableCalled = on;
					SendMessage(b, on ? "OnEnable" : "OnDisable");
				}
				if (!active) {
					s_Coroutines.ForEach(x => x.m_Done |= x.m_Owner == b);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				Refresh(child.gameObject);
			}
		}

		internal static void Destroy(Object obj, float delay) {
			s_Destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void processDestroy() {
			foreach (KeyValuePair<Object, float> pending in s_Destroy.ToArray()) {
				if (pending.Value <= Time.time + 1e-4f) {
					s_Destroy.Remove(pending);
					destroyNow(pending.Key);
				}
			}
		}

		static void destroyNow(Object obj) {
			if (obj.m_Destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				Component component = (Component)obj;
				component.m_Destroyed = true;
				component.gameObject.m_Components.Remove(component);
				forget(component);
				return;
			}
			if (go.transform.parent != null) {
				go.transform.parent.m_Children.Remove(go.transform);
			}
			destroyTree(go);
		}

		static void destroyTree(GameObject go) {
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				destroyTree(child.gameObject);
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
			foreach (Component c in go.m_Components) {
				c.m_Destroyed = true;
				forget(c);
			}
		}

		static void forget(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (!ReferenceEquals(b, null)) {
				s_Behaviours.Remove(b);
				s_Coroutines.ForEach(x => x.m_Done |= x.m_Owner == b);
				if (b.m_Awoken) {
					SendMessage(b, "OnDestroy");
				}
			}
			s_Animations.Remove(c as Animation);
		}
	}

	/// <summary>Instantiate: copies a game object with its children and components; references that point
	/// inside the original's hierarchy point to the matching clone.</summary>
	static class Cloner {
		public static Object Clone(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool building = Engine.s_Building;
			Engine.s_Building = true;
			GameObject clone = copyTree(source, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					copyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
				}
			}
			Engine.s_Building = building;
			Engine.Refresh(clone);
			return map[original];
		}

		static GameObject copyTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_Components) {
				if (!(c is Transform)) {
					Component component = (Component)Activator.CreateInstance(c.GetType());
					if (c is Behaviour) {
						((Behaviour)component).m_Enabled = ((Behaviour)c).m_Enabled;
					}
					copy.attach(component);
					map[c] = component;
				}
			}
			foreach (Transform child in source.transform.m_Children) {
				GameObject childCopy = copyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		/// <summary>Scripts keep their public and [SerializeField] fields; the engine's own components keep
		/// all their state.</summary>
		static void copyFields(object from, object to, Type type, Dictionary<Object, Object> map) {
			bool engine = type.Assembly == typeof(Object).Assembly;
			for (Type t = type; t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) {
						f.SetValue(to, copyValue(f.GetValue(from), map));
					}
				}
			}
		}

		static object copyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) {
				return null;
			}
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null)) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if (value is Array) {
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++) {
					array.SetValue(copyValue(array.GetValue(i), map), i);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					list.Add(copyValue(item, map));
				}
				return list;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) {
				object copy = Activator.CreateInstance(type);
				copyFields(value, copy, type, map);
				return copy;
			}
			return value;
		}
	}

	public class Coroutine {
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		IEnumerator m_Routine;
		double m_ResumeAt;
		int m_SteppedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			m_Owner = owner;
			m_Routine = routine;
		}

		internal void tick() {
			if (!m_Done && m_SteppedFrame != Engine.frameCount && Time.s_Time + 1e-6 >= m_ResumeAt) {
				step();
			}
		}

		internal void step() {
			m_SteppedFrame = Engine.frameCount;
			if (m_Done || !m_Routine.MoveNext()) {
				m_Done = true;
				return;
			}
			object current = m_Routine.Current;
			m_ResumeAt = 0;
			if (current is WaitForSeconds) {
				m_ResumeAt = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
			} else if (current is WaitForSecondsRealtime) {
				m_ResumeAt = Time.s_Time + ((WaitForSecondsRealtime)current).m_Seconds;
			}
		}
	}

	public sealed class WaitForSeconds {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime {
		internal float m_Seconds;
		public WaitForSecondsRealtime(float time) { m_Seconds = time; }
	}

	/// <summary>A fixed frame time of 1/60 s.</summary>
	public static class Time {
		internal static double s_Time { get { return Engine.frameCount / 60.0; } }
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)s_Time; } }
	}

	public enum KeyCode {
		None, Space, Return, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, LeftShift, LeftAlt,
		A, C, I, S, T, W, F5
	}

	/// <summary>The host holds keys; a key is down on the first frame it is held.</summary>
	public static class Input {
		internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();

		/// <summary>The stand-in's own: holds these keys from the next frame on, each newly pressed.</summary>
		public static void Hold(params KeyCode[] keys) {
			s_Held = new HashSet<KeyCode>(keys);
			s_Previous.Clear();
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Held.Contains(key) && !s_Previous.Contains(key); }

		/// <summary>-1, 0 or 1 from the arrow keys.</summary>
		public static float GetAxis(string axisName) {
			if (axisName == "Horizontal") {
				return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
			}
			return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
		}
	}

	public static class Debug {
		public static void Log(object message) { print(message); }
		public static void LogWarning(object message) { print("Warning: " + message); }
		public static void LogError(object message) { print("Error: " + message); }

		static void print(object message) {
			Console.WriteLine((message == null ? "Null" : message.ToString()).TrimEnd('\n').Replace("\n", " | "));
		}
	}

	public static class Cursor {
		public static bool visible { get; set; }
	}

	public static class GUI {
		public static void Label(Rect position, string text) { Engine.s_Labels.Add(text); }
	}

	/// <summary>Kept on disk as in Unity: the file PlayerPrefs.json beside the running program, read at
	/// start and written on each change.</summary>
	public static class PlayerPrefs {
		static string s_File = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		static Dictionary<string, string> s_Strings = System.IO.File.Exists(s_File)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(s_File))
			: new Dictionary<string, string>();

		public static void SetString(string key, string value) { s_Strings[key] = value; write(); }
		public static string GetString(string key) { string value; return s_Strings.TryGetValue(key, out value) ? value : string.Empty; }
		public static bool HasKey(string key) { return s_Strings.ContainsKey(key); }
		public static void DeleteAll() { s_Strings.Clear(); write(); }

		static void write() { System.IO.File.WriteAllText(s_File, JsonSerializer.Serialize(s_Strings)); }
	}

	/// <summary>Public fields and arrays, as Unity serialises them.</summary>
	public static class JsonUtility {
		static JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), s_Options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name { get; private set; }
		public int buildIndex { get; private set; }

		internal Scene(string name, int buildIndex) : this() {
			this.name = name;
			this.buildIndex = buildIndex;
		}
	}

	/// <summary>A load takes effect at the end of the frame.</summary>
	public static class SceneManager {
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.SceneIndex(sceneName)); }
		public static Scene GetActiveScene() { return Engine.s_ActiveScene; }
	}
}
