// The start: it does the engine's part for the Unity stand-in. It lays out a placeholder scene
// (blank objects that the scripts find, load or are wired to; no level), then takes typed lines:
// keys held for frames, contacts (touch) and the title's buttons (click), and prints the cars and
// a status line after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class start {
	static Collider floor;
	
	public static void Main() {
		scene();
		report();
		string line;
		while ((line = Console.ReadLine()) != null) {
			run(line);
			report();
		}
	}
	
	static GameObject make(string name, GameObject parent, params Type[] types) {
		var g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		foreach (var t in types) { g.AddComponent(t); }
		return g;
	}
	
	static Text text(string name, GameObject parent) {
		return make(name, parent, typeof(Text)).GetComponent(typeof(Text)) as Text;
	}
	
	static GameObject selector(GameObject titleObject, string name, params string[] options) {
		var g = make(name, titleObject, typeof(selectorText), typeof(Text));
		var s = g.GetComponent(typeof(selectorText)) as selectorText;
		s.output = g.GetComponent(typeof(Text)) as Text;
		s.options = options;
		return g;
	}
	
	/// <summary>
	/// A car with the two models, each with a "color" and a "glass" material and spikes.
	/// </summary>
	static car vehicle(GameObject g) {
		var c = g.AddComponent(typeof(car)) as car;
		c.models = make("models", g).transform;
		foreach (var name in new[] { "cars", "trucks" }) {
			var model = make(name, c.models.gameObject, typeof(Renderer));
			(model.GetComponent(typeof(Renderer)) as Renderer).materials = new[] { new Material { name = "color" }, new Material { name = "glass" } };
			make("spikes", model, typeof(Renderer));
		}
		return c;
	}
	
	/// <summary>
	/// Lays out the scene and the prefabs, then runs the first frame, which wakes the scripts.
	/// </summary>
	public static void scene() {
		(make("main", null, typeof(AudioSource), typeof(element), typeof(main)).GetComponent(typeof(AudioSource)) as AudioSource).volume = 0.25f;
		var cameraObject = make("camera", null, typeof(Camera), typeof(CameraShake));
		cameraObject.transform.position = new Vector3(0, 20, -20);
		(cameraObject.GetComponent(typeof(Camera)) as Camera).fieldOfView = 20;
		var shake = cameraObject.GetComponent(typeof(CameraShake)) as CameraShake;
		shake.shakeMin = new Vector3(-0.5f, -0.5f, -0.5f);
		shake.shakeMax = new Vector3(0.5f, 0.5f, 0.5f);
		make("vehiclesHolder", null);
		var template = make("scoreTemplate", make("scorePanel", null), typeof(score)).GetComponent(typeof(score)) as score;
		template.scoreText = text("score", template.gameObject);
		template.keyText = text("key", template.gameObject);
		
		var titleObject = make("title", null, typeof(title));
		var stage = selector(titleObject, "stage", "Rooftop", "Park");
		var image = stage.AddComponent(typeof(selectorImage)) as selectorImage;
		image.image = stage.AddComponent(typeof(RawImage)) as RawImage;
		image.options = new[] { new Texture2D { width = 64, height = 64 }, new Texture2D { width = 128, height = 32 } };
		selector(titleObject, "vehicles", "Cars", "Trucks", "Random");
		selector(titleObject, "screen", "Windowed", "Fullscreen");
		selector(titleObject, "audio", "On", "Off");
		// The preview stands on the title and does not drive.
		vehicle(make("preview", null)).active = false;
		
		var stagesObject = make("stages", null, typeof(stages));
		var rooftop = make("rooftop", stagesObject, typeof(arena));
		floor = make("floor", rooftop, typeof(MeshCollider)).GetComponent(typeof(Collider)) as Collider;
		make("%solid", rooftop, typeof(MeshCollider));
		make("park", stagesObject);
		
		var carPrefab = make("car", null, typeof(Rigidbody), typeof(BoxCollider));
		(carPrefab.GetComponent(typeof(Rigidbody)) as Rigidbody).constraints = RigidbodyConstraints.FreezeRotation;
		vehicle(carPrefab).billboardText = text("billboard", carPrefab);
		Resources.Add("Prefabs/car", carPrefab);
		var bulletPrefab = make("bullet", null, typeof(bullet), typeof(Renderer), typeof(BoxCollider));
		(bulletPrefab.GetComponent(typeof(Renderer)) as Renderer).materials = new[] { new Material { name = "bullet" } };
		Resources.Add("Prefabs/bullet", bulletPrefab);
		Resources.Add("Prefabs/explosion", make("explosion", null));
		foreach (var name in "bounce boost click collision explode hit reverse score shoot".Split(' ')) {
			Resources.Add("Audio/" + name, new AudioClip { name = name, length = 0.5f });
		}
		Engine.Frame();
	}
	
	/// <summary>
	/// One typed line: "click NAME", "touch A B", or keys held for N frames; a bare N or an empty
	/// line runs frames with no key.
	/// </summary>
	public static void run(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "click") { click(words[1]); return; }
		if (words.Length == 3 && words[0] == "touch") { touch(words[1], words[2]); return; }
		var frames = 1;
		if (words.Length > 0 && int.TryParse(words[^1], out frames)) { words = words[..^1]; }
		else { frames = 1; }
		for (var i = 0; i < frames; i++) { frame(words); }
	}
	
	/// <summary>
	/// One frame; first the physics' part: every car stands on the floor.
	/// </summary>
	public static void frame(params string[] keys) {
		foreach (Transform c in element.vehicles.transform) { c.gameObject.SendMessage("OnTriggerStay", floor); }
		Engine.Frame(keys);
	}
	
	/// <summary>
	/// The engine's contact between a and b; a b that is not in the scene is made at a's place, as
	/// a pad, border or solid of the level would be.
	/// </summary>
	public static void touch(string a, string b) {
		var first = GameObject.Find(a);
		if (first == null) { Console.WriteLine("no " + a); return; }
		var second = GameObject.Find(b);
		if (second == null) {
			second = make(b, null, typeof(MeshCollider));
			second.transform.position = first.transform.position;
		}
		first.SendMessage("OnTriggerEnter", second.GetComponent(typeof(Collider)));
		second.SendMessage("OnTriggerEnter", first.GetComponent(typeof(Collider)));
	}
	
	/// <summary>
	/// A button of the title: its selectors step on, then title.btn_NAME gets the button.
	/// </summary>
	public static void click(string name) {
		var method = typeof(title).GetMethod("btn_" + name);
		if (method == null || !element.titleScreen.active) { Console.WriteLine("no such button " + name); return; }
		var button = element.titleScreen.transform.Cast<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
		button?.SendMessage("toggle", null);
		method.Invoke(element.titleScreen.GetComponent(typeof(title)), button == null ? null : new object[] { button });
	}
	
	public static void report() {
		foreach (Transform t in element.vehicles.transform) {
			var c = t.GetComponent(typeof(car)) as car;
			var points = c.scoreDisplay ? (c.scoreDisplay.GetComponent(typeof(score)) as score).scoreText.text : "-";
			Console.WriteLine($"{t.name} {c.currentModel} {t.position} heading {t.eulerAngles.y:0} score {points}");
		}
		var shown = stages.data.FirstOrDefault(s => s.gameObject.active);
		Console.WriteLine($"title {(element.titleScreen.active ? "on" : "off")} stage {shown?.name ?? "none"} music {element.themeMusic.volume} volume {AudioListener.volume} fullScreen {Screen.fullScreen} camera x {Camera.main.transform.position.x:0.00} fov {Camera.main.fieldOfView:0.00}");
	}
}
