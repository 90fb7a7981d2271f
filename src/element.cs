/*
 * Awake finds scene objects by name once and keeps them in static fields, which main and other
 * scripts read later. The score template is hidden so that only its clones appear.
 */
using UnityEngine;

[System.Serializable]
public class element : MonoBehaviour {
	public static GameObject vehicles;
	public static GameObject scorePanel;
	public static GameObject scoreTemplate;
	public static GameObject titleScreen;
	public static AudioSource themeMusic;
	public static GameObject preview;
	public static GameObject main;
	public static GameObject stages;
	
	public void Awake () {
		vehicles = GameObject.Find("vehiclesHolder");
		scorePanel = GameObject.Find("scorePanel");
		scoreTemplate = GameObject.Find("scoreTemplate");
		scoreTemplate.SetActive(false);
		titleScreen = GameObject.Find("title");
		themeMusic = GameObject.Find("main").GetComponent(typeof(AudioSource)) as AudioSource;
		preview = GameObject.Find("preview");
		main = GameObject.Find("main");
		stages = GameObject.Find("stages");
	}
}
