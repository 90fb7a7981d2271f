/*
 * Drives the game without a window, through the start class, and checks what players would see:
 * joining, driving, pads, fights, effects and the title's buttons. Each test class derives from
 * fresh, whose constructor empties the stub's scene list and resets the game's static values, then
 * lays out the scene again and runs its first frame. Time moves on only through frames, which
 * works as the start does: every car touches the floor, then one engine frame runs. Each frame is
 * a fixed 0.02 seconds, so 50 frames make one second. Sounds and opened links are checked by
 * capturing the lines the stubs print, through output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, without the static state that the scripts never clear, and
/// drives the game as the start does.
/// </summary>
public class fresh {
	/// <summary>
	/// Clearing the scene list drops every object without destroying it, so old objects only stay
	/// alive if something still refers to them; the two statics are set back before scene() runs
	/// its first frame.
	/// </summary>
	public fresh() {
		GameObject.scene.Clear();
		main.vehicleType = "";
		title.vehicleModels = null;
		start.scene();
	}
	
	/// <summary>
	/// Each step goes through start.frame, so every car gets OnTriggerStay with the floor before
	/// the engine frame, as in the console program.
	/// </summary>
	protected static void frames(int n, params string[] keys) {
		for (var i = 0; i < n; i++) { start.frame(keys); }
	}
	
	/// <summary>
	/// The scene loaded again: its objects are destroyed and laid out anew; static state stays.
	/// </summary>
	protected static void reload() {
		// Destroy in the stub takes objects out of the scene list at once, so the new layout does
		// not mix with the old one; Resources.Add then replaces the prefabs under the same paths.
		foreach (var g in GameObject.scene.ToList()) { Object.Destroy(g); }
		start.scene();
	}
	
	/// <summary>
	/// Gives null when no active car has that key, which the tests use to check that a car was
	/// destroyed.
	/// </summary>
	protected static car vehicle(string key) {
		return GameObject.Find("car_" + key)?.GetComponent(typeof(car)) as car;
	}
	
	protected static string points(string key) {
		return (GameObject.Find("player_" + key).GetComponent(typeof(score)) as score).scoreText.text;
	}
	
	/// <summary>
	/// Console.Out is set back only after the action returns normally.
	/// </summary>
	protected static string output(System.Action action) {
		var written = new System.IO.StringWriter();
		var before = System.Console.Out;
		System.Console.SetOut(written);
		action();
		System.Console.SetOut(before);
		return written.ToString();
	}
}

public class joining : fresh {
	[Fact]
	public void a_held_letter_joins_with_a_car_and_a_score_panel_in_its_colour() {
		// The held key joins on this very frame, while the title is still on.
		Assert.Contains("sound score", output(() => frames(1, "q")));
		Assert.False(element.titleScreen.active);
		Assert.False(element.preview.active);
		// During play the music is at 0.1, against the 0.25 that scene() sets for the title.
		Assert.Equal(0.1f, element.themeMusic.volume);
		var panel = GameObject.Find("scorePanel/player_q").GetComponent(typeof(score)) as score;
		Assert.Equal("Q", panel.keyText.text);
		Assert.Equal("0", panel.scoreText.text);
		// The car made in the last frame was not in that frame's list of scripts, so its Awake and
		// Start run only now, and its colours can be checked after this frame.
		frames(1);
		var colors = new[] { "#2ecc71", "#3498db", "#f39c12", "#9b59b6", "#34495e", "#e74c3c" }.Select(kengine.color.hex);
		Assert.Contains(panel.keyText.color, colors);
		Assert.Equal(panel.keyText.color, panel.scoreText.color);
		foreach (Transform model in vehicle("q").models) {
			Assert.Equal(model.name == "cars", model.gameObject.active);
			Assert.NotNull(model.GetComponent(typeof(cakeslice.Outline)));
			Assert.Equal(panel.keyText.color, (model.GetComponent(typeof(Renderer)) as Renderer).materials[0].color);
			var spike = model.Cast<Transform>().Single();
			Assert.Equal(vehicle("q").gameObject, (spike.GetComponent(typeof(spikes)) as spikes).owner);
			Assert.True((spike.GetComponent(typeof(BoxCollider)) as BoxCollider).isTrigger);
			Assert.False((spike.GetComponent(typeof(Renderer)) as Renderer).enabled);
		}
		// The score sound greets only a join from the title.
		Assert.DoesNotContain("sound score", output(() => frames(1, "w")));
		// The scene loaded again lets the key join once more.
		reload();
		// After reload the car "q" can be made again under the same name.
		frames(1, "q");
		Assert.NotNull(vehicle("q"));
	}
	
	[Fact]
	public void a_key_that_is_not_a_letter_does_nothing() {
		// "1" is held for three frames; no car joins and the title stays on.
		frames(3, "1");
		Assert.Equal(0, element.vehicles.transform.childCount);
		Assert.True(element.titleScreen.active);
	}
	
	[Fact]
	public void space_adds_a_cpu_car_without_a_score_panel() {
		// The second frame lets the CPU car made in the first one wake up.
		frames(2, "space");
		Assert.True(vehicle("CPU").cpu);
		Assert.Null(vehicle("CPU").scoreDisplay);
		Assert.Single(main.players);
		// The one child of the panel is the score template that scene() laid out, so the CPU car
		// added no panel of its own.
		Assert.Equal(1, element.scorePanel.transform.childCount);
	}
	
	[Fact]
	public void the_title_comes_back_four_seconds_after_the_last_car() {
		// 501 frames, just over 10 seconds, take the car past the span in which nothing can
		// destroy it, so destroyCar really removes it.
		frames(501, "q");
		vehicle("q").destroyCar();
		// 195 frames are 3.9 seconds, short of the 4 seconds (200 frames) after which the title
		// comes back; 10 more frames pass that mark.
		frames(195);
		Assert.False(element.titleScreen.active);
		frames(10);
		Assert.True(element.titleScreen.active);
		Assert.True(element.preview.active);
		Assert.Equal(0.25f, element.themeMusic.volume);
	}
}

public class driving : fresh {
	[Fact]
	public void cars_ease_up_to_speed_10_and_turn_and_lean_while_their_key_is_held() {
		frames(1, "q");
		// 300 frames without a key give the car time to reach full speed.
		frames(300);
		var t = vehicle("q").transform;
		var before = t.position;
		frames(1);
		// Speed 10 at 0.02 seconds a frame gives 0.2 units along z a frame, with no drift in x.
		Assert.Equal(0.2f, t.position.z - before.z, 2);
		Assert.Equal(0, t.position.x, 3);
		frames(1, "q");
		// One frame with the key held turns the car by about 4 degrees, which is 200 degrees a
		// second.
		Assert.InRange(t.eulerAngles.y, 3.9f, 4.1f);
		Assert.Equal(10, GameObject.Find("car_q/models/cars").transform.eulerAngles.z);
	}
	
	[Fact]
	public void the_centroid_counts_a_phantom_point_at_the_origin() {
		var points = new GameObject("points").transform;
		foreach (var place in new[] { new Vector3(3, 0, 0), new Vector3(3, 0, 3) }) {
			var point = new GameObject("point").transform;
			point.position = place;
			point.SetParent(points);
		}
		// The origin is counted as a third point: (0+3+3, 0, 0+0+3) / 3 = (2, 0, 1). With no
		// children only that point is left, so the result is zero, and there is no division by
		// zero.
		Assert.Equal(new Vector3(2, 0, 1), main.calculateCentroid(points));
		Assert.Equal(Vector3.zero, main.calculateCentroid(new GameObject("none").transform));
	}
	
	[Fact]
	public void the_camera_follows_the_cars_and_widens_with_their_distance() {
		frames(20, "q");
		frames(200);
		var centroid = main.calculateCentroid(element.vehicles.transform);
		Assert.InRange(Camera.main.transform.position.x, 0.5f * centroid.x, centroid.x);
		// The expected field of view is 18 plus a tenth of the centroid's distance from the
		// origin.
		var fov = 18 + Vector3.Distance(Vector3.zero, centroid) / 10;
		Assert.InRange(Camera.main.fieldOfView, fov - 0.1f, fov + 0.1f);
		frames(300);
		vehicle("q").destroyCar();
		frames(50);
		// About 50 frames after the last car is gone, the view is back at the 20 degrees that
		// scene() set.
		Assert.Equal(20, Camera.main.fieldOfView, 2);
	}
}

public class pads : fresh {
	/// <summary>
	/// The first frame joins "q", and the second runs the new car's Awake and Start, so each pad
	/// test starts with a car that is awake.
	/// </summary>
	public pads() {
		frames(1, "q");
		frames(1);
	}
	
	[Fact]
	public void a_bounce_pad_lifts_the_car_and_it_lands() {
		// "%bounce" is not in the scene, so touch makes it at the car's place.
		Assert.Contains("sound bounce", output(() => start.touch("car_q", "%bounce")));
		Assert.Equal("1", points("q"));
		var t = vehicle("q").transform;
		// The bounce puts the car at height 1; ten frames later it is higher, and by 60 frames it
		// is back on the floor at 0.
		Assert.Equal(1, t.position.y);
		frames(10);
		Assert.True(t.position.y > 1);
		frames(50);
		Assert.Equal(0, t.position.y);
	}
	
	[Fact]
	public void a_boost_pad_doubles_the_speed_for_20_seconds() {
		start.touch("car_q", "%boost");
		Assert.Equal("1", points("q"));
		var t = vehicle("q").transform;
		// 500 frames (10 seconds) into the boost a frame moves 0.4 units, which is speed 20. After
		// 1000 more frames (30 seconds since the pad) it is back to 0.2 a frame.
		frames(500);
		var z = t.position.z;
		frames(1);
		Assert.Equal(0.4f, t.position.z - z, 2);
		frames(1000);
		z = t.position.z;
		frames(1);
		Assert.Equal(0.2f, t.position.z - z, 2);
	}
	
	[Fact]
	public void a_switch_pad_flips_the_turning_direction() {
		start.touch("car_q", "%switch");
		Assert.Equal("1", points("q"));
		frames(50);
		frames(1, "q");
		// After the switch, holding the key turns the car the other way: about −4 degrees, which
		// the stub's angle setter wraps to about 356.
		Assert.InRange(vehicle("q").transform.eulerAngles.y, 350, 359.9f);
	}
	
	[Fact]
	public void a_shoot_pad_fires_a_bullet_in_the_cars_colour_for_4_seconds() {
		var c = vehicle("q");
		c.transform.eulerAngles = new Vector3(0, 90, 0);
		Assert.Contains("sound shoot", output(() => start.touch("car_q", "%shoot")));
		var b = GameObject.Find("bullet");
		// The bullet starts at height 0.5 and takes the car's heading of 90 degrees.
		Assert.Equal(0.5f, b.transform.position.y);
		Assert.Equal(90, b.transform.eulerAngles.y);
		Assert.Equal(c.gameObject, (b.GetComponent(typeof(bullet)) as bullet).shooter);
		Assert.Equal((c.scoreDisplay.GetComponent(typeof(score)) as score).keyText.color, (b.GetComponent(typeof(Renderer)) as Renderer).material.color);
		// The explosion stands where the pad stands, and touch made the pad at the car's position.
		Assert.Equal(GameObject.Find("%shoot").transform.position, GameObject.Find("explosion").transform.position);
		// 201 frames, one more than the 200 that make 4 seconds at 0.02 seconds each.
		frames(201);
		Assert.Null(GameObject.Find("bullet"));
	}
	
	[Fact]
	public void no_pad_fires_again_for_the_car_within_half_a_second() {
		start.touch("car_q", "%boost");
		// Touched in the same frame as the boost pad, the switch pad scores nothing.
		start.touch("car_q", "%switch");
		Assert.Equal("1", points("q"));
		// 26 frames are 0.52 seconds, just past the half-second wait, so the next switch scores.
		frames(26);
		start.touch("car_q", "%switch");
		Assert.Equal("2", points("q"));
	}
	
	[Fact]
	public void borders_and_solids_turn_the_car_round_and_a_border_falls_loose() {
		start.touch("car_q", "%solid");
		// A solid turns the car round to 180 degrees; a border then turns it again, and 360 wraps
		// to 0.
		Assert.Equal(180, vehicle("q").transform.eulerAngles.y);
		start.touch("car_q", "%border");
		Assert.Equal(0, vehicle("q").transform.eulerAngles.y);
		var border = GameObject.Find("fallenBorder");
		Assert.True((border.GetComponent(typeof(MeshCollider)) as MeshCollider).convex);
		var body = border.GetComponent(typeof(Rigidbody)) as Rigidbody;
		Assert.Equal(10, body.mass);
		Assert.NotEqual(Vector3.zero, body.force);
		// 101 frames are just over two seconds at 0.02 seconds each; after them the fallen border
		// is gone.
		frames(101);
		Assert.Null(GameObject.Find("fallenBorder"));
	}
	
	[Fact]
	public void a_car_below_the_floor_that_meets_a_trigger_is_dead() {
		var c = vehicle("q");
		c.transform.position = new Vector3(0, -1, 0);
		// At y = −1 the car is under the floor, so meeting any trigger, even a new one called
		// "water", kills it: the rotation is no longer frozen and the car stays put.
		start.touch("car_q", "water");
		Assert.Equal(RigidbodyConstraints.None, (c.GetComponent(typeof(Rigidbody)) as Rigidbody).constraints);
		frames(10);
		Assert.Equal(new Vector3(0, -1, 0), c.transform.position);
	}
	
	[Fact]
	public void sounds_play_through_kengine_with_a_random_pitch() {
		var said = output(() => { start.touch("car_q", "%switch"); start.touch("car_q", "%solid"); });
		// Random.Range(0.9, 1.1) printed with two decimals gives 0.90 to 1.10, and 1.10 can come
		// from rounding.
		Assert.Matches(@"^sound reverse pitch (0\.9\d|1\.0\d|1\.10)\s+sound hit pitch (0\.9\d|1\.0\d|1\.10)\s*$", said);
	}
}

public class fights : fresh {
	public fights() {
		// Two cars join together and wake on the next frame.
		frames(1, "q", "w");
		frames(1);
	}
	
	[Fact]
	public void bullets_fly_level_at_20_units_a_second() {
		start.touch("car_q", "%shoot");
		var b = GameObject.Find("bullet").transform;
		b.eulerAngles = new Vector3(30, 90, 10);
		var x = b.position.x;
		frames(1);
		Assert.Equal(new Vector3(0, 90, 0), b.eulerAngles);
		// The pitch and roll set by hand are cleared; at heading 90 the bullet moves 20 × 0.02 =
		// 0.4 along x in one frame.
		Assert.Equal(0.4f, b.position.x - x, 3);
	}
	
	[Fact]
	public void a_border_or_solid_destroys_the_bullet() {
		start.touch("car_q", "%shoot");
		Assert.Contains("sound collision", output(() => start.touch("bullet", "%solid")));
		Assert.Null(GameObject.Find("bullet"));
	}
	
	[Fact]
	public void a_bullet_destroys_another_car_with_its_panel_and_the_shooter_scores_2() {
		// 500 frames take both cars past their first 10 seconds, so they can be destroyed.
		frames(500);
		start.touch("car_q", "%shoot");
		Assert.Contains("sound explode", output(() => start.touch("bullet", "car_w")));
		Assert.Null(vehicle("w"));
		Assert.Null(GameObject.Find("player_w"));
		// Only "q" is left among the players; "w" left the list along with its car and panel.
		Assert.Equal(new[] { "q" }, main.players.Select(p => p.key));
		Assert.Equal("2", points("q"));
	}
	
	[Fact]
	public void a_bullet_never_hits_its_own_shooter() {
		frames(500);
		start.touch("car_q", "%shoot");
		start.touch("bullet", "car_q");
		Assert.NotNull(vehicle("q"));
	}
	
	[Fact]
	public void spikes_destroy_another_car_and_score_2_for_their_owner() {
		frames(500);
		// The path picks the spikes under the cars model of car "q".
		start.touch("car_q/models/cars/spikes", "car_w");
		Assert.Null(vehicle("w"));
		Assert.Equal("2", points("q"));
	}
	
	[Fact]
	public void nothing_is_destroyed_in_a_cars_first_10_seconds() {
		// 490 frames, together with the frame in which the cars joined and the one after it, make
		// less than 10 seconds, so none of the three attacks destroys "w".
		frames(490);
		start.touch("car_q", "%shoot");
		start.touch("bullet", "car_w");
		start.touch("car_q/models/cars/spikes", "car_w");
		vehicle("w").destroyCar();
		Assert.NotNull(vehicle("w"));
		Assert.Equal(2, main.players.Count);
	}
}

public class effects : fresh {
	[Fact]
	public void a_shake_moves_the_camera_within_its_ranges_and_it_eases_back() {
		var camera = Camera.main.transform;
		var shake = Camera.main.GetComponent(typeof(CameraShake)) as CameraShake;
		shake.shake();
		// The shake moves the camera by at most 0.5 from (0, 20, −20) on each axis.
		Assert.InRange(camera.position.y, 19.5f, 20.5f);
		Assert.InRange(camera.position.z, -20.5f, -19.5f);
		shake.shakeSet(new Vector3(0, 1, 1), new Vector3(0, 1, 1));
		var y = camera.position.y;
		frames(1);
		// Each frame the camera goes back 10% of its way towards height 20: after one frame it is
		// 20 + (y − 20) × 0.9.
		Assert.Equal(20 + (y - 20) * 0.9f, camera.position.y, 4);
	}
	
	[Fact]
	public void solids_bob_power_down_and_back_with_sine_easing() {
		var solid = GameObject.Find("%solid").transform;
		Assert.NotNull(solid.GetComponent(typeof(mover)));
		// The tween is added on the second frame and moves from the third.
		frames(51);
		// The tween runs from the third frame, so 51 frames give 50 steps (1 second). Sine easing
		// at half the time gives (1 − cos(π/2)) / 2 = 0.5, so the solid is halfway at −4. This
		// fits a 2-second leg down to −8, which ends after 50 more frames; after 100 more it is
		// back up at 0.
		Assert.Equal(-4, solid.position.y, 1);
		frames(50);
		Assert.Equal(-8, solid.position.y, 1);
		frames(100);
		Assert.Equal(0, solid.position.y, 1);
	}
}

public class buttons : fresh {
	[Fact]
	public void the_stage_button_shows_the_chosen_stage_only() {
		var rooftop = GameObject.Find("rooftop");
		start.click("stage");
		Assert.False(rooftop.active);
		Assert.NotNull(GameObject.Find("park"));
		// A name that matches no stage hides them all.
		stages.setStage("moon");
		Assert.DoesNotContain(stages.data, s => s.gameObject.active);
		// The scene loaded again keeps none of the destroyed stages.
		reload();
		start.click("stage");
		// Each stage is tested as a UnityEngine.Object, so any destroyed one from before the
		// reload would test false.
		Assert.All(stages.data, s => Assert.True(s.gameObject));
	}
	
	[Fact]
	public void the_vehicle_button_sets_the_model_of_the_preview_and_of_new_cars() {
		start.click("vehicles");
		Assert.NotNull(GameObject.Find("preview/models/trucks"));
		Assert.Null(GameObject.Find("preview/models/cars"));
		// Changing the preview's model also leaves an explosion object in the scene.
		Assert.NotNull(GameObject.Find("explosion"));
		frames(2, "q");
		Assert.NotNull(GameObject.Find("car_q/models/trucks"));
		Assert.Null(GameObject.Find("car_q/models/cars"));
	}
	
	[Fact]
	public void random_gives_each_new_car_any_model_but_the_last_option() {
		start.click("vehicles");
		start.click("vehicles");
		// All 26 letters join in one frame, and the next frame wakes their cars; under "Random"
		// each model is either cars or trucks, never the "Random" option.
		frames(1, "qwertyuiopasdfghjklzxcvbnm".Select(k => k.ToString()).ToArray());
		frames(1);
		Assert.All(main.players, p => Assert.Contains((p.carObject.GetComponent(typeof(car)) as car).currentModel, new[] { "cars", "trucks" }));
	}
	
	[Fact]
	public void the_screen_button_switches_full_screen() {
		start.click("screen");
		Assert.True(Screen.fullScreen);
		start.click("screen");
		Assert.False(Screen.fullScreen);
	}
	
	[Fact]
	public void the_audio_button_mutes_and_unmutes() {
		start.click("audio");
		Assert.Equal(0, AudioListener.volume);
		start.click("audio");
		Assert.Equal(1, AudioListener.volume);
	}
	
	[Fact]
	public void the_link_button_opens_the_makers_site() {
		Assert.Contains("open http://dalmelor.example/", output(() => start.click("dalmelor")));
	}
	
	[Fact]
	public void selectors_step_wrap_round_and_click() {
		var stage = GameObject.Find("title/stage");
		var text = stage.GetComponent(typeof(selectorText)) as selectorText;
		var image = stage.GetComponent(typeof(selectorImage)) as selectorImage;
		Assert.Contains("sound click", output(() => start.click("stage")));
		Assert.Equal("Park", text.output.text);
		// SetNativeSize copies the texture's size, so the chosen image's height shows: 32 for
		// Park, 64 for Rooftop.
		Assert.Equal(image.options[1].height, image.image.height);
		start.click("stage");
		// A second click wraps the two-option selector back to its first option.
		Assert.Equal("Rooftop", text.output.text);
		Assert.Equal(image.options[0].height, image.image.height);
	}
}
