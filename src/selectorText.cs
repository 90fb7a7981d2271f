/*
 * Cycles through text options on each toggle, wrapping from the last to the first, and plays a
 * click. Start shows the option at the initial index.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class selectorText : MonoBehaviour {
	public int index;
	public Text output;
	public string[] options;
	
	public void Start(){
		setText();
	}
	
	public void toggle() {
		if(index < options.Length - 1){ index++; }
		else{ index = 0; }
		
		setText();
		
		kengine.sound.play("Audio/click", new Hashtable { { "pitch", true } });
	}
	
	public void setText() {
		output.text = options[index];
	}
}
