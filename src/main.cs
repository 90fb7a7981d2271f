/*
 * Each frame, every held letter key creates that player's car on first press and steers it
 * afterwards, and space adds a CPU car. With no cars for four seconds, the title screen and
 * preview return and the music gets louder. The camera follows the x of the cars' centroid and
 * widens its view as the centroid moves from the origin. The static players list is shared with
 * car.destroyCar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class main : MonoBehaviour {
	/// <summary>
	/// Each of the 26 letter keys can own one player.
	/// </summary>
	private string[] keys = new string[] {"q", "w", "e", "r", "t", "y", "u", "i", "o", "p", "a", "s", "d", "f", "g", "h", "j", "k", "l", "z", "x", "c", "v", "b", "n", "m"};
	
	/// <summary>
	/// Seconds spent with no vehicles, reset as soon as one exists.
	/// </summary>
	public float inactivity;
	
	public static List<player> players = new List<player>();
	
	public static string vehicleType = "";
	
	/// <summary>
	/// The players outlive the scene, so a scene loaded again starts with none.
	/// </summary>
	public void Start () {
		players.Clear();
	}
	
	public void Update () {
		// GetKey fires every frame the key is held, so holding a key keeps turning its car.
		for (var i = 0; i < keys.Length; i++) { if (Input.GetKey(keys[i])) { checkPlayer(keys[i]); } }
		
		if(element.vehicles.transform.childCount < 1){
			inactivity += Time.deltaTime;
			// The active check makes the title return only once per idle spell.
			if(inactivity >= 4 && !element.titleScreen.active){
				element.titleScreen.SetActive(true);
				element.preview.SetActive(true);
				element.themeMusic.volume = 0.25f;
			}
		}
		else{
			inactivity = 0;
		}
		
		if(Input.GetKeyDown("space")){
			createPlayer("CPU", true);
		}
		
		var centroid = calculateCentroid(element.vehicles.transform);
		var cameraPosition = Camera.main.transform.position;
		cameraPosition.x = Mathf.Lerp(Camera.main.transform.position.x, centroid.x, Time.deltaTime * 10);
		Camera.main.transform.position = cameraPosition;
		
		var distance = Vector3.Distance(Vector3.zero , centroid);
		// A centroid 20 units from the origin gives a field of view of 18 + 2 = 20.
		var fov = 18f + distance / 10;
		
		// With no cars the view returns to 20.
		if(element.vehicles.transform.childCount == 0){
			fov = 20f;
		}
		
		Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fov, Time.deltaTime * 10);
	}
	
	public void checkPlayer(string key){
		var exists = false;
		GameObject carObject = null;
		
		foreach (player p in main.players) {
			if(p.key == key){
				exists = true;
				carObject = p.carObject;
				break;
			}
		}

		if(!exists){
			// An unknown key creates a player; a known key steers that player's car.
			createPlayer(key, false);
		}
		else{
			(carObject.GetComponent(typeof(car)) as car).control();
		}
	}
	
	/// <summary>
	/// Every CPU car gets the key "CPU" and no score object.
	/// </summary>
	public void createPlayer(string key, bool CPU){
		var carObject = Instantiate(Resources.Load("Prefabs/car"), Vector3.zero, Quaternion.identity) as GameObject;
		carObject.name = "car_" + key;
		carObject.transform.SetParent(element.vehicles.transform);
		
		GameObject scoreObject = null;
		
		if(!CPU){
			scoreObject = Instantiate(element.scoreTemplate, Vector3.zero, Quaternion.identity);
			scoreObject.name = "player_" + key;
			scoreObject.transform.SetParent(element.scorePanel.transform);
			scoreObject.SetActive(true);
			
			(scoreObject.GetComponent(typeof(score)) as score).setKey(key.ToUpper());
		}
		else{
			(carObject.GetComponent(typeof(car)) as car).cpu = true;
		}
		
		(carObject.GetComponent(typeof(car)) as car).key = key;
		(carObject.GetComponent(typeof(car)) as car).scoreDisplay = scoreObject;
		
		players.Add(new player(carObject, scoreObject, key));
		
		// The score sound plays only when this spawn closes the title screen.
		if(element.titleScreen.active){
		kengine.sound.play("Audio/score", new Hashtable { { "pitch", true } });
		}
		
		element.titleScreen.SetActive(false);
		element.preview.SetActive(false);
		element.themeMusic.volume = 0.1f;
	}
	
	public static void explosion (Vector3 where) {
		// Each explosion effect is removed after a second.
		var explosion = Instantiate(Resources.Load("Prefabs/explosion"), where, Quaternion.identity) as GameObject;
		Destroy(explosion, 1);
	}
	
	public static Vector3 calculateCentroid(Transform points) {
		var centroid = Vector3.zero;
		int numPoints = 0;

		foreach (Transform child in points) {
			centroid += child.position;
			numPoints++;
		}
		// With no children the sum is zero, so the result is the zero vector.
		centroid /= numPoints + 1;

		return centroid;
	}
}
