/*
 * Adds a mover to each direct child named with "%solid", making those obstacles move.
 */
using UnityEngine;

[System.Serializable]
public class arena : MonoBehaviour {
	public void Start () {
		foreach(Transform child in transform){
			if(child.name.Contains("%solid")){
				child.gameObject.AddComponent(typeof(mover));
			}
		}
	}
}
