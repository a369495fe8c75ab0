// Does the engine's part: loads scene1, then runs the frames of each line typed (see README) and prints the scene.
using System;
using UnityEngine;

/// <summary>
/// Builds scene1 from code only; each prefab is taken out of the scene so that only its clones take
/// part in frames.
/// </summary>
public static class Scene1 {
	// scene1 as the scripts expect it, with blank placeholders for the art
	public static void Build() {
		GameObject car = new GameObject("MainCar");
		car.tag = "Player";
		car.transform.position = new Vector3(-1, -3.487794f, 0);
		// Boxes overlap when their centres are closer than half the sum of their sizes on every
		// axis; two 2-wide boxes touch when their x values differ by less than 2.
		car.AddComponent<Collider>().size = new Vector3(2, 2, 4);
		car.AddComponent<ParticleEmitter>();
		MainCarController controller = car.AddComponent<MainCarController>();
		// Instantiate copies tag and components (all but Transform), so the prefab needs no
		// position of its own.
		controller.Explotion = Prefab("Explotion");
		controller.TextScore = Text("TextScore", 10, 450, "0");
		controller.TextBestScore = Text("TextBestScore", 10, 420, "");
		// A GUIText's click box is 10 pixels a letter wide and 20 high from its position, so "Play
		// again" covers x 350 to 450 and y 240 to 260. "Exit" covers x 380 to 420 and y 200 to
		// 220.
		controller.TextPlayAgain = Text("TextPlayAgain", 350, 240, "Play again");
		controller.TextPlayAgain.gameObject.AddComponent<MenuButtons>();
		controller.TextExit = Text("TextExit", 380, 200, "Exit");
		controller.TextExit.gameObject.AddComponent<MenuButtons>();
		controller.TextSpeedingUp = Text("TextSpeedingUp", 330, 300, "Speeding up");
		controller.TextMultiplier = Text("TextMultiplier", 700, 450, "X 1");

		// The pivot follows x and z, but the two banquinas follow z only, so they keep their x of
		// -12 and 10.
		Follow(new GameObject("CameraPivot"), car, true);
		foreach (float x in new[] { -12f, 10f }) {
			GameObject banquina = new GameObject("Banquina");
			banquina.tag = "Banquina";
			banquina.transform.position = new Vector3(x, -3.487794f, 0);
			banquina.AddComponent<Collider>().size = new Vector3(2, 2, 100);
			Follow(banquina, car, false);
		}

		LongRoad road = new GameObject("LongRoad").AddComponent<LongRoad>();
		road.ObjectType = Prefab("Road");
		road.MainPlayer = car;

		MainLogic logic = new GameObject("MainLogic").AddComponent<MainLogic>();
		logic.PlayerCar = car;
		// Each enemy prefab is tagged and given its collider before it is stored, because clones
		// copy both. GetField returns null for a missing EnemyCarN, and SetValue on it then
		// throws.
		for (int i = 1; i <= 9; i++) {
			GameObject enemy = Prefab("EnemyCar" + i);
			enemy.tag = "Enemigo";
			enemy.AddComponent<Collider>().size = new Vector3(2, 2, 4);
			enemy.AddComponent<EnemyLogic>();
			typeof(MainLogic).GetField("EnemyCar" + i).SetValue(logic, enemy);
		}

		new GameObject("Leadbolt").AddComponent<Leadbolt>();
	}

	// a prefab asset stays out of the running scene
	static GameObject Prefab(string name) {
		GameObject go = new GameObject(name);
		Engine.Scene.Remove(go);
		return go;
	}

	static GUIText Text(string name, float x, float y, string text) {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		GUIText t = go.AddComponent<GUIText>();
		t.text = text;
		return t;
	}

	static void Follow(GameObject go, GameObject target, bool x) {
		FollowAxisTransform f = go.AddComponent<FollowAxisTransform>();
		f.TargetTransform = target.transform;
		f.FollowX = x;
		f.FollowZ = true;
	}
}

public static class Program {
	public static void Main() {
		// LoadLevel clears the scene and calls the builder registered here, so a later reload
		// rebuilds everything.
		Engine.Levels["scene1"] = Scene1.Build;
		Application.LoadLevel("scene1");
		string line;
		while (!Engine.Quit && (line = Console.ReadLine()) != null) {
			// The first word is a frame count; the rest are key names, "tilt y", "touch x y" or
			// "click x y", for example "1 click 385 205".
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			// Input is reset for each line, so nothing stays held into the next one.
			Input.keys.Clear();
			Input.touches = new Touch[0];
			Input.acceleration = new Vector3(0, 0, 0);
			// Each ++i takes an argument word. A click is delivered at once, before any frame
			// runs, and an unknown word makes Enum.Parse throw.
			for (int i = 1; i < w.Length; i++) {
				if (w[i] == "tilt")
					Input.acceleration.y = float.Parse(w[++i]);
				else if (w[i] == "touch")
					Input.touches = new[] { new Touch { position = new Vector2(float.Parse(w[++i]), float.Parse(w[++i])) } };
				else if (w[i] == "click")
					Engine.Click(float.Parse(w[++i]), float.Parse(w[++i]));
				else
					Input.keys.Add(Enum.Parse<KeyCode>(w[i]));
			}
			// Frames stop early once Quit is set.
			for (int f = int.Parse(w[0]); f > 0 && !Engine.Quit; f--)
				Engine.Frame();
			// The car is looked up again by name because a reload replaces it.
			GameObject car = GameObject.Find("MainCar");
			string status = "x " + car.transform.position.x.ToString("0.0") + " z " + car.transform.position.z.ToString("0.0");
			foreach (GameObject go in Engine.Scene) {
				if (go.guiText != null && go.guiText.enabled)
					status += " | " + go.guiText.text;
			}
			// Only enemy clones are counted, since the prefabs were removed from the scene.
			Console.WriteLine(status + " | enemies " + Engine.Scene.FindAll(go => go.tag == "Enemigo").Count);
		}
	}
}
