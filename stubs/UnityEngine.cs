// A plain stand-in for the Unity engine: only the members that src/ and the example call, and
// PlayerLoop.Frame in place of Unity's player loop. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine {

	public class SerializeField : Attribute {}
	public record struct Color(float r, float g, float b, float a);
	public record struct Vector2(float x, float y);
	public record struct Vector3(float x, float y, float z) { public static Vector3 one => new(1, 1, 1); }
	public record struct Rect(float x, float y, float width, float height);

	public class Object {
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Copies the component's GameObject with its components; references among them point at the copy's.
		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = (original as Component).gameObject, copy = new GameObject();
			var map = new Dictionary<Object, Object>();
			foreach (Component c in source.components.Skip(1)) map[c] = copy.Add((Component)c.MemberwiseClone());
			foreach (Component c in copy.components.Skip(1)) foreach (FieldInfo f in c.GetType().GetFields(Members)) {
				if (f.GetValue(c) is UnityEvent) f.SetValue(c, new UnityEvent());
				else if (f.GetValue(c) is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
			}
			return (T)map[original];
		}

		/// <summary>
		/// Takes only GameObjects, and the next Frame merely unparents them while their behaviours
		/// keep updating, unlike Unity, which removes the object and its components.
		/// </summary>
		public static void Destroy(Object obj) => PlayerLoop.destroyed.Add((GameObject)obj);
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new();
		public bool activeSelf { get; private set; } = true;
		public Transform transform => (Transform)components[0];

		public GameObject() { Add(new Transform()); }
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		internal Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) PlayerLoop.behaviours.Add(b);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component, IEnumerable {
		Transform parent;
		readonly List<Transform> children = new();
		public Vector3 localScale;

		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}

	public class MonoBehaviour : Component {
		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { routine = routine };
			c.Step();
			PlayerLoop.coroutines.Add(c);
			return c;
		}
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal bool done;
		internal void Step() => done = !routine.MoveNext();
		/// <summary>
		/// WaitForSeconds counts wall-clock time from its creation, and coroutines keep stepping
		/// while their object is inactive; Unity uses scaled game time and stops them.
		/// </summary>
		internal bool Ready() => routine.Current switch {
			WWW w => w.isDone, Coroutine c => c.done, WaitForSeconds s => DateTime.Now >= s.until, _ => true
		};
	}

	public class WaitForSeconds(float seconds) {
		internal readonly DateTime until = DateTime.Now.AddSeconds(seconds);
	}

	public static class PlayerLoop {
		internal static List<MonoBehaviour> behaviours = new();
		internal static List<Coroutine> coroutines = new();
		internal static List<GameObject> destroyed = new();
		static readonly HashSet<MonoBehaviour> started = new();

		// One frame: Awake and Start before the first Update, Update, the coroutines, then Destroy.
		public static void Frame() {
			// Awake waits for the object's first active frame here, while Unity calls it as soon
			// as the component is added to an active object.
			foreach (var b in behaviours.Where(b => b.gameObject.activeSelf).ToList()) {
				if (started.Add(b)) {
					Call(b, "Awake");
					Call(b, "Start");
				}
				Call(b, "Update");
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var c in coroutines.ToList()) if (c.Ready()) c.Step();
			foreach (var g in destroyed) g.transform.SetParent(null);
			destroyed.Clear();
		}

		static void Call(MonoBehaviour b, string name) => b.GetType().GetMethod(name, Object.Members)?.Invoke(b, null);
	}

	public class WWW(string url) {
		static readonly HttpClient http = new();
		readonly Task<byte[]> download = Task.Run(() => url.StartsWith("file:") ? File.ReadAllBytesAsync(new Uri(url).LocalPath) : http.GetByteArrayAsync(url));

		public bool isDone => download.IsCompleted;
		public string error => download.Exception?.InnerException.Message;
		public byte[] bytes => download.Result;
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Application {
		public static string persistentDataPath => Path.GetTempPath();
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public class Texture2D(int width, int height) : Object {
		public int width = width, height = height;
		public byte[] bytes; // kept by LoadImage
		/// <summary>
		/// Stores the bytes undecoded and always reports success, leaving width and height
		/// unchanged; Unity decodes the image, resizes the texture and fails on bad data.
		/// </summary>
		public bool LoadImage(byte[] data) { bytes = data; return true; }
	}

	public class Sprite : Object {
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}
}

namespace UnityEngine.UI {
	public class Image : Component { public Sprite sprite; public Color color; }
	public class Text : Component { public string text; }
	public class ContentSizeFitter : Component {}
	public class Button : Component {
		public UnityEvent onClick = new UnityEvent();
		public Image image => GetComponent<Image>();
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}
