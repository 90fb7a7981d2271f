/*
 * A player or CPU vehicle. Start picks a model and a random colour, tints the materials and the
 * score display, and turns spike parts into hit triggers. Update drives the car at a speed easing
 * toward targetSpeed and applies its own fall and lean. main calls control while the car's key is
 * held. Trigger contacts with "%bounce", "%boost", "%switch" and "%shoot" objects share a
 * half-second cooldown, while borders and solids turn the car around. destroyCar and getHit do
 * nothing until coolTimer, which starts at ten seconds, runs out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class car : MonoBehaviour {
	/// <summary>
	/// The owning key; destroyCar removes main.players entries with this key, and the billboard
	/// shows it upper-case.
	/// </summary>
	public string key;
	public bool active = true;
	public GameObject scoreDisplay;
	public string currentModel = "cars";
	
	public GameObject model;
	public Transform models;
	public Transform front;
	public GameObject billboard;
	public Text billboardText;
	
	public ParticleSystem smoke;
	private float speed;
	/// <summary>
	/// Ten normally, and twenty while a boost's bonusTimer is positive.
	/// </summary>
	private float targetSpeed = 10f;
	private float gravity;
	/// <summary>
	/// Set by contact with any trigger, not only the floor, and cleared when one is left.
	/// </summary>
	private bool grounded;
	
	/// <summary>
	/// bonusTimer holds the seconds of boost left; coolTimer holds the seconds of spawn protection
	/// left.
	/// </summary>
	private float bonusTimer;
	private float coolTimer;
	
	/// <summary>
	/// The axis control turns about; Vector3.up turns clockwise seen from above, and a "%switch"
	/// contact flips it.
	/// </summary>
	private Vector3 rotationVector = Vector3.up;
	
	private string[] colors = new string[] {"#2ecc71", "#3498db", "#f39c12", "#9b59b6", "#34495e", "#e74c3c"};
	private Color randomColor;
	/// <summary>
	/// A single cooldown for all pad effects, set to 0.5 seconds after any of them.
	/// </summary>
	private float cooldown;
	/// <summary>
	/// Lean in degrees about the model's local z; control sets it to plus or minus 10 and Update
	/// eases it back to 0.
	/// </summary>
	private float carTilt;
	
	/// <summary>
	/// The active child of models, set by setModel; Update uses it every frame, so models must hold
	/// a child named currentModel.
	/// </summary>
	private Transform modelTransform;
	
	private bool dead = false;
	public bool cpu;
	
	public void Start () {
		// CPU cars start at a random heading.
		if(cpu){
			var angle = transform.eulerAngles;
			angle.y = Random.Range(0f, 360f);
			transform.eulerAngles = angle;
		}
		
		// A chosen vehicle type overrides the default "cars", and "random" picks a lower-cased
		// name from title.vehicleModels, so model children must be named in lower case.
		if(main.vehicleType != ""){
			currentModel = main.vehicleType;
			if(main.vehicleType == "random"){
				currentModel = title.vehicleModels[Random.Range(0, title.vehicleModels.Length - 1)].ToLower();
			}
		}
	
		if(billboardText != null){
			billboardText.text = key.ToUpper();
		}
		
		// The int overload of Random.Range excludes its maximum, so any of the six colours can
		// come up.
		randomColor = kengine.color.hex(colors[Random.Range(0, colors.Length)]);
		
		if(model != null){
			(model.GetComponent(typeof(Renderer)) as Renderer).materials[0].color = randomColor;
		}
		
		if(models != null){
			// Every model child is outlined and tinted, including the inactive ones, so a later
			// setModel needs no recolouring; only materials whose name contains "color" take the
			// tint.
			foreach (Transform child in models) {
				child.gameObject.AddComponent(typeof(cakeslice.Outline));
				var materials = (child.GetComponent(typeof(Renderer)) as Renderer).materials;
				for(var i = 0; i < materials.Length; i++){
					if(materials[i].name.Contains("color")){
						materials[i].color = randomColor;
					}
				}
				
				foreach (Transform part in child) {
					// Spike parts become invisible trigger boxes whose spikes component reports
					// hits with this car as owner.
					if(part.name.Contains("spikes")){
						var collider = part.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
						collider.isTrigger = true;
						
						var s = part.gameObject.AddComponent(typeof(spikes)) as spikes;
						s.owner = gameObject;
						
						(part.GetComponent(typeof(Renderer)) as Renderer).enabled = false;
					}
				}
			}
		}
		
		if(scoreDisplay != null){
			(scoreDisplay.GetComponent(typeof(score)) as score).setColor(randomColor);
		}
		
		// For ten seconds, destroyCar and getHit have no effect.
		coolTimer = 10f;
		
		// An empty name keeps currentModel and skips the explosion, so this only activates the
		// right model.
		setModel("");
	}
	
	/// <summary>
	/// Counts the timers down, drives the car forward and lets it bounce, fall and lean.
	/// </summary>
	public void Update () {
		coolTimer -= Time.deltaTime;
		cooldown -= Time.deltaTime;
		bonusTimer -= Time.deltaTime;
		// Once the boost time runs out, the target falls back to 10.
		if(!(bonusTimer > 0)){ targetSpeed = 10f; }
		
		// The title's preview stands still; a dead car is left to its unlocked Rigidbody.
		if(active && !dead){
			// The speed closes the gap by a deltaTime fraction: from 0 toward 10 at 0.016 s per
			// frame, it rises to 0.16, then about 0.32.
			speed = Mathf.Lerp(speed, targetSpeed, Time.deltaTime);
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
			
			// gravity is the fall of one frame; a negative one lifts the car first (a bounce), and a
			// car that touches nothing falls on.
			var position = transform.position;
			if(position.y > 0 || gravity < 0 || !grounded){
				// After a bounce's -0.15 the car rises 0.14, 0.13 and so on for about fifteen
				// frames, then falls faster each frame.
				gravity += 0.01f;
				position.y -= gravity;
			}
			// A grounded car at or below zero is snapped to y 0 and its fall is reset.
			if(grounded && !(position.y > 0)){
				position.y = 0;
				gravity = 0;
			}
			transform.position = position;
		}
		
		// Only the active model leans; the car's own transform stays upright.
		var tilt = modelTransform.localEulerAngles;
		tilt.z = carTilt;
		modelTransform.localEulerAngles = tilt;
		carTilt = Mathf.Lerp(carTilt, 0, Time.deltaTime * 10);
	}
	
	/// <summary>
	/// A non-empty name switches models with an explosion. Every child is hidden and re-centred,
	/// then the one matching currentModel is shown.
	/// </summary>
	public void setModel(string n){
		if(n != ""){
			currentModel = n;
			main.explosion(transform.position);
		}
	
		foreach (Transform child in models) {
			child.gameObject.SetActive(false);
			child.localPosition = Vector3.zero;
			if(child.name == currentModel){
				child.gameObject.SetActive(true);
				modelTransform = child;
			}
		}
	}
	
	public void control(){
		// Turning needs ground contact, and the rate scales with speed: at speed 10 the car turns
		// 200 degrees a second.
		if(grounded){
			transform.Rotate(rotationVector * (speed * 20) * Time.deltaTime);
			if(rotationVector == Vector3.up){ carTilt = 10; }
			else{ carTilt = -10; }
		}
	}
	
	/// <summary>
	/// Does nothing while coolTimer is positive. Otherwise it removes the player entry by key and
	/// destroys the score display and the car.
	/// </summary>
	public void destroyCar () {
		if(!(coolTimer > 0)){
			main.explosion(transform.position);
			(Camera.main.GetComponent(typeof(CameraShake)) as CameraShake).shake();
			kengine.sound.play("Audio/explode", new Hashtable { { "pitch", true } });
			
			for(var i = 0; i < main.players.Count; i++){
				if(main.players[i].key == key){
					main.players.RemoveAt(i);
				}
			}
		
			Destroy(scoreDisplay);
			Destroy(gameObject);
		}
	}
	
	public void getScore () {
		kengine.sound.play("Audio/score", new Hashtable { { "pitch", true } });
		// A kill is worth 2 points and a pad is worth 1.
		scorePoint(2);
	}
	
	public void scorePoint (int p) {
		// CPU cars have no score display, so their points are dropped.
		if(scoreDisplay != null){
			(scoreDisplay.GetComponent(typeof(score)) as score).addPoint(p);
		}
	}
	
	/// <summary>
	/// The spike owner scores only when the hit goes through; by must carry a car.
	/// </summary>
	public void getHit (GameObject by) {
		if(!(coolTimer > 0)){	
			(by.GetComponent(typeof(car)) as car).getScore();
			destroyCar();
		}
	}
	
	public void OnTriggerStay (Collider other){ grounded = true; }
	public void OnTriggerExit (Collider other){ grounded = false; }
	
	public void OnTriggerEnter (Collider other) {
		grounded = true;
		// Pad effects are ignored within half a second of the last one; one object whose name
		// matches several tags triggers each of them.
		if(!(cooldown > 0)){
			if(other.name.Contains("%bounce")){
				(Camera.main.GetComponent(typeof(CameraShake)) as CameraShake).shake();
				var position = transform.position;
				position.y = 1f;
				transform.position = position;
				// The car is lifted to y 1 and given an upward pull that Update's fall then uses
				// up.
				gravity = -0.15f;
				
				kengine.sound.play("Audio/bounce", new Hashtable { { "pitch", true } });
				scorePoint(1);
				
				cooldown = 0.5f;
			}
			
			if(other.name.Contains("%boost")){
				// The boost lasts 20 seconds, and Update eases the speed toward 20.
				bonusTimer = 20f;
				targetSpeed = 20f;
				kengine.sound.play("Audio/boost", new Hashtable { { "pitch", true } });
				scorePoint(1);
				
				cooldown = 0.5f;
			}
			
			if(other.name.Contains("%switch")){
				if(rotationVector == Vector3.up){ rotationVector = Vector3.down; }
				else{ rotationVector = Vector3.up; }
				
				kengine.sound.play("Audio/reverse", new Hashtable { { "pitch", true } });
				scorePoint(1);
				
				cooldown = 0.5f;
			}
			
			if(other.name.Contains("%shoot")){
				(Camera.main.GetComponent(typeof(CameraShake)) as CameraShake).shake();
				
				// The bullet starts at the car's pose, raised to a height of 0.5, and is tagged
				// with this car as shooter so it spares it. If it hits nothing, it is removed
				// after four seconds.
				var b = Instantiate(Resources.Load("Prefabs/bullet"), transform.position, transform.rotation) as GameObject;
				var bulletPosition = b.transform.position;
				bulletPosition.y = 0.5f;
				b.transform.position = bulletPosition;
				(b.GetComponent(typeof(bullet)) as bullet).shooter = gameObject;
				(b.GetComponent(typeof(Renderer)) as Renderer).material.color = randomColor;
				
				main.explosion(other.gameObject.transform.position);
				kengine.sound.play("Audio/shoot", new Hashtable { { "pitch", true } });
				
				Destroy(b, 4);
				
				cooldown = 0.5f;
			}
		}
		
		// A border turns the car around and is knocked away. It is made convex so it can carry a
		// Rigidbody, pushed back and up, spun, and destroyed after two seconds.
		if(other.name.Contains("%border")){
			(Camera.main.GetComponent(typeof(CameraShake)) as CameraShake).shake();
			var angles = transform.eulerAngles;
			angles.y += 180;
			transform.eulerAngles = angles;
			
			(other.gameObject.GetComponent(typeof(MeshCollider)) as MeshCollider).convex = true;
			other.gameObject.AddComponent(typeof(Rigidbody));
			(other.GetComponent(typeof(Rigidbody)) as Rigidbody).mass = 10;
			(other.GetComponent(typeof(Rigidbody)) as Rigidbody).AddForce((-transform.forward + Vector3.up) * 1500);
			(other.GetComponent(typeof(Rigidbody)) as Rigidbody).AddTorque(Vector3.up * 600);
			
			Destroy(other.gameObject, 2);
			// Renaming stops later contacts from treating the falling piece as a border.
			other.name = "fallenBorder";
			kengine.sound.play("Audio/hit", new Hashtable { { "pitch", true } });
		}
		
		if(other.name.Contains("%solid")){
			(Camera.main.GetComponent(typeof(CameraShake)) as CameraShake).shake();
			var angles = transform.eulerAngles;
			angles.y += 180;
			transform.eulerAngles = angles;
			kengine.sound.play("Audio/hit", new Hashtable { { "pitch", true } });
		}
		
		// Below -0.1 the car has left the floor. Freeing the Rigidbody constraints hands it to
		// physics, and Update stops driving it.
		if(transform.position.y < -0.1f){
			dead = true;
			var rb = GetComponent(typeof(Rigidbody)) as Rigidbody;
			rb.constraints = RigidbodyConstraints.None;
			speed = 0;
		}
	}
}
