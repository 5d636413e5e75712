// A plain stand-in for the Unity engine, which these machines lack; it is not the engine. It holds
// the members that src/ uses (shared/engine.md) and the few that the host, example/, needs to make
// objects and feed them input, marked "host". What the engine's physics, renderer, input or storage
// would supply is a plain field that the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector4 {
		public float x, y, z, w;
		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float sqrMagnitude { get { return Dot(this, this); } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		// Turns a's direction toward b's by t of the angle between them, the length lerped.
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t) {
			float la = a.magnitude, lb = b.magnitude;
			if (la < 1e-5f || lb < 1e-5f) return a + (b - a) * t;
			Vector3 na = a / la, nb = b / lb;
			float dot = Math.Clamp(Dot(na, nb), -1f, 1f), angle = (float)Math.Acos(dot) * t;
			Vector3 side = (nb - na * dot).normalized;
			return (na * (float)Math.Cos(angle) + side * (float)Math.Sin(angle)) * (la + (lb - la) * t);
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator / (Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
		// Nearly equal, as the engine compares.
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return 0; }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		// Degrees, turned about the world axes: z first, then x, then y.
		public static Quaternion Euler (float x, float y, float z) {
			return Turn(new Vector3(0, 1, 0), y) * Turn(new Vector3(1, 0, 0), x) * Turn(new Vector3(0, 0, 1), z);
		}
		static Quaternion Turn (Vector3 axis, float degrees) {
			float half = degrees * (float)Math.PI / 360, s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}
		// Rotations are unit quaternions, so the conjugate is the inverse.
		public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Clamp01 (float f) { return Math.Clamp(f, 0f, 1f); }
		// A critically damped spring, solved exactly over Time.deltaTime.
		public static float SmoothDamp (float current, float target, ref float velocity, float smoothTime) {
			float omega = 2 / Math.Max(0.0001f, smoothTime), dt = Time.deltaTime, change = current - target;
			float temp = (velocity + omega * change) * dt, decay = (float)Math.Exp(-omega * dt);
			velocity = (velocity - omega * temp) * decay;
			return target + (change + temp) * decay;
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains (Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct RaycastHit { public Vector3 point, normal; }

	public static class Physics {
		// The world is a flat ground at y = 0, and nothing else is hit.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float distance = origin.y / -d.y;
			if (d.y >= 0 || distance < 0 || distance > maxDistance) return false;
			hit.point = origin + d * distance;
			hit.normal = Vector3.up;
			return true;
		}
	}

	public class Object {
		// host: the live objects, in the order they were made.
		public static List<Object> live = new List<Object>();
		bool destroyed;
		public static Object FindObjectOfType (Type type) { return live.Find(o => type.IsInstanceOfType(o)); }
		public static void Destroy (Object obj) {
			obj.destroyed = true;
			live.Remove(obj);
			if (obj is GameObject g) foreach (Component c in g.components) Destroy(c);
		}
		public static implicit operator bool (Object o) { return (object)o != null && !o.destroyed; }
	}

	public class GameObject : Object {
		public Transform transform;
		public List<Component> components = new List<Component>();
		// host
		public GameObject (string name) {
			live.Add(this);
			transform = AddComponent<Transform>();
		}
		// host
		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			live.Add(c);
			return c;
		}
		public Component GetComponent (Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		// host: calls the method of that name that takes the value's type, on each component.
		public void SendMessage (string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				MethodInfo m = c.GetType().GetMethod(methodName, new Type[] { value.GetType() });
				if (m != null) m.Invoke(c, new object[] { value });
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		public Component GetComponent (Type type) { return gameObject.GetComponent(type); }
	}

	public class MonoBehaviour : Component {
		// host: the coroutines still running, which the host resumes once a frame.
		public List<IEnumerator> coroutines = new List<IEnumerator>();
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext()) coroutines.Add(routine);
		}
		public void StopAllCoroutines () { coroutines.Clear(); }
	}

	public class WaitForSeconds {
		// host: the Time.time from which the coroutine may go on.
		public float until;
		public WaitForSeconds (float seconds) { until = Time.time + seconds; }
	}

	public class WaitForEndOfFrame { }

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(p, localScale); }
	}

	public enum RigidbodyConstraints { None, FreezePosition }

	public class Rigidbody : Component {
		public Vector3 centerOfMass, velocity;
		public RigidbodyConstraints constraints;
	}

	public class AudioSource : Component { public float pitch = 1; }

	public struct WheelFrictionCurve { public float stiffness; }

	public struct WheelHit { public float sidewaysSlip, forwardSlip; }

	public class WheelCollider : Component {
		public float motorTorque, brakeTorque, steerAngle, rpm, radius, suspensionDistance;
		public WheelFrictionCurve sidewaysFriction, forwardFriction;
		public bool isGrounded;
		public Vector3 center;
		// host: what the physics reports of the ground under the wheel.
		public WheelHit groundHit;
		public bool GetGroundHit (out WheelHit hit) { hit = groundHit; return isGrounded; }
	}

	public class Mesh {
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public int[] triangles = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		// Bounds are the renderer's.
		public void RecalculateBounds () { }
	}

	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

	public struct ContactPoint { public Vector3 point, normal; }

	public class Collision {
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public class Texture { }

	public class GUIStyle { public int fontSize; }

	public class GUISkin { public GUIStyle button = new GUIStyle(); }

	public static class GUI {
		public static GUISkin skin = new GUISkin();
		// host: this frame's click, in GUI pixels with y from the top.
		public static Vector2? click;
		public static bool Button (Rect rect, string text) { return click.HasValue && rect.Contains(click.Value); }
		public static bool Button (Rect rect, string text, GUIStyle style) { return Button(rect, text); }
		// Drawing is the renderer's.
		public static void DrawTexture (Rect rect, Texture texture) { }
	}

	public static class Screen { public static int width, height; }

	public struct Touch { public Vector2 position; }

	public enum KeyCode { Space }

	public static class Input {
		// host: the fingers down (pixels, y from the bottom) and the keys held.
		public static Touch[] touches = new Touch[0];
		public static List<KeyCode> keys = new List<KeyCode>();
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int index) { return touches[index]; }
		public static bool GetKey (KeyCode key) { return keys.Contains(key); }
	}

	public static class Time { public static float deltaTime, time, timeScale = 1; }

	public static class PlayerPrefs {
		static Dictionary<string, int> prefs = new Dictionary<string, int>();
		public static int GetInt (string key) { int value; prefs.TryGetValue(key, out value); return value; }
		// host
		public static void SetInt (string key, int value) { prefs[key] = value; }
	}

	public static class Application {
		public static int loadedLevel;
		public static void LoadLevel (int index) { loadedLevel = index; }
	}

	public static class Debug { public static void Log (object message) { Console.WriteLine(message); } }
}
