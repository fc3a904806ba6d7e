// Stand-in for the Unity engine: saved preferences, the application, resources, coroutines, and the
// host's side that runs the frames (for the example and the tests only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerPrefs {
		const string file = "playerprefs.txt";
		static Dictionary<string, string> prefs;
		/// <summary>
		/// Unity keeps preferences in a platform store; this stub loads them once, lazily, from a
		/// tab-separated playerprefs.txt in the working directory.
		/// </summary>
		static Dictionary<string, string> Prefs => prefs ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();
		public static int GetInt(string key) => int.TryParse(GetString(key), out var n) ? n : 0;
		public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
		public static string GetString(string key) => Prefs.TryGetValue(key, out var s) ? s : "";
		public static void SetString(string key, string value) => Prefs[key] = value;
		/// <summary>
		/// Only this call writes the file. Unity also saves preferences when the application quits,
		/// which this stub does not.
		/// </summary>
		public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
	}

	public static class Application {
		/// <summary>
		/// Unity closes the player here; this stub only prints "quit" and sets Host.quit, which
		/// ends Main's read loop.
		/// </summary>
		public static void Quit() {
			Console.WriteLine("quit");
			Host.quit = true;
		}

		public static void OpenURL(string url) => Console.WriteLine("open " + url);
	}

	public static class Resources {
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static Object Load(string path) => prefabs.GetValueOrDefault(path);
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Host {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static double time;

		public static void Press(Vector3 at) { Input.mousePosition = at; Input.down = true; }
		public static void Release(Vector3 at) { Input.mousePosition = at; Input.up = true; }
		public static void Key(KeyCode key) => Input.key = key;

		// Takes the tree out of the scene and serves it to Resources.Load.
		public static void Register(string name, GameObject prefab) {
			Leave(prefab);
			Resources.prefabs[name] = prefab;
		}

		public static void Reset() {
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			touching.Clear();
			Resources.prefabs.Clear();
			time = 0;
			quit = false;
			Input.down = Input.up = false;
			Input.key = KeyCode.None;
		}

		public static void Frame() {
			for (var fresh = Live().Where(b => !b.started).ToList(); fresh.Count > 0; fresh = Live().Where(b => !b.started).ToList())
				foreach (var b in fresh) {
					b.started = true;
					Call(b, "Start", null);
				}
			foreach (var b in Live().ToList()) if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null);
			foreach (var r in routines.ToList())
				if (!r.owner.gameObject.scene) routines.Remove(r);
				else if (time >= r.at - 1e-6) {
					routines.Remove(r);
					Run(r.owner, r.routine);
				}
			foreach (var b in Live().ToList()) if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "LateUpdate", null);
			foreach (var o in doomed.ToList()) {
				o.transform.Attach(null);
				Leave(o);
			}
			doomed.Clear();
			Triggers();
			time += Time.deltaTime;
			Input.down = Input.up = false;
			Input.key = KeyCode.None;
		}

		static IEnumerable<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
		internal static List<BoxCollider2D> Colliders() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();

		static void Leave(GameObject o) {
			o.scene = false;
			objects.Remove(o);
			foreach (var child in o.transform.children) Leave(child.gameObject);
		}

		// A pair of colliders whose boxes began to overlap this frame tells each side's object and its
		// parents, unless one side is the other's ancestor.
		static void Triggers() {
			// Unity raises trigger messages only for colliders marked as triggers with a
			// Rigidbody2D involved. Here any two enabled boxes that start to overlap are reported.
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			var all = Colliders();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					BoxCollider2D a = all[i], b = all[j];
					if (!a.Overlaps(b) || Above(a.transform, b.transform) || Above(b.transform, a.transform)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					for (var t = a.transform; t != null; t = t.parent) Call(t.gameObject, "OnTriggerEnter2D", b);
					for (var t = b.transform; t != null; t = t.parent) Call(t.gameObject, "OnTriggerEnter2D", a);
				}
			touching = now;
		}

		static bool Above(Transform a, Transform b) {
			for (var t = b.parent; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		// Runs the routine to its next yield: null resumes it next frame, WaitForSeconds after that much time.
		internal static void Run(MonoBehaviour owner, IEnumerator routine) {
			try {
				if (routine.MoveNext()) routines.Add((owner, routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 1e-3)));
			}
			catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
		}

		internal static bool Call(GameObject o, string method, object value) {
			bool found = false;
			foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) found |= Call(b, method, value);
			return found;
		}

		// An exception in a script is printed, as Unity's console would, and the caller goes on.
		static bool Call(MonoBehaviour b, string method, object value) {
			var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
			return true;
		}
	}
}
