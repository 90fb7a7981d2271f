/*
 * A trigger on a car's spike part; any car entering it takes a hit credited to owner.
 */
using UnityEngine;

[System.Serializable]
public class spikes : MonoBehaviour {
	public GameObject owner;
	
	public void OnTriggerEnter (Collider other) {
		if (other.GetComponent(typeof(car))) {
			(other.GetComponent(typeof(car)) as car).getHit(owner);
		}
	}
}
