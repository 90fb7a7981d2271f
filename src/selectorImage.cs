/*
 * Cycles through the textures on each toggle, wrapping from the last to the first, and shows the
 * current one at its native size with a click. Start shows the option at the initial index.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;

[System.Serializable]
public class selectorImage : MonoBehaviour {
	public int index;
	public RawImage image;
	public Texture2D[] options;
		
	public void Start(){
		setImage();
	}
	
	public void toggle() {
		// Past the last option the index wraps to 0.
		if(index < options.Length - 1){ index++; }
		else{ index = 0; }
		
		setImage();
		kengine.sound.play("Audio/click", new Hashtable { { "pitch", true } });
	}
	
	public void setImage() {
		image.texture = options[index];
		image.SetNativeSize();
	}
}
