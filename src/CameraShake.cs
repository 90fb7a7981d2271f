/*
 * Jolts the local position by a random offset per axis and lets it drift back to the position
 * recorded in Start. Update moves a tenth of the remaining offset each frame, so repeated shake
 * calls stack and then fade out together. shake uses the shakeMin and shakeMax set on the
 * component, while shakeSet takes its own bounds.
 */
using UnityEngine;

[System.Serializable]
public class CameraShake : MonoBehaviour {
	private Vector3 basePosition;
	public Vector3 shakeMin;
	public Vector3 shakeMax;
	
	public void Start () {
		basePosition = transform.localPosition;
	}
	
	public void Update () {
		// The decay is per frame, not per second: an offset of 0.5 becomes 0.45, then 0.405, and
		// so on.
		transform.localPosition = transform.localPosition - (transform.localPosition - basePosition) / 10;
	}
	
	public void shake () {
		var position = transform.localPosition;
		// Random.Range for floats may return either bound, so each axis moves by a value from min
		// to max inclusive.
		position.x = transform.localPosition.x + Random.Range(shakeMin.x, shakeMax.x);
		transform.localPosition = position;
		position = transform.localPosition;
		position.y = transform.localPosition.y + Random.Range(shakeMin.y, shakeMax.y);
		transform.localPosition = position;
		position = transform.localPosition;
		position.z = transform.localPosition.z + Random.Range(shakeMin.z, shakeMax.z);
		transform.localPosition = position;
	}
	
	public void shakeSet (Vector3 _shakeMin, Vector3 _shakeMax) {
		var position = transform.localPosition;
		position.x = transform.localPosition.x + Random.Range(_shakeMin.x, _shakeMax.x);
		transform.localPosition = position;
		position = transform.localPosition;
		position.y = transform.localPosition.y + Random.Range(_shakeMin.y, _shakeMax.y);
		transform.localPosition = position;
		position = transform.localPosition;
		position.z = transform.localPosition.z + Random.Range(_shakeMin.z, _shakeMax.z);
		transform.localPosition = position;
	}
}
