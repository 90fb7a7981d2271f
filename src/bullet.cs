/*
 * A projectile that flies level along its heading at 20 units per second. It explodes on borders
 * and solids, and it destroys any car other than its shooter, crediting the shooter.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class bullet : MonoBehaviour {
	public GameObject shooter;
	
	public void Update () {
		// Pitch and roll are zeroed every frame, so only the heading steers the bullet.
		var angles = transform.eulerAngles;
		angles.x = 0;
		transform.eulerAngles = angles;
		angles = transform.eulerAngles;
		angles.z = 0;
		transform.eulerAngles = angles;
		
		transform.Translate(Vector3.forward * 20f * Time.deltaTime);
	}
	
	public void OnTriggerEnter (Collider other) {
		if(other.name.Contains("%border") || other.name.Contains("%solid")){
			(Camera.main.GetComponent(typeof(CameraShake)) as CameraShake).shake();
			kengine.sound.play("Audio/collision", new Hashtable { { "pitch", true } });
			
			main.explosion(transform.position);
			
			Destroy(gameObject);
		}
		
		// The shooter check stops a bullet from killing the car that fired it, and destroyCar
		// still refuses while the victim's coolTimer runs.
		if (other.GetComponent(typeof(car)) && other.gameObject != shooter) {
			if(shooter != null){
				(shooter.GetComponent(typeof(car)) as car).getScore();
			}
			(other.GetComponent(typeof(car)) as car).destroyCar();
		}
	}
}
