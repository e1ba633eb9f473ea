// Stand-in for the engine, a host program that is not rebuilt here: objects and components, the
// life cycle and the frame loop, coroutines, animators, resources, saved settings and input, with
// only the members that the game's scripts and the example call. Nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scene as the engine's player loop does. The host builds a scene, then runs frames.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();

		/// <summary>Drops the scene built before, as loading a scene does, and reads the saved settings again.</summary>
		public static void NewScene()
		{
			// Drops the old objects without calling OnDisable or OnDestroy, unlike a scene load in
			// Unity.
			roots.Clear();
			// Settings that were set but not saved are lost here, while Unity keeps PlayerPrefs in
			// memory across scene loads.
			PlayerPrefs.prefs = null;
		}

		/// <summary>One frame: pending Start, then Update, then coroutines and animators.</summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			var shown = new List<Behaviour>();
			foreach (var root in roots.ToArray())
				Collect(root, shown);
			foreach (var script in shown.OfType<MonoBehaviour>())
				if (script.live && !script.started)
				{
					script.started = true;
					script.Call("Start");
				}
			// Only Start and Update are called by name. This stub never calls FixedUpdate or
			// LateUpdate, unlike Unity.
			foreach (var script in shown.OfType<MonoBehaviour>())
				if (script.live)
					script.Call("Update");
			foreach (var behaviour in shown)
				if (behaviour.live)
					behaviour.LateFrame();
			Input.touches = new Touch[0];
			Input.keyDown = KeyCode.None;
		}

		static void Collect(GameObject obj, List<Behaviour> shown)
		{
			if (!obj.activeSelf)
				return;
			shown.AddRange(obj.components.OfType<Behaviour>());
			foreach (var child in obj.transform.children)
				Collect(child.gameObject, shown);
		}

		internal static void Refresh(GameObject obj)
		{
			foreach (var behaviour in obj.components.OfType<Behaviour>().ToArray())
				behaviour.Sync();
			foreach (var child in obj.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		/// <summary>An exception in a script is logged and the frame goes on, as in the engine.</summary>
		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e); }
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Copies the object with its children and components. Fields that point inside the copied
		/// tree point at the copies.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var copies = new Dictionary<Object, Object>();
			// Only a GameObject can be copied here, while Unity's Instantiate also copies a
			// component together with its object.
			Copy(original as GameObject, copies);
			foreach (var copy in copies.Values)
				Remap(copy, copies);
			var clone = (GameObject)copies[original];
			clone.name = original.name + "(Clone)";
			clone.transform.parentTransform = null;
			clone.transform.parent = parent;
			return clone as T;
		}

		/// <summary>
		/// Position and rotation are ignored, unlike Unity, which places the copy there.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return Instantiate(original, parent);
		}

		/// <summary>
		/// Detaches the object at once and ignores anything but a GameObject, with no OnDestroy.
		/// Unity destroys at the end of the frame and also removes components.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!(obj is GameObject gone))
				return;
			gone.transform.parentTransform?.children.Remove(gone.transform);
			gone.transform.parentTransform = null;
			Engine.roots.Remove(gone);
			Engine.Refresh(gone);
		}

		static void Copy(GameObject original, Dictionary<Object, Object> copies)
		{
			copies[original] = (Object)original.MemberwiseClone();
			foreach (var component in original.components)
			{
				var copy = (Component)component.MemberwiseClone();
				(copy as Behaviour)?.Forget();
				copies[component] = copy;
			}
			foreach (var child in original.transform.children)
				Copy(child.gameObject, copies);
		}

		static void Remap(Object copy, Dictionary<Object, Object> copies)
		{
			for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(copy);
					if (value is Object obj && copies.TryGetValue(obj, out var mapped))
						field.SetValue(copy, mapped);
					else if (value is IList list && typeof(Object).IsAssignableFrom(value.GetType().IsArray ? value.GetType().GetElementType() : value.GetType().GetGenericArguments().FirstOrDefault()))
					{
						var items = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
						for (int i = 0; i < items.Count; i++)
							if (items[i] is Object item && copies.TryGetValue(item, out var mappedItem))
								items[i] = mappedItem;
						field.SetValue(copy, items);
					}
				}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new RectTransform { gameObject = this });
			Engine.roots.Add(this);
		}

		/// <summary>
		/// Every object gets a RectTransform here, while a new GameObject in Unity gets a plain
		/// Transform.
		/// </summary>
		public Transform transform => (Transform)components[0];
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : Engine.roots.Contains(this));

		public void SetActive(bool value)
		{
			if (value == activeSelf)
				return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			(component as Behaviour)?.Sync();
			return component;
		}

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		/// <summary>
		/// Inactive children are searched too, while Unity skips inactive objects by default.
		/// </summary>
		public T GetComponentInChildren<T>() => gameObject.Tree().SelectMany(obj => obj.components).OfType<T>().FirstOrDefault();
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				else
					Engine.roots.Remove(gameObject);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				else
					Engine.roots.Add(gameObject);
				Engine.Refresh(gameObject);
			}
		}

		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool live;

		public bool enabled
		{
			get => isEnabled;
			set { isEnabled = value; Sync(); }
		}

		/// <summary>Notices that the behaviour was shown or hidden, and tells it.</summary>
		internal void Sync()
		{
			bool now = isEnabled && gameObject.activeInHierarchy;
			if (now == live)
				return;
			live = now;
			if (now)
				Shown();
			else
				Hidden();
		}

		internal virtual void Shown() { }
		internal virtual void Hidden() { }
		internal virtual void LateFrame() { }
		internal virtual void Forget() { live = false; }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, started;
		List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { routine = routine };
			routines.Add(coroutine);
			Resume(coroutine);
			return coroutine;
		}

		void Resume(Coroutine coroutine)
		{
			bool more = false;
			Engine.Guard(() => more = coroutine.routine.MoveNext());
			if (!more)
			{
				routines.Remove(coroutine);
				return;
			}
			coroutine.frame = Time.frameCount;
			coroutine.wait = (coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0f;
		}

		/// <summary>Calls a life-cycle method or an animation event by name, private ones too.</summary>
		internal void Call(string method)
		{
			var key = (GetType(), method);
			if (!methods.TryGetValue(key, out var found))
				methods[key] = found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (found != null)
				Engine.Guard(() => found.Invoke(this, null));
		}

		internal override void Shown()
		{
			if (!awoken)
			{
				awoken = true;
				Call("Awake");
			}
			Call("OnEnable");
		}

		/// <summary>
		/// Coroutines stop whenever the behaviour goes out of use, even when only enabled is set
		/// false. Unity stops them when the object is deactivated, but not when the script is
		/// disabled.
		/// </summary>
		internal override void Hidden() => routines.Clear();

		internal override void LateFrame()
		{
			foreach (var coroutine in routines.ToArray())
				if (live && routines.Contains(coroutine) && coroutine.frame < Time.frameCount && (coroutine.wait -= Time.deltaTime) <= 0f)
					Resume(coroutine);
		}

		internal override void Forget()
		{
			base.Forget();
			awoken = started = false;
			routines = new List<Coroutine>();
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal int frame;
		internal float wait;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Plays one clip while enabled and shown, from the start each time it is shown. The scene sets
	/// the clip's length and the method that its animation event calls at the end.
	/// </summary>
	public class Animator : Behaviour
	{
		public float clipLength = 1f;
		public string endEvent;
		float played;

		internal override void Shown() => played = 0f;

		internal override void LateFrame()
		{
			if (played >= clipLength || (played += Time.deltaTime) < clipLength || endEvent == null)
				return;
			foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToArray())
				script.Call(endEvent);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main { get; private set; }
		/// <summary>
		/// The last camera constructed becomes main, while Unity picks an enabled camera tagged
		/// MainCamera.
		/// </summary>
		public Camera() { main = this; }
		public Color backgroundColor;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
	}

	/// <summary>Prints what it plays: there is no sound device.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound " + clip?.name + " " + volumeScale);
	}

	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Sprite : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Reads Resources/&lt;path&gt;.json or .png beside the running program.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".json"))
				return new TextAsset { name = path, text = File.ReadAllText(file + ".json") };
			if (File.Exists(file + ".png"))
				return new Texture { name = path };
			return null;
		}
	}

	/// <summary>Saved to PlayerPrefs.txt in the working folder, and read back when a scene starts.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		internal static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void Save() => File.WriteAllLines(file, Prefs.Select(pair => pair.Key + "=" + pair.Value));
	}

	/// <summary>No store here: an address that would open is printed.</summary>
	public static class Application
	{
		public static string identifier = "com.DefaultCompany.Game";
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
	}

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	/// <summary>The host sets the touches and the key pressed for one frame.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static KeyCode keyDown;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => key == keyDown;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public class HideInInspector : Attribute { }

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
