// The engine's part, which its stand-in leaves out: builds the scenes in code, runs the frames and
// feeds them the commands read from standard input, one a line, printing a state line after each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Program
{
	/// <summary>
	/// Run returns a string for every line, including malformed and unknown commands, so each input
	/// line gets exactly one output line.
	/// </summary>
	public static void Main () {
		Program game = new Program();
		string line;
		while ((line = Console.ReadLine()) != null) Console.WriteLine(game.Run(line));
	}

	/// <summary>
	/// Scene now built: 0 is the splash, and any other value builds the car scene. Frame compares
	/// it with Application.loadedLevel to notice a level change asked for during the frame.
	/// </summary>
	public int level;
	public GameObject car;
	public carMotor motor;
	public carRepair repair;
	/// <summary>
	/// State measures the dent by comparing this filter's mesh, vertex by vertex, with
	/// repair.sourceMesh.
	/// </summary>
	MeshFilter body;
	/// <summary>
	/// Behaviours whose Start has already been called, so that Frame calls Start once for each.
	/// </summary>
	List<MonoBehaviour> started = new List<MonoBehaviour>();
	/// <summary>
	/// Time.time is set from this count as frame * 0.02 rather than by adding deltaTime every
	/// frame, so rounding does not build up.
	/// </summary>
	int frame;

	/// <summary>
	/// Resets the static engine state, which a second Program in the same process would otherwise
	/// inherit. PlayerPrefs are not reset, so a preference set before construction still holds.
	/// </summary>
	public Program () {
		Time.time = 0;
		Time.deltaTime = 0.02f;
		Application.loadedLevel = 0;
		Input.touches = new Touch[0];
		Input.keys.Clear();
		GUI.click = null;
		Load(0);
	}

	void Load (int n) {
		// Iterates over a copy because Destroy removes from live. Destroying a GameObject also
		// destroys its components.
		foreach (UnityEngine.Object o in UnityEngine.Object.live.ToList()) UnityEngine.Object.Destroy(o);
		level = n;
		if (n == 0) {
			new GameObject("splash").AddComponent<loadLevel>();
			return;
		}
		// The car scene is built here, and its behaviours get their Start calls on the next Frame.
		Screen.width = 1280;
		Screen.height = 720;
		GameObject marks = new GameObject("skidmarks");
		// Skidmarks.Start reads its mesh from this MeshFilter, so the filter has to exist before
		// that first Frame.
		marks.AddComponent<MeshFilter>();
		marks.AddComponent<Skidmarks>();
		car = new GameObject("car");
		car.transform.position = new Vector3(0, 0.5f, 0);
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		body = car.AddComponent<MeshFilter>();
		body.mesh = Box();
		motor = car.AddComponent<carMotor>();
		motor.gears = new float[] { 2, 1.5f, 1.2f, 1 };
		motor.wheels = new Wheels[4];
		// Front left, front right, rear left, rear right.
		for (int i = 0; i < 4; i++) {
			Wheels w = motor.wheels[i] = new Wheels();
			w.collider = new GameObject("wheel").AddComponent<WheelCollider>();
			// For example, i = 0 gives (-0.8, 0.4, 1.3) and i = 3 gives (0.8, 0.4, -1.3).
			w.collider.transform.position = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.4f, i < 2 ? 1.3f : -1.3f);
			w.collider.radius = 0.35f;
			w.collider.suspensionDistance = 0.2f;
			w.collider.isGrounded = true;
			w.wheelPref = new GameObject("wheel model").transform;
			w.steerWheel = i < 2;
			// The two front wheels steer, and the two rear wheels are both drive and rear wheels.
			w.driveWheel = w.rearWheel = i >= 2;
		}
		car.AddComponent<carDamage>().meshes = new MeshFilter[] { body };
		repair = car.AddComponent<carRepair>();
		// A separate box from body's mesh, so denting the body leaves this reference unchanged.
		repair.sourceMesh = Box();
	}

	// 2 wide, 1 high and 4 long; each normal points out from the centre.
	static Mesh Box () {
		// Bit 0 of i picks x, bit 1 picks y and i < 4 picks z. For example, i = 5 gives (1, -0.5,
		// 2).
		Mesh box = new Mesh();
		box.vertices = new Vector3[8];
		box.normals = new Vector3[8];
		for (int i = 0; i < 8; i++) {
			box.vertices[i] = new Vector3(i % 2 == 0 ? -1 : 1, i / 2 % 2 == 0 ? -0.5f : 0.5f, i < 4 ? -2 : 2);
			box.normals[i] = box.vertices[i].normalized;
		}
		return box;
	}

	void Frame () {
		// A snapshot, so behaviours created during this frame get their first calls on the next
		// one.
		List<MonoBehaviour> behaviours = UnityEngine.Object.live.OfType<MonoBehaviour>().ToList();
		// Coroutines started during this frame go on from the next one.
		var due = behaviours.SelectMany(b => b.coroutines.Select(c => (b, c))).ToList();
		foreach (MonoBehaviour b in behaviours) if (!started.Contains(b)) {
			started.Add(b);
			Call(b, "Start");
		}
		// Each phase runs over every behaviour before the next phase starts.
		foreach (string name in new string[] { "FixedUpdate", "Update", "OnGUI" }) foreach (MonoBehaviour b in behaviours) Call(b, name);
		// Clearing the click after OnGUI makes a click count for a single frame only.
		GUI.click = null;
		foreach (var (b, c) in due)
			if (b && b.coroutines.Contains(c) && !(c.Current is WaitForSeconds w && Time.time < w.until) && !c.MoveNext()) b.coroutines.Remove(c);
		Time.time = ++frame * 0.02f;
		// A level change is applied at the end of the frame, so the new scene's Start calls happen
		// in the following Frame.
		if (Application.loadedLevel != level) Load(Application.loadedLevel);
	}

	// A Start that returns IEnumerator runs as a coroutine.
	static void Call (MonoBehaviour b, string name) {
		// Only public parameterless methods are found. A destroyed behaviour, such as one removed
		// by an earlier Update this frame, is not invoked.
		MethodInfo m = b.GetType().GetMethod(name, Type.EmptyTypes);
		if (b && m != null && m.Invoke(b, null) is IEnumerator routine) b.StartCoroutine(routine);
	}

	public string Run (string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string cmd = w.Length > 0 ? w[0] : "";
		int count = w.Length - 1;
		bool driving = level == 1, numbers = true;
		float[] n = new float[w.Length];
		// Every word after the command must parse as an invariant-culture float. For pref, the key
		// in w[1] is skipped. n[0] is never used.
		for (int i = cmd == "pref" ? 2 : 1; i < w.Length; i++) numbers &= float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
		// Checked before the number test because "space" is not a number. A bare "key" releases
		// all keys.
		if (cmd == "key" && (count == 0 || count == 1 && w[1] == "space")) {
			Input.keys.Clear();
			if (count == 1) Input.keys.Add(KeyCode.Space);
		}
		else if (!numbers) return "malformed: " + line;
		else if (cmd == "frames" && count == 1) for (int i = 0; i < n[1]; i++) Frame();
		else if (cmd == "touch" && count % 2 == 0) {
			Input.touches = new Touch[count / 2];
			for (int i = 0; i < count / 2; i++) Input.touches[i].position = new Vector2(n[2 * i + 1], n[2 * i + 2]);
		}
		else if (cmd == "click" && count == 2) GUI.click = new Vector2(n[1], n[2]);
		else if (cmd == "pref" && count == 2) PlayerPrefs.SetInt(w[1], (int)n[2]);
		else if (driving && cmd == "wheels" && count == 3) foreach (Wheels wheel in motor.wheels) {
			wheel.collider.rpm = n[1];
			wheel.collider.groundHit.sidewaysSlip = n[2];
			wheel.collider.groundHit.forwardSlip = n[3];
		}
		else if (driving && cmd == "move" && count == 3) {
			// The car and the wheel colliders move by one offset, so the wheels keep their place
			// relative to the car.
			Vector3 offset = new Vector3(n[1], n[2], n[3]) - car.transform.position;
			car.transform.position += offset;
			foreach (Wheels wheel in motor.wheels) wheel.collider.transform.position += offset;
		}
		else if (driving && cmd == "crash" && count == 9) {
			Collision coll = new Collision();
			coll.contacts = new ContactPoint[] { new ContactPoint { point = new Vector3(n[1], n[2], n[3]), normal = new Vector3(n[4], n[5], n[6]) } };
			coll.relativeVelocity = new Vector3(n[7], n[8], n[9]);
			car.SendMessage("OnCollisionEnter", coll);
		}
		else if (driving && cmd == "force" && count == 4) car.SendMessage("OnMeshForce", new Vector4(n[1], n[2], n[3], n[4]));
		else return "unknown, or not for level " + level + ": " + line;
		return State();
	}

	public string State () {
		string s = "t=" + F(Time.time) + " level=" + level;
		if (level == 0) return s;
		// With Load's layout, these are wheels 2, 0 and 2.
		Wheels drive = motor.wheels.First(w => w.driveWheel), steer = motor.wheels.First(w => w.steerWheel), rear = motor.wheels.First(w => w.rearWheel);
		// The largest distance between paired vertices. Zip stops at the shorter mesh.
		float dent = body.mesh.vertices.Zip(repair.sourceMesh.vertices, (a, b) => (a - b).magnitude).Max();
		Quaternion r = car.transform.rotation;
		return s + " vert=" + F(motor.vert) + " hori=" + F(motor.hori) + " gear=" + motor.currentGear + " engine=" + F(motor.enginePower)
			+ " torque=" + F(drive.collider.motorTorque) + " steer=" + F(steer.collider.steerAngle) + " brake=" + F(rear.collider.brakeTorque)
			+ " grip=" + F(rear.collider.sidewaysFriction.stiffness) + " pitch=" + F(motor.audio.pitch) + " pos=" + V(car.transform.position)
			+ " rot=" + F(r.x) + "," + F(r.y) + "," + F(r.z) + "," + F(r.w) + " wheel=" + V(motor.wheels[0].wheelPref.position)
			+ " skid=" + rear.lastSkidmark + " dent=" + F(dent) + " destroyed=" + (car ? "no" : "yes");
	}

	// Rounded first, so that a tiny negative prints as 0.000.
	static string F (float f) { return (Math.Round(f, 3) + 0.0).ToString("0.000", CultureInfo.InvariantCulture); }

	static string V (Vector3 v) { return F(v.x) + "," + F(v.y) + "," + F(v.z); }
}
