using UnityEngine;
using UnityEngine.UI;

using System;

[System.Serializable]
public class score : MonoBehaviour {
	public Text scoreText;
	public Text keyText;
	
	public int Points;
	
	public void setKey(string k){
		scoreText.text = "" + 0;
		keyText.text = k;
	}
	
	/// <summary>
	/// The stored total and the text are updated together, so the text shows the running score.
	/// </summary>
	public void addPoint(int p){
		Points += p;
		scoreText.text = "" + Points;
	}
	
	/// <summary>
	/// Both texts take the car's colour, so the panel shows whose score it is.
	/// </summary>
	public void setColor(Color c){
		scoreText.color = c;
		keyText.color = c;
	}
}
