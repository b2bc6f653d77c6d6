// Stand-in for the Unity engine, which cannot be had here: only the members that the game's scripts
// and the host call. Engine runs the scene's life cycle (Start once before the first frame, Update,
// coroutines, LateUpdate, OnGUI, OnDestroy) at a fixed frame step; the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		/// <summary>
		/// Compares exactly, field by field, unlike Unity, whose == treats vectors closer than a
		/// tiny tolerance as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	public class Object
	{
		public string name { get; set; }
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.Objects.Add(this);
		}

		public Transform transform { get; private set; }
		public IEnumerable<Component> Components { get { return components; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) { active = value; }

		/// <summary>
		/// No Awake or OnEnable is sent here, unlike Unity, which calls them when a component is
		/// added to an active object; only Engine's Start reaches the behaviour.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Stored as set and not moved with the parent, unlike Unity, where position is the world
		/// position and follows the parent's transform.
		/// </summary>
		public Vector3 position { get; set; }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform Find(string childName)
		{
			// Matches only a direct child's exact name, unlike Unity, where Find also takes a
			// slash-separated path through descendants.
			return children.FirstOrDefault(c => c.gameObject.name == childName);
		}
	}

	public class Behaviour : Component { }

	public class Coroutine
	{
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private float wait;

		internal Coroutine(IEnumerator routine) { stack.Push(routine); }

		internal bool Done { get { return stack.Count == 0; } }

		internal void Stop() { stack.Clear(); }

		/// <summary>Runs to the next yield. A nested IEnumerator runs at once, and its caller goes on when it ends.</summary>
		internal void Step(bool first)
		{
			if (!first && wait > 0)
			{
				wait -= Time.deltaTime;
				if (wait > 0.0001f) return;
			}
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				if (!top.MoveNext())
				{
					if (stack.Count > 0 && stack.Peek() == top) stack.Pop();
					continue;
				}
				if (Done) return;
				var nested = top.Current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				var seconds = top.Current as WaitForSeconds;
				wait = seconds != null ? seconds.Seconds : 0;
				return;
			}
		}
	}

	public class WaitForSeconds
	{
		public WaitForSeconds(float seconds) { Seconds = seconds; }
		internal float Seconds { get; private set; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			coroutine.Step(true);
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (var coroutine in coroutines) coroutine.Stop();
			coroutines.Clear();
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();

		public Camera()
		{
			rect = new Rect(0, 0, 1, 1);
			orthographicSize = 1;
			cameras.Add(this);
		}

		/// <summary>
		/// Returns the first camera still in the scene, with no tag check, unlike Unity, which
		/// returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return cameras.FirstOrDefault(c => Engine.Objects.Contains(c.gameObject)); } }

		public Rect rect { get; set; }
		public float orthographicSize { get; set; }

		/// <summary>Orthographic projection: the camera's view is 2 orthographicSize high, centred on its position.</summary>
		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			// Always projects orthographically and ignores the camera's rotation, unlike Unity,
			// which uses the camera's own projection and full transform.
			float pixelWidth = rect.width * Screen.width, pixelHeight = rect.height * Screen.height;
			float unitsHigh = 2 * orthographicSize, unitsWide = unitsHigh * pixelWidth / pixelHeight;
			var offset = point - transform.position;
			return new Vector3(rect.x * Screen.width + (offset.x / unitsWide + 0.5f) * pixelWidth,
				rect.y * Screen.height + (offset.y / unitsHigh + 0.5f) * pixelHeight, offset.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public void Play() { Debug.Log("Audio: playing " + clip.name + (loop ? " (loop)" : "")); }
		public void PlayOneShot(AudioClip oneShot) { Debug.Log("Audio: playing " + oneShot.name); }
		/// <summary>
		/// Does nothing, unlike Unity, where Stop halts the playing clip.
		/// </summary>
		public void Stop() { }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public static class GUI
	{
		/// <summary>The labels drawn in the last OnGUI pass, for the host's screen print.</summary>
		public static readonly List<KeyValuePair<Rect, string>> Drawn = new List<KeyValuePair<Rect, string>>();

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Drawn.Add(new KeyValuePair<Rect, string>(position, string.Format("{0} (font size {1})", text, style.fontSize)));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here so the host can choose a screen size, unlike Unity, where Screen.width and
		/// height are read-only.
		/// </summary>
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one thirtieth of a second, unlike Unity, where deltaTime is the measured length
		/// of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30; } }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>The scene asked for; the host loads it before the next frame.</summary>
		public static string LevelToLoad { get; set; }

		/// <summary>
		/// Only records the name and returns nothing, unlike Unity, which starts loading the scene
		/// and returns an AsyncOperation.
		/// </summary>
		public static void LoadLevelAsync(string levelName) { LevelToLoad = levelName; }
	}

	/// <summary>Kept in a plain text file of key=value lines, read on first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		public static string FilePath { get; set; } = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "slots", "PlayerPrefs.txt");

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
							values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue) { return HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		/// <summary>
		/// Only this call writes the file, unlike Unity, which also writes its preferences when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, Values.Select(v => v.Key + "=" + v.Value));
		}

		/// <summary>Forgets what was read, so that the file is read again, as after a restart.</summary>
		public static void Reload() { values = null; }
	}

	/// <summary>The engine's frame loop over the scene's objects, which the host drives.</summary>
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		private static IEnumerable<MonoBehaviour> Behaviours
		{
			get { return Objects.ToList().SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList(); }
		}

		private static void Send(MonoBehaviour behaviour, string message)
		{
			var key = behaviour.GetType().FullName + "." + message;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
				methods[key] = method = behaviour.GetType().GetMethod(message,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) method.Invoke(behaviour, null);
		}

		public static void RunFrame()
		{
			foreach (var behaviour in Behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			var running = Behaviours.Where(b => b.started && b.gameObject.activeInHierarchy).ToList();
			foreach (var behaviour in running) Send(behaviour, "Update");
			foreach (var behaviour in running)
			{
				foreach (var coroutine in behaviour.coroutines.ToList()) coroutine.Step(false);
				behaviour.coroutines.RemoveAll(c => c.Done);
			}
			foreach (var behaviour in running) Send(behaviour, "LateUpdate");
			GUI.Drawn.Clear();
			foreach (var behaviour in running) Send(behaviour, "OnGUI");
		}

		/// <summary>Destroys every object of the scene; the started ones get OnDestroy.</summary>
		public static void Unload()
		{
			foreach (var behaviour in Behaviours.Where(b => b.started)) Send(behaviour, "OnDestroy");
			Objects.Clear();
		}
	}
}
