// Runs the game's scripts in scene1 as the example builds it, through the Unity stand-in's frames.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test shares Engine's static scene and input, which is why test parallelization is switched
/// off.
/// </summary>
public class GameTests {
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	MainCarController car;

	/// <summary>
	/// Static state that outlives a scene (the enemy list, the best score, Quit and input) is reset
	/// before scene1 is rebuilt.
	/// </summary>
	public GameTests() {
		MainLogic.ClearEnemies();
		MainCarController.BestScore = 0;
		Engine.Quit = false;
		Hold();
		Engine.Levels["scene1"] = Scene1.Build;
		Application.LoadLevel("scene1");
		car = Car();
	}

	static MainCarController Car() { return (MainCarController)GameObject.Find("MainCar").GetComponentInChildren(typeof(MainCarController)); }
	static List<MainLogic.Enemy> Enemies { get { return (List<MainLogic.Enemy>)typeof(MainLogic).GetField("_enemies", Private).GetValue(null); } }
	float Field(string name) { return (float)typeof(MainCarController).GetField(name, Private).GetValue(car); }
	static int Enemigos() { return Engine.Scene.Count(go => go.tag == "Enemigo"); }
	/// <summary>
	/// Frame calls Update only on enabled behaviours, so no traffic is spawned.
	/// </summary>
	static void NoTraffic() { ((Behaviour)GameObject.Find("MainLogic").GetComponentInChildren(typeof(MainLogic))).enabled = false; }

	static void Hold(params KeyCode[] keys) {
		Input.keys = new HashSet<KeyCode>(keys);
		Input.touches = new Touch[0];
		Input.acceleration = new Vector3(0, 0, 0);
	}

	static void Run(int frames) {
		for (; frames > 0; frames--)
			Engine.Frame();
	}

	/// <summary>
	/// A 2 by 2 by 4 box placed on the car overlaps it in the next frame, which sends
	/// OnTriggerEnter to both objects.
	/// </summary>
	static void Put(string tag, Vector3 at) {
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = at;
		go.AddComponent<Collider>().size = new Vector3(2, 2, 4);
	}

	/// <summary>
	/// A click goes straight to OnMouseUp with no frame run. A touch is held for exactly one frame
	/// and then released.
	/// </summary>
	static void Press(bool click, float x, float y) {
		if (click) {
			Engine.Click(x, y);
			return;
		}
		Input.touches = new[] { new Touch { position = new Vector2(x, y) } };
		Run(1);
		Hold();
	}

	/// <summary>
	/// One frame's displacement gives tan(heading) = dx/dz. For example, -5 degrees expects about
	/// -0.0875; the car must move in z.
	/// </summary>
	void AssertHeading(double degrees) {
		Vector3 a = car.transform.position;
		Run(1);
		Vector3 b = car.transform.position;
		Assert.Equal(System.Math.Tan(degrees * System.Math.PI / 180), (b.x - a.x) / (b.z - a.z), 3);
	}

