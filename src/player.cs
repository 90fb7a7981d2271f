using UnityEngine;

[System.Serializable]
public class player {
	public GameObject @object;
	public GameObject score;
	public string key;
	
	/// <summary>
	/// Keeps a player's car, score panel and join key together.
	/// </summary>
	public player(GameObject _object, GameObject _score, string _key){
		@object = _object;
		score = _score;
		key = _key;
	}
}
