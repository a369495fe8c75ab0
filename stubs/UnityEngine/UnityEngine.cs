// A plain stand-in for the Unity 4 engine (UnityEngine.dll) and its Android Java bridge, not Unity itself:
// only what the game's scripts call, plus the host hooks in Engine and Input that the example and the tests drive.
// No rendering, no physics but the box overlap that sends OnTriggerEnter; the Java bridge writes its calls on standard output.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

		// Unity's order: about z, then x, then y
		public static Quaternion Euler(Vector3 e) { return Axis(0, 1, 0, e.y) * Axis(1, 0, 0, e.x) * Axis(0, 0, 1, e.z); }
		static Quaternion Axis(float x, float y, float z, float degrees) {
			double h = degrees * System.Math.PI / 360;
			float s = (float)System.Math.Sin(h);
			return new Quaternion(x * s, y * s, z * s, (float)System.Math.Cos(h));
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject o = (GameObject)original;
			GameObject go = new GameObject(o.name + "(Clone)");
			go.tag = o.tag;
			foreach (Component c in o.components) {
				if (c is Transform)
					continue;
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				go.components.Add(copy);
			}
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		/// <summary>
		/// Removes at once and only a GameObject, ignoring any other Object, unlike Unity, which
		/// also destroys components and waits until the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { Engine.Scene.Remove(obj as GameObject); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		// as in Unity, a new object stands in the running scene
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// the stand-in has no hierarchy: the object's own components
		public Component GetComponentInChildren(System.Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public GUIText guiText { get { return (GUIText)GetComponentInChildren(typeof(GUIText)); } }

		public static GameObject Find(string name) { return Engine.Scene.Find(go => go.name == name); }

		internal void SendMessage(string method, params object[] args) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
				Engine.Call(b, method, args);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		// both in the object's own space
		public void Translate(Vector3 v) {
			Vector3 d = rotation * v;
			position = new Vector3(position.x + d.x, position.y + d.y, position.z + d.z);
		}
		public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	// a box of the given size around the object's position, turned with none
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(Collider o) {
			Vector3 a = transform.position, b = o.transform.position;
			return System.Math.Abs(a.x - b.x) * 2 < size.x + o.size.x && System.Math.Abs(a.y - b.y) * 2 < size.y + o.size.y
				&& System.Math.Abs(a.z - b.z) * 2 < size.z + o.size.z;
		}
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	// the text's box: from its transform's x and y (its lower left, in screen pixels) 10 pixels a letter wide and 20 high
	public class GUIText : Behaviour {
		public string text = "";

		public bool HitTest(Vector3 p) {
			Vector3 o = transform.position;
			return p.x >= o.x && p.x <= o.x + 10 * text.Length && p.y >= o.y && p.y <= o.y + 20;
		}
	}

	public enum KeyCode { UpArrow, LeftArrow, RightArrow }

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		// host hooks: what is held in this frame
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Length; } }
	}

	public static class Time {
		/// <summary>
		/// A fixed step, unlike Unity, where it is the measured time of the last frame; here 32
		/// frames always make one second.
		/// </summary>
		public static float deltaTime = 1 / 32f;
	}

	public static class Random {
		static System.Random _random = new System.Random();
		/// <summary>
		/// Ranges from 0 up to but not including 1, unlike Unity, whose range includes 1.
		/// </summary>
		public static float value { get { return (float)_random.NextDouble(); } }
	}

	public static class Application {
		public static void LoadLevel(string name) {
			Engine.Scene.Clear();
			Engine.Levels[name]();
		}
		public static void Quit() { Engine.Quit = true; }
	}

	// Host hooks, not Unity's API: the engine's part, for the example and the tests to drive
	public static class Engine {
		public static readonly List<GameObject> Scene = new List<GameObject>();
		public static readonly Dictionary<string, System.Action> Levels = new Dictionary<string, System.Action>();
		public static bool Quit;
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		// Start once before a behaviour's first Update, Update on every enabled one, then OnTriggerEnter for new overlaps
		// and Start on those that came in during the frame, before the host looks at the scene
		public static void Frame() {
			foreach (MonoBehaviour b in Start()) {
				if (b.enabled && Scene.Contains(b.gameObject))
					Call(b, "Update");
			}
			List<Collider> colliders = Scene.SelectMany(go => go.components).OfType<Collider>().ToList();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!a.Overlaps(b))
						continue;
					touching.Add((a, b));
					if (!_touching.Contains((a, b))) {
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					}
				}
			}
			_touching = touching;
			Start();
		}

		static List<MonoBehaviour> Start() {
			List<MonoBehaviour> all = Scene.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in all) {
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}
			return all;
		}

		// a mouse click at a screen point: OnMouseUp to the enabled GUIText it falls on
		public static void Click(float x, float y) {
			foreach (GameObject go in Scene.ToArray()) {
				GUIText t = go.guiText;
				if (t != null && t.enabled && t.HitTest(new Vector3(x, y, 0)))
					go.SendMessage("OnMouseUp");
			}
		}

		internal static void Call(MonoBehaviour b, string method, params object[] args) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke(b, args);
		}
	}

	public class AndroidJavaObject {
		string _name;

		public AndroidJavaObject(string className, params object[] args) : this(className) { Write("new", args); }
		protected AndroidJavaObject(string name) { _name = name; }

		void Write(string member, object[] args) {
			System.Console.WriteLine("java: " + _name + " " + member + "(" + string.Join(", ", args) + ")");
		}
		T Result<T>(string member, object[] args) {
			Write(member, args);
			return (T)(object)new AndroidJavaObject(_name + "." + member);
		}

		public T GetStatic<T>(string field) { return Result<T>(field, new object[0]); }
		public T Call<T>(string method, params object[] args) { return Result<T>(method, args); }
		public void Call(string method, params object[] args) { Write(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return Result<T>(method, args); }
		public override string ToString() { return _name; }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
