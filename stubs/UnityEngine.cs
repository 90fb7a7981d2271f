// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI and UnityEngine.SceneManagement): not
// the engine, only what the game's scripts call, with plain bodies, so that they build and run here.
// Engine.Frame is the player loop that Unity would run itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;
		
		// As in Unity, a destroyed object compares equal to null and tests false.
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? (object)a == b : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		
		internal Object clone() { return (Object)MemberwiseClone(); }
		
		/// <summary>
		/// Copies a GameObject with its children and components; fields that pointed into the
		/// original tree point at the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied here: a Component original becomes null in the cast
			// and the copy fails, whereas Unity copies the component's whole GameObject and
			// returns the new component.
			var map = new Dictionary<Object, Object>();
			var copy = (original as GameObject).copy(map);
			foreach (var c in map.Values.OfType<Component>()) {
				for (var t = c.GetType(); t != null; t = t.BaseType) {
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(c) is Object o && map.ContainsKey(o)) { f.SetValue(c, map[o]); }
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Instantiate((Object)original, position, rotation) as T;
		}
		
		public static void Destroy(Object o, float seconds = 0) {
			var g = o as GameObject;
			if (!g) { return; }
			// Unity destroys an object only after the current frame's updates, even with no delay;
			// here it goes at once. Anything that is not a GameObject, such as a single component,
			// is ignored here, while Unity would remove it.
			if (seconds > 0) { Engine.timed.Add((g, seconds)); return; }
			g.transform.SetParent(null);
			g.remove(true);
		}
	}
	
	public class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool active = true;
		
		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}
		
		/// <summary>
		/// Only the flag changes here; Unity would also call OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		internal bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		string path { get { return transform.parent == null ? name : transform.parent.gameObject.path + "/" + name; } }
		
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		
		/// <summary>
		/// An active object by name, or by the end of its path, such as "car_q/models/cars".
		/// </summary>
		public static GameObject Find(string name) {
			return scene.FirstOrDefault(g => g.activeInHierarchy && ("/" + g.path).EndsWith("/" + name));
		}
		
		/// <summary>
		/// A message that no component answers passes silently here; with Unity's default
		/// RequireReceiver option it logs an error.
		/// </summary>
		public void SendMessage(string method, object argument) {
			foreach (var m in components.OfType<MonoBehaviour>().ToList()) { Engine.call(m, method, argument); }
		}
		
		internal GameObject copy(Dictionary<Object, Object> map) {
			var g = new GameObject(name) { active = active };
			map[this] = g;
			map[transform] = g.transform;
			g.transform.eulerAngles = transform.eulerAngles;
			foreach (var c in components) {
				var k = (Component)c.clone();
				k.gameObject = g;
				g.components.Add(k);
				map[c] = k;
				// Each copy gets its own materials, as Renderer.materials gives in Unity.
				if (k is Renderer r) { r.materials = r.materials.Select(m => (Material)m.clone()).ToArray(); }
			}
			foreach (Transform child in transform) {
				var t = child.gameObject.copy(map).transform;
				t.SetParent(g.transform);
				t.localPosition = child.localPosition;
			}
			return g;
		}
		
		/// <summary>
		/// Takes the object and its children out of the scene: destroyed, or kept as a prefab.
		/// </summary>
		internal void remove(bool destroy) {
			scene.Remove(this);
			destroyed |= destroy;
			foreach (var c in components) { c.destroyed |= destroy; }
			foreach (Transform child in transform) { child.gameObject.remove(destroy); }
		}
	}
	
	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}
	
	public class MonoBehaviour : Component { }
	
	/// <summary>
	/// Positions add up along the parents; rotations are the object's own (no parent rotation or
	/// scale).
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Transform parent;
		List<Transform> children = new List<Transform>();
		Vector3 angles;
		public Vector3 localPosition;
		
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		
		public void SetParent(Transform p) {
			var world = position;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			position = world;
		}
		
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		
		public Vector3 eulerAngles {
			get { return angles; }
			set { angles = new Vector3((value.x % 360 + 360) % 360, (value.y % 360 + 360) % 360, (value.z % 360 + 360) % 360); }
		}
		
		// With no parent rotation, the local angles are the world ones.
		public Vector3 localEulerAngles {
			get { return eulerAngles; }
			set { eulerAngles = value; }
		}
		
		public Quaternion rotation {
			get { return new Quaternion { eulerAngles = angles }; }
			set { eulerAngles = value.eulerAngles; }
		}
		
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Rotate(Vector3 v) { eulerAngles += v; }
	}
	
	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3(0, 0, 0), up = new Vector3(0, 1, 0), down = new Vector3(0, -1, 0), forward = new Vector3(0, 0, 1);
		
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		public override string ToString() { return $"({x:0.00}, {y:0.00}, {z:0.00})"; }
	}
	
	/// <summary>
	/// Holds Euler angles; it turns a vector about z, then x, then y, as Unity does.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity = new Quaternion();
		
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var a = q.eulerAngles * (MathF.PI / 180);
			v = new Vector3(v.x * MathF.Cos(a.z) - v.y * MathF.Sin(a.z), v.x * MathF.Sin(a.z) + v.y * MathF.Cos(a.z), v.z);
			v = new Vector3(v.x, v.y * MathF.Cos(a.x) - v.z * MathF.Sin(a.x), v.y * MathF.Sin(a.x) + v.z * MathF.Cos(a.x));
			return new Vector3(v.x * MathF.Cos(a.y) + v.z * MathF.Sin(a.y), v.y, v.z * MathF.Cos(a.y) - v.x * MathF.Sin(a.y));
		}
	}
	
	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}
	
	public struct Resolution { public int width, height; }
	
	public static class Time { public static float deltaTime; }
	
	public static class Input {
		internal static string[] held = new string[0], last = new string[0];
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return GetKey(name) && !last.Contains(name); }
	}
	
	public static class Random {
		static System.Random generator = new System.Random();
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}
	
	public static class Mathf {
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}
	
	/// <summary>
	/// Holds what the start registers; a GameObject added here leaves the scene and is a prefab.
	/// </summary>
	public static class Resources {
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static Object Load(string path) { loaded.TryGetValue(path, out var o); return o; }
		public static void Add(string path, Object o) { loaded[path] = o; (o as GameObject)?.remove(false); }
	}
	
	public static class Application {
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}
	
	public static class Screen {
		public static bool fullScreen;
		public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
		/// <summary>
		/// The width and height are ignored and currentResolution stays as it is; Unity changes the
		/// resolution.
		/// </summary>
		public static void SetResolution(int width, int height, bool full) { fullScreen = full; }
	}
	
	public static class AudioListener { public static float volume = 1; }
	
	public class Camera : Component {
		public float fieldOfView;
		/// <summary>
		/// The camera on the first active object, in creation order, is taken whatever its tag;
		/// Unity's Camera.main gives the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return GameObject.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null) as Camera; } }
	}
	
	public class AudioSource : Component {
		public float volume = 1, pitch = 1;
		public AudioClip clip;
		/// <summary>
		/// The clip's name and pitch are printed and no sound is made; Unity plays the clip.
		/// </summary>
		public void Play() { Console.WriteLine($"sound {clip.name} pitch {pitch:0.00}"); }
	}
	
	public class AudioClip : Object { public float length; }
	public class Collider : Component { }
	public class BoxCollider : Collider { public bool isTrigger; }
	public class MeshCollider : Collider { public bool convex; }
	public enum RigidbodyConstraints { None, FreezeRotation }
	
	/// <summary>
	/// Keeps the forces it is given; nothing is simulated.
	/// </summary>
	public class Rigidbody : Component {
		public float mass = 1;
		public RigidbodyConstraints constraints;
		public Vector3 force, torque;
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
	}
	
	public class Renderer : Component {
		public Material[] materials = new Material[0];
		/// <summary>
		/// This gives the first material object itself; Unity's material getter gives the renderer
		/// its own copy.
		/// </summary>
		public Material material { get { return materials[0]; } }
		public bool enabled = true;
	}
	
	public class Material : Object { public Color color; }
	public class ParticleSystem : Component { }
	public class Texture2D : Object { public int width, height; }
	
	/// <summary>
	/// The player loop: the start calls Frame once a frame, with the keys held in it.
	/// </summary>
	public static class Engine {
		internal static List<(GameObject g, float seconds)> timed = new List<(GameObject, float)>();
		static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
		
		public static void Frame(params string[] keysHeld) {
			Input.last = Input.held;
			Input.held = keysHeld;
			// Every frame counts as a fixed 0.02 seconds, whereas Unity measures the real time
			// since the last frame.
			Time.deltaTime = 0.02f;
			// Objects made during this frame begin on the next.
			var all = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var m in all) { if (m.gameObject.activeInHierarchy && awoken.Add(m)) { call(m, "Awake"); } }
			foreach (var m in all) { if (m.gameObject.activeInHierarchy && started.Add(m)) { call(m, "Start"); } }
			foreach (var m in all) { call(m, "Update"); }
			for (var i = timed.Count - 1; i >= 0; i--) {
				timed[i] = (timed[i].g, timed[i].seconds - Time.deltaTime);
				if (timed[i].seconds <= 0) {
					var g = timed[i].g;
					timed.RemoveAt(i);
					Object.Destroy(g);
				}
			}
		}
		
		internal static void call(MonoBehaviour m, string method, object argument = null) {
			// GetMethod finds public methods only, so a private Awake, Start or Update is never
			// called here, though Unity calls those too.
			var f = m.GetType().GetMethod(method);
			if (f != null && m.gameObject.activeInHierarchy) {
				f.Invoke(m, BindingFlags.DoNotWrapExceptions, null, f.GetParameters().Length == 0 ? null : new[] { argument }, null);
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
		public Color color;
	}
	
	public class RawImage : Component {
		public Texture2D texture;
		public int width, height;
		public void SetNativeSize() { width = texture.width; height = texture.height; }
	}
}

namespace UnityEngine.SceneManagement { }
