/*
 * Moves its object down by power units and back up, taking time seconds each way, repeating
 * endlessly with sine easing through iTween from its position at Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class mover : MonoBehaviour {
	public float power = 8;
	public float time = 2;
	private Vector3 startPosition;
	private Vector3 endPosition;
	
	public void Start () {
		startPosition = gameObject.transform.position;
		endPosition = startPosition;
		endPosition.y -= power;
		
		iTween.MoveTo(gameObject, new Hashtable { { "position", endPosition }, { "time", time }, { "easetype", "easeInOutSine" }, { "looptype", "pingPong" } });
	}
	
	public void Update () {
	}
}
