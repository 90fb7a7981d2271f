/*
 * Links a player's key to its car and score panel; CPU players have a null score.
 */
using UnityEngine;

[System.Serializable]
public class player {
	public GameObject carObject;
	public GameObject score;
	public string key;
	
	public player(GameObject _carObject, GameObject _score, string _key){
		carObject = _carObject;
		score = _score;
		key = _key;
	}
}