	/// <summary>
	/// Console output is swapped out so the Java bridge's lines can be read; it is not restored if
	/// run throws.
	/// </summary>
	static string Capture(System.Action run) {
		TextWriter console = System.Console.Out;
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		run();
		System.Console.SetOut(console);
		return output.ToString();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Drive(bool touch) {
		NoTraffic();
		Hold(touch ? new KeyCode[0] : new[] { KeyCode.UpArrow });
		Input.touches = touch ? new[] { new Touch() } : new Touch[0];
		Run(97);
		Assert.Equal((110f, "X 2"), (Field("_speed"), car.TextMultiplier.text));
		Run(97 * 4);
		Assert.Equal("X 5", car.TextMultiplier.text);
		float score = Field("_score");
		Run(1);
		// Over one frame at 1/32 s, 110 speed times multiplier 5 gives 17.1875 points.
		Assert.Equal(110 * 5 / 32f, Field("_score") - score, 2);
		Hold();
		Run(20);
		Assert.Equal((60f, "X 1"), (Field("_speed"), car.TextMultiplier.text));
	}

	[Fact]
	public void Steer() {
		NoTraffic();
		Hold(KeyCode.LeftArrow);
		Run(10);
		Hold();
		AssertHeading(-5);
		Hold(KeyCode.RightArrow);
		Run(20);
		Hold();
		AssertHeading(5);
		Input.acceleration.y = 0.5f;
		AssertHeading(-15);
	}

	[Theory]
	[InlineData(KeyCode.LeftArrow, -11)]
	[InlineData(KeyCode.RightArrow, 9)]
	public void HeldAtTheEdge(KeyCode key, float edge) {
		NoTraffic();
		Hold(key);
		Run(100);
		Assert.Equal(edge, car.transform.position.x);
		Assert.Equal(new Quaternion(0, 0, 0, 1), car.transform.rotation);
	}

	[Fact]
	public void SpeedUp() {
		NoTraffic();
		// At 32 frames a second, 960 frames is 30 s and the 96 after it reach 33 s.
		Run(960);
		Assert.False(car.TextSpeedingUp.enabled);
		Run(96);
		Assert.Equal((80f, 130f, true), (MainCarController.MinSpeed, MainCarController.MaxSpeed, car.TextSpeedingUp.enabled));
		Run(1);
		Assert.False(car.TextSpeedingUp.enabled);
	}

	[Theory]
	[InlineData("Banquina", true)]
	[InlineData("Enemigo", true)]
	[InlineData("Untagged", false)]
	public void Crash(string tag, bool ends) {
		NoTraffic();
		Run(10);
		Put(tag, car.transform.position);
		Run(1);
		Assert.Equal(ends, car.HasHit && car.TextBestScore.enabled && car.TextPlayAgain.enabled && car.TextExit.enabled);
		// A second hit must not add another explosion.
		Put(tag, car.transform.position);
		Run(1);
		Assert.Equal(ends ? 1 : 0, Engine.Scene.Count(go => go.name == "Explotion(Clone)"));
		Assert.Equal(ends, ((ParticleEmitter)car.gameObject.GetComponentInChildren(typeof(ParticleEmitter))).emit);
		Assert.Equal(ends ? (int)Field("_score") : 0, MainCarController.BestScore);
		// 80 frames is 2.5 s.
		Run(80);
		Assert.Equal(ends ? 0 : 60, Field("_speed"));
	}

	[Fact]
	public void CrashKeepsAHigherBest() {
		MainCarController.BestScore = 100000;
		Put("Enemigo", car.transform.position);
		Run(1);
		Assert.Equal("Best 100000", car.TextBestScore.text);
	}

	[Fact]
	public void Traffic() {
		Run(4);
		Assert.Equal(4, Enemies.Count);
		Dictionary<MainLogic.Enemy, (float z, float vel)> was = Enemies.ToDictionary(en => en, en => (en.Obj.transform.position.z, en.Vel));
		foreach (MainLogic.Enemy en in Enemies) {
			// Lanes are 7.5 apart, and enemies are expected 95 to 405 ahead at 50 to 75.
			Assert.Contains(en.Obj.transform.position.x, new[] { -8.5f, -1f, 6.5f });
			Assert.InRange(was[en].z - car.transform.position.z, 95, 405);
			Assert.InRange(en.Vel, 50, 75);
		}
		Run(1);
		foreach (MainLogic.Enemy en in Enemies)
			Assert.Equal(was[en].vel / 32, en.Obj.transform.position.z - was[en].z, 0.001);
		Assert.Equal(4, Enemigos());
		// With the car far ahead, every enemy is behind it and is expected to be dropped from both
		// the list and the scene.
		car.transform.position = new Vector3(-1, -3.487794f, 1000);
		Run(1);
		Assert.Equal((0, 0), (Enemies.Count, Enemigos()));
	}

	[Fact]
	public void LaneChange() {
		Run(1);
		MainLogic.Enemy en = Enemies[0];
		en.HasToMove = true;
		en.MovingSpeed = 8;
		en.StartMovingDistance = 1000;
		float x = en.Obj.transform.position.x;
		Run(64);
		float moved = en.Obj.transform.position.x - x;
		// The expected move is one lane width of 7.5, overshooting by at most 0.25, while staying
		// inside the outer lanes.
		Assert.InRange(System.Math.Abs(moved), 7.5f, 7.75f);
		Assert.InRange(x + moved, -8.75f, 6.75f);
	}

	[Fact]
	public void Bumps() {
		Run(2);
		MainLogic.Enemy rear = Enemies[0], front = Enemies[1];
		// At x 100 the pair is clear of the car, and 100 apart they do not touch for the first
		// frame.
		front.Obj.transform.position = new Vector3(100, 0, 1000);
		rear.Obj.transform.position = new Vector3(100, 0, 900);
		Run(1);
		float rearVel = rear.Vel, frontVel = front.Vel;
		// At 3 apart their 4-long boxes overlap (6 < 8).
		rear.Obj.transform.position = new Vector3(100, 0, front.Obj.transform.position.z - 3);
		Run(1);
		Assert.Equal((frontVel, rearVel), (rear.Vel, front.Vel));
	}

	[Fact]
	public void EndlessRoad() {
		NoTraffic();
		Run(1);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 50f), RoadZ());
		car.transform.position = new Vector3(-1, -3.487794f, 160);
		Run(1);
		// Ten pieces 50 apart are expected; moving the car to z 160 shifts the first one from 0 to
		// 100.
		Assert.Equal(Enumerable.Range(2, 10).Select(i => i * 50f), RoadZ());
	}

	static IEnumerable<float> RoadZ() { return Engine.Scene.Where(go => go.name == "Road(Clone)").Select(go => go.transform.position.z).OrderBy(z => z); }

	[Fact]
	public void Follow() {
		NoTraffic();
		Hold(KeyCode.LeftArrow);
		Run(20);
		Vector3 c = car.transform.position, pivot = GameObject.Find("CameraPivot").transform.position;
		// Find returns the first match in scene order, which is the banquina at -12.
		Vector3 banquina = GameObject.Find("Banquina").transform.position;
		Assert.Equal((c.x, 0f, c.z), (pivot.x, pivot.y, pivot.z));
		Assert.Equal((-12f, c.y, c.z), (banquina.x, banquina.y, banquina.z));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Menu(bool click) {
		Run(4);
		// Before a crash the menu texts are expected to ignore presses.
		Press(false, 360, 250);
		Press(false, 385, 205);
		Assert.Same(car, Car());
		Assert.False(Engine.Quit);
		Put("Banquina", car.transform.position);
		Run(1);
		int best = MainCarController.BestScore;
		Press(click, 360, 250);
		Assert.NotSame(car, Car());
		Assert.Equal((0, 0, best), (Enemies.Count, Enemigos(), MainCarController.BestScore));
		Put("Banquina", Car().transform.position);
		Run(1);
		Press(click, 385, 205);
		Assert.True(Engine.Quit);
	}

	[Fact]
	public void AdsStartOnce() {
		typeof(Leadbolt).GetField("Initialized", Private).SetValue(null, false);
		string output = Capture(() => { Run(1); Application.LoadLevel("scene1"); Run(1); });
		// Split yields 2 parts when a call appears exactly once across both loads.
		foreach (string call in new[] { "AdController new(", "loadNotification()", "Airpush new(", "getInstance()", "startNewSession(" })
			Assert.Equal(2, output.Split(call).Length);
	}

	[Fact]
	public void ExampleDrivesCrashesPlaysAgainAndExits() {
		// After the Exit click, Quit ends the loop, so the final "5" is never read and 5 status
		// lines are printed.
		System.Console.SetIn(new StringReader("1\n100 LeftArrow\n1 touch 360 250\n100 RightArrow\n1 click 385 205\n5\n"));
		// Java bridge lines are filtered out by the "x " prefix.
		string[] lines = Capture(Program.Main).Split('\n').Where(l => l.StartsWith("x ")).ToArray();
		Assert.Equal(5, lines.Length);
		Assert.StartsWith("x -11.0", lines[1]);
		Assert.Contains("Play again | Exit", lines[1]);
		Assert.DoesNotContain("Play again", lines[2]);
		Assert.StartsWith("x 9.0", lines[3]);
		Assert.True(Engine.Quit);
	}
}
