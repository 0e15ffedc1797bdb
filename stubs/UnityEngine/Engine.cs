// Stand-in for the Unity engine (UnityEngine): the frame loop, time, input, the application, the
// screen, scene loading, resources and player prefs. Written from what the scripts call; it is not
// Unity's code. The host drives it: Engine.Step() runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<(Object obj, double time)> destroys = new List<(Object, double)>();
		static List<Action> posted = new List<Action>();
		internal static double clock;
		internal static int frameCount;
		/// <summary>Inside the drawing frame: OnGUI and the end of the frame, where the screen can be read.</summary>
		internal static bool drawing;

		/// <summary>Runs the action at the start of the next frame, as a message from outside arrives.</summary>
		public static void post(Action action) => posted.Add(action);

		/// <summary>
		/// One frame: posted messages, Start, FixedUpdate, Update, coroutines, Invoke timers, OnGUI,
		/// then the end of the frame (WaitForEndOfFrame, destroys, scene load).
		/// </summary>
		public static void Step()
		{
			frameCount++;
			Time.deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 0.02f;
			clock += Time.deltaTime;
			Time.time = Time.realtimeSinceStartup = (float)clock;
			Input.beginFrame();
			List<Action> actions = posted;
			posted = new List<Action>();
			actions.ForEach(call);
			foreach (MonoBehaviour behaviour in behaviours().Where(b => !b.started))
			{
				if (runs(behaviour))
				{
					behaviour.started = true;
					message(behaviour, "Start");
				}
			}
			toRunning("FixedUpdate");
			toRunning("Update");
			resumeWhere(ready);
			foreach (var invoke in invokes.Where(i => i.time <= clock + 1e-6).ToList())
			{
				invokes.Remove(invoke);
				if (invoke.owner)
				{
					message(invoke.owner, invoke.method);
				}
			}
			drawing = true;
			toRunning("OnGUI");
			resumeWhere(c => c.waiting is WaitForEndOfFrame);
			drawing = false;
			foreach (var destroy in destroys.Where(d => d.time <= clock + 1e-6).ToList())
			{
				destroys.Remove(destroy);
				destroyNow(destroy.obj);
			}
			loadScene();
			Input.endFrame();
		}

		/// <summary>Back to a fresh start: no objects, timers, input, prefs, scenes or resources.</summary>
		public static void reset()
		{
			objects.ToList().ForEach(destroyNow);
			routines.Clear();
			invokes.Clear();
			destroys.Clear();
			posted.Clear();
			clock = frameCount = 0;
			Time.time = Time.realtimeSinceStartup = 0;
			Input.reset();
			PlayerPrefs.ints.Clear();
			SceneManager.builders.Clear();
			SceneManager.pending = null;
			Resources.assets.Clear();
			Application.targetFrameRate = 0;
			Application.hasQuit = false;
		}

		static List<MonoBehaviour> behaviours() => objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		/// <summary>The message to each started behaviour that still runs when its turn comes.</summary>
		static void toRunning(string name)
		{
			foreach (MonoBehaviour behaviour in behaviours().Where(b => b.started))
			{
				if (runs(behaviour))
				{
					message(behaviour, name);
				}
			}
		}

		static bool runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

		internal static void awake(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				message(behaviour, "Awake");
			}
		}

		static void message(MonoBehaviour behaviour, string name)
		{
			MethodInfo method = null;
			for (Type type = behaviour.GetType(); type != null && method == null; type = type.BaseType)
			{
				method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			if (method != null)
			{
				call(() => method.Invoke(behaviour, null));
			}
		}

		/// <summary>An exception is printed, as Unity's console would, and ends only this call.</summary>
		internal static void call(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Console.WriteLine(inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n')[0].Trim());
			}
		}

		internal static void resume(Coroutine coroutine)
		{
			bool more = false;
			call(() => more = coroutine.routine.MoveNext());
			routines.Remove(coroutine);
			if (more)
			{
				coroutine.waiting = coroutine.routine.Current;
				coroutine.frame = frameCount;
				coroutine.since = clock;
				routines.Add(coroutine);
			}
		}

		static bool ready(Coroutine coroutine)
		{
			switch (coroutine.waiting)
			{
				case WaitForEndOfFrame _:
					return false;
				case WaitForSeconds wait:
					return clock + 1e-6 >= coroutine.since + wait.seconds;
				case WWW www:
					return www.isDone;
				default:
					return frameCount > coroutine.frame;
			}
		}

		/// <summary>A coroutine ends with its object's destruction or deactivation.</summary>
		static void resumeWhere(Func<Coroutine, bool> due)
		{
			foreach (Coroutine coroutine in routines.ToList())
			{
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(coroutine);
				}
				else if (routines.Contains(coroutine) && due(coroutine))
				{
					resume(coroutine);
				}
			}
		}

		internal static void destroyLater(Object obj, float t)
		{
			if (obj)
			{
				destroys.Add((obj, clock + t));
			}
		}

		static void destroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				component.destroyed = true;
				return;
			}
			if (!(obj is GameObject g))
			{
				obj.destroyed = true;
				return;
			}
			g.transform.children.ToList().ForEach(child => destroyNow(child.gameObject));
			g.transform.parent?.children.Remove(g.transform);
			objects.Remove(g);
			foreach (Component c in g.components)
			{
				if (c is MonoBehaviour behaviour)
				{
					message(behaviour, "OnDestroy");
				}
				c.destroyed = true;
			}
			g.destroyed = true;
		}

		/// <summary>Takes an object and its children out of the scene, as a prefab asset.</summary>
		internal static void forget(GameObject g)
		{
			objects.Remove(g);
			g.transform.children.ForEach(child => forget(child.gameObject));
		}

		static void loadScene()
		{
			string name = SceneManager.pending;
			SceneManager.pending = null;
			if (name == null)
			{
				return;
			}
			if (!SceneManager.builders.TryGetValue(name, out Action build))
			{
				Console.WriteLine("Scene '" + name + "' couldn't be loaded: the host registered no such scene.");
				return;
			}
			objects.Where(g => g.transform.parent == null && !g.keep).ToList().ForEach(destroyNow);
			build();
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode { Escape, Mouse0 }

	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool held;

		/// <summary>Pixels from the bottom left; the host moves it.</summary>
		public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);

		/// <summary>
		/// The host presses a key: GetKeyDown is true through the next frame. Mouse0 also holds the
		/// pointer down until release().
		/// </summary>
		public static void press(KeyCode key)
		{
			pressed.Add(key);
			held |= key == KeyCode.Mouse0;
		}

		public static void release() => held = false;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButton(int button) => button == 0 && held;

		internal static void beginFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void endFrame() => down.Clear();

		internal static void reset()
		{
			pressed.Clear();
			down.Clear();
			held = false;
			mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate;

		public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-cache")).FullName;

		/// <summary>Set by Quit(); the host stops on it.</summary>
		public static bool hasQuit { get; internal set; }

		public static void Quit() => hasQuit = true;
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static void SetInt(string key, int value) => ints[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The host's asset for a path; a game object becomes a prefab, out of the scene.</summary>
		public static void register(string path, Object asset)
		{
			if (asset is GameObject g)
			{
				Engine.forget(g);
			}
			assets[path] = asset;
		}

		public static Object Load(string path) => Load(path, typeof(Object));

		/// <summary>The registered asset; else a blank placeholder texture or clip named after the path; else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (systemTypeInstance == typeof(AudioClip))
			{
				return new AudioClip { name = path };
			}
			if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D))
			{
				return new Texture2D(1, 1) { name = path };
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pending;

		/// <summary>The host's builder for a scene name: engine scenes are not written here.</summary>
		public static void register(string sceneName, Action build) => builders[sceneName] = build;

		/// <summary>At the end of the frame: the scene's objects go, then its builder runs.</summary>
		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}
