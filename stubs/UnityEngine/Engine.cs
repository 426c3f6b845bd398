// Stand-in for the Unity engine: the frame loop, input, resources, level loading and URLs, written
// from what this game's scripts call and what its host needs to drive them. It is not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;

namespace UnityEngine {
	/// <summary>What the host and the tests drive the stand-in with.</summary>
	public static class Engine {
		/// <summary>The builder of each level, run by Application.LoadLevel.</summary>
		public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		/// <summary>Stereo frames of audio in one frame: 48 kHz x 0.02 s.</summary>
		public const int AudioFrames = 960;

		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>These buttons are held from now on, the rest released.</summary>
		public static void Hold(params string[] buttons) { Input.held = new HashSet<string>(buttons); }

		/// <summary>Runs one frame and gives back its audio, 960 interleaved stereo frames.</summary>
		public static float[] Frame() {
			bool found;
			do {
				found = false;
				foreach (MonoBehaviour b in Behaviours()) {
					if (!b.awoken) { Awake(b); found = true; }
				}
				foreach (MonoBehaviour b in Behaviours()) {
					if (!b.started && b.enabled) { b.started = true; Call(b, "Start"); found = true; }
				}
			} while (found);

			if (Time.timeScale > 0) {
				Send("FixedUpdate");
				Physics2D.Step(Time.deltaTime);
			}
			Send("Update");
			foreach (MonoBehaviour b in Behaviours()) {
				foreach (MonoBehaviour.Timer timer in b.timers.ToArray()) {
					timer.due -= Time.deltaTime;
					if (timer.due > 1e-5f) continue;
					if (timer.rate < 0) b.timers.Remove(timer);
					else timer.due += timer.rate;
					Call(b, timer.method);
				}
			}
			Send("LateUpdate");
			Send("OnRenderObject");

			var audio = new float[AudioFrames * 2];
			Send("OnAudioFilterRead", audio, 2);

			foreach (Object obj in destroyQueue) {
				if (obj is Component c) {
					c.gameObject.components.Remove(c);
					c.destroyed = true;
				} else {
					GameObject g = (GameObject)obj;
					g.transform.parent?.children.Remove(g.transform);
					MarkDestroyed(g);
				}
			}
			destroyQueue.Clear();
			scene.RemoveAll(g => g.destroyed);
			if (Application.levelToLoad != null) {
				string level = Application.levelToLoad;
				Application.levelToLoad = null;
				foreach (GameObject g in scene) MarkDestroyed(g);
				scene.Clear();
				Physics2D.Forget();
				Levels[level]();
				Application.loadedLevelName = level;
			}
			Input.last = Input.held;
			return audio;
		}

		static void MarkDestroyed(GameObject g) {
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
		}

		/// <summary>Takes an object and its children out of the scene: a prefab, never updated.</summary>
		internal static void LeaveScene(GameObject g) {
			scene.Remove(g);
			foreach (Transform child in g.transform.children) LeaveScene(child.gameObject);
		}

		static List<MonoBehaviour> Behaviours() {
			var found = new List<MonoBehaviour>();
			foreach (GameObject g in scene) {
				if (!g.destroyed) foreach (Component c in g.components) if (c is MonoBehaviour b) found.Add(b);
			}
			return found;
		}

		static void Send(string method, params object[] args) {
			foreach (MonoBehaviour b in Behaviours()) Call(b, method, args);
		}

		internal static void Awake(MonoBehaviour b) {
			b.awoken = true;
			Invoke(b, "Awake");
		}

		/// <summary>Calls the method by name, private ones too, on an enabled behaviour still there.</summary>
		internal static void Call(MonoBehaviour b, string method, params object[] args) {
			if (b.enabled && b && b.gameObject) Invoke(b, method, args);
		}

		static void Invoke(MonoBehaviour b, string name, params object[] args) {
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo method)) {
				method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(type, name)] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				// As in Unity, a script's exception is logged and the frame goes on.
				Console.Error.WriteLine(type.Name + "." + name + ": " + e.InnerException);
			}
		}
	}

	public static class Input {
		internal static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();

		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return held.Contains(buttonName) && !last.Contains(buttonName); }

		/// <summary>Only "Horizontal": Left gives -1, Right +1.</summary>
		public static float GetAxis(string axisName) {
			return (GetButton("Right") ? 1 : 0) - (GetButton("Left") ? 1 : 0);
		}
	}

	public static class Resources {
		static Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

		/// <summary>Puts an asset under a path; a GameObject leaves the scene and becomes a prefab.</summary>
		public static void Add(string path, Object asset) {
			if (asset is GameObject g) Engine.LeaveScene(g);
			if (!assets.ContainsKey(path)) assets[path] = new List<Object>();
			assets[path].Add(asset);
		}

		public static Object Load(string path) {
			return assets.TryGetValue(path, out List<Object> found) ? found[0] : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			return assets.TryGetValue(path, out List<Object> found) ? found.OfType<T>().ToArray() : new T[0];
		}
	}

	public static class Application {
		internal static string levelToLoad;
		public static string loadedLevelName { get; internal set; }
		/// <summary>The last URL opened: there is no browser, so it is printed and kept here.</summary>
		public static string openedURL { get; private set; }

		/// <summary>The level replaces the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { levelToLoad = name; }

		public static void OpenURL(string url) {
			openedURL = url;
			Console.WriteLine(url);
		}
	}

	public class WWW {
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
