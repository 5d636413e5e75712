/*
 * xUnit tests that drive Skidmarks directly and the whole game through Program.Run text commands,
 * reading the results back from the State line by key. The engine state is static and shared, so
 * tests run serially, and JobTests resets the preferences before building each game. Its
 * constructor runs 252 frames: level 1 loads at the end of frame 251 and its behaviours start on
 * frame 252. Tests that need a different setup replace game.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SkidmarksTests
{
	/// <summary>
	/// maxMarks must be set before Start, because Start sizes the ring from it. Start is called by
	/// hand because no frame loop runs here.
	/// </summary>
	static Skidmarks Marks (int maxMarks) {
		GameObject marks = new GameObject("skidmarks");
		marks.AddComponent<MeshFilter>();
		Skidmarks skid = marks.AddComponent<Skidmarks>();
		skid.maxMarks = maxMarks;
		skid.Start();
		return skid;
	}

	[Fact]
	public void ASectionChainsToTheIndexPassedWithAQuadMarkWidthAcross () {
		Skidmarks skid = Marks(8);
		Mesh mesh = (skid.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		// Marks 0 and 2 start new chains with -1, so only mark 1 makes a quad from z = 0 to z = 2.
		// Cross((0, 0, 2), up) is (-2, 0, 0), which scales to a side of 0.15, so the quad is 0.3
		// wide.
		Assert.Equal(0, skid.AddSkidMark(new Vector3(0, 0, 0), Vector3.up, 1, -1));
		Assert.Equal(1, skid.AddSkidMark(new Vector3(0, 0, 2), Vector3.up, 1, 0));
		Assert.Equal(2, skid.AddSkidMark(new Vector3(5, 0, 0), Vector3.up, 1, -1));
		Assert.Equal(new[] { 0f, 0f, 2f, 2f }, mesh.vertices.Select(v => v.z));
		Assert.Equal(skid.markWidth, (mesh.vertices[1] - mesh.vertices[0]).magnitude, 5);
		Assert.Equal(6, mesh.triangles.Length);
	}

	[Fact]
	public void TheRingWrapsAfterMaxMarks () {
		Skidmarks skid = Marks(2);
		// With two slots, the third mark lands at 2 % 2 = 0.
		Assert.Equal(new[] { 0, 1, 0 }, new[] { 0, 1, 2 }.Select(i => skid.AddSkidMark(new Vector3(i, 0, 0), Vector3.up, 1, -1)));
	}
}

public class JobTests
{
	Program game;

	// Past the splash, with the car scene started.
	public JobTests () {
		// Preferences persist across tests, so both are cleared first.
		PlayerPrefs.SetInt("disable", 0);
		PlayerPrefs.SetInt("fail", 0);
		game = new Program();
		game.Run("frames 252");
	}

	/// <summary>
	/// Run's output is discarded, so a rejected command goes unnoticed.
	/// </summary>
	void Do (params string[] commands) { foreach (string command in commands) game.Run(command); }

	/// <summary>
	/// Appending "=" keeps one key from matching another that starts with it.
	/// </summary>
	string Get (string key) { return game.State().Split(' ').First(pair => pair.StartsWith(key + "=")).Substring(key.Length + 1); }

	float Num (string key) { return float.Parse(Get(key), CultureInfo.InvariantCulture); }

	[Fact]
	public void SplashLoadsLevelOneAfterFiveSeconds () {
		game = new Program();
		Do("frames 250");
		Assert.Equal("0", Get("level"));
		Do("frames 1");
		Assert.Equal("1", Get("level"));
		Assert.Equal("0.000,0.500,0.000", Get("pos"));
	}

	[Fact]
	public void TouchButtonsDriveAndSteerAndEaseBackOnceLifted () {
		Do("touch 50 200", "frames 2");
		Assert.Equal(0.15f, Num("vert"), 3);
		Assert.Equal(600 * 2 * 0.05f, Num("torque"), 3);
		Do("touch 1100 50", "frames 20");
		Assert.InRange(Num("vert"), -0.05f, 0.05f);
		Assert.InRange(Num("hori"), 1, 1.05f);
		Assert.InRange(Num("steer"), 10, 25);
		// At 50 m/s the steer limit is halved.
		game.motor.rigidbody.velocity = new Vector3(50, 0, 0);
		Do("frames 100");
		Assert.InRange(Num("steer"), 12, 13.2f);
	}

	[Fact]
	public void GearboxShiftsWithinTheGearsAndThePitchFollows () {
		// wheels sets the rpm of all four wheels.
		Do("wheels 600 0 0", "frames 1");
		Assert.Equal(1200, Num("engine"), 3);
		Do("frames 1");
		Assert.Equal("1", Get("gear"));
		Assert.Equal(0.8f, Num("pitch"), 3);
		Do("wheels 5000 0 0", "frames 10");
		Assert.Equal("3", Get("gear"));
		Assert.Equal(1.075f, Num("pitch"), 3);
		Do("wheels 100 0 0", "frames 1");
		Assert.Equal("2", Get("gear"));
		Do("frames 5");
		Assert.Equal("0", Get("gear"));
	}

	[Fact]
	public void InputAgainstTheSpinBrakesAndSpaceHandbrakesTheRearWheels () {
		Do("wheels 100 0 0", "frames 1");
		Assert.Equal(0, Num("brake"));
		Do("touch 50 50", "frames 2");
		Assert.Equal(1000, Num("brake"));
		Do("key space", "frames 1");
		Assert.Equal(2300, Num("brake"));
		Assert.Equal(0.027f, Num("grip"), 3);
		Do("key", "frames 1");
		Assert.Equal(1000, Num("brake"));
		Assert.Equal(0.024f, Num("grip"), 3);
	}

	[Fact]
	public void ResetPutsTheCarBackFacingNinetyDegrees () {
		// (0, 0.707, 0, 0.707) is a 90-degree turn about y: the half angle is 45 degrees, whose
		// sine and cosine are both 0.707.
		Do("move 5 0.5 3", "click 1100 30", "frames 1");
		Assert.Equal("0.000,0.500,0.000", Get("pos"));
		Assert.Equal("0.000,0.707,0.000,0.707", Get("rot"));
	}

	[Fact]
	public void FailOrDisableFreezesAndDestroysTheCar () {
		Do("pref fail 1", "frames 1");
		Assert.Equal("yes", Get("destroyed"));
		Assert.Equal(RigidbodyConstraints.FreezePosition, game.motor.rigidbody.constraints);
		game = new Program();
		Do("pref fail 0", "pref disable 1", "frames 252");
		Assert.Equal("yes", Get("destroyed"));
	}

	[Fact]
	public void WheelsSitOnTheGroundOrHangAndSlipLaysChainedMarks () {
		// At rest the model's y is 0.35, the wheel radius. After the lift, the collider sits at
		// 4.9 and the model at 4.7, the suspension distance of 0.2 lower.
		Assert.Equal("-0.800,0.350,1.300", Get("wheel"));
		Do("wheels 100 0 0", "frames 1");
		// 100 rpm times 6 degrees per second per rpm, times 0.02 seconds, gives 12.
		Assert.Equal(100 * 6 * 0.02f, game.motor.wheels[0].rotationValue, 3);
		Do("move 0 5 0", "frames 1");
		Assert.Equal("-0.800,4.700,1.300", Get("wheel"));
		Do("move 0 0.5 0", "wheels 0 10 0", "frames 1");
		// The four wheels lay one mark each per frame, so the first rear wheel takes indices 2, 6
		// and 10 in turn. Two frames give four quads of four vertices.
		Assert.Equal("2", Get("skid"));
		Do("frames 1");
		Assert.Equal("6", Get("skid"));
		Skidmarks marks = UnityEngine.Object.FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
		Assert.Equal(4 * 4, (marks.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.vertexCount);
		Do("wheels 0 0 0.5", "frames 1");
		Assert.Equal("10", Get("skid"));
		Do("wheels 0 0 0", "frames 1");
		Assert.Equal("-1", Get("skid"));
	}

	[Fact]
	public void CrashesDentTheMeshByImpactPower () {
		// A contact normal of (0, 0, 1) leaves the mesh untouched.
		Do("crash 1 0.5 2 0 0 1 0 0 20");
		Assert.Equal(0, Num("dent"));
		// Power 20 * 2 / sqrt(5) of 50, at a quarter of the squared range, by maxDamage 0.6.
		Do("crash 1 0.5 2 0 0 -1 0 0 20");
		Assert.Equal(20 * 2 / Math.Sqrt(5) / 50 * (1 - 0.25 / 0.49) * 0.6, Num("dent"), 3);
		game = new Program();
		Do("frames 252", "force 1 0.5 2 1");
		Assert.Equal((1 - 0.25 / 0.49) * 0.6, Num("dent"), 3);
	}

	[Fact]
	public void RepairBringsTheMeshBackOverOneHundredFrames () {
		Do("force 1 0.5 2 1", "click 900 315", "frames 99");
		Assert.InRange(Num("dent"), 0.001f, 0.01f);
		Do("frames 1");
		Assert.Equal(0, Num("dent"));
		game = new Program();
		Do("frames 251");
		game.repair.sourceMesh = new Mesh { vertices = new Vector3[7] };
		// Console output is captured for one frame and then restored.
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Do("frames 1");
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Contains("morph", log.ToString());
		// A second press while the first repair still scans a large mesh starts it afresh.
		game = new Program();
		Do("frames 251");
		(game.car.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = new Mesh { vertices = Enumerable.Repeat(Vector3.up, 64).ToArray(), normals = new Vector3[64] };
		game.repair.sourceMesh = new Mesh { vertices = new Vector3[64], normals = new Vector3[64] };
		Do("frames 1", "click 900 315", "frames 1", "click 900 315", "frames 200");
		Assert.Equal(0, Num("dent"));
	}
}
