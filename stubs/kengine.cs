// Stand-in for kengine, an outside helper library that can't be had here: the colour and sound
// helpers that the scripts call.
using System.Collections;
using UnityEngine;

namespace kengine {
	public class color {
		/// <summary>
		/// "#2ecc71" gives r, g and b from 0 to 1, fully opaque.
		/// </summary>
		public static Color hex(string code) {
			System.Func<int, float> part = i => System.Convert.ToInt32(code.Substring(1 + 2 * i, 2), 16) / 255f;
			return new Color(part(0), part(1), part(2), 1);
		}
	}
	
	public class sound {
		/// <summary>
		/// Plays a loaded clip on an object of its own that lives as long as the clip; "pitch" makes
		/// the pitch random around 1.
		/// </summary>
		public static void play(string path, Hashtable options) {
			var source = new GameObject("sound").AddComponent(typeof(AudioSource)) as AudioSource;
			source.clip = Resources.Load(path) as AudioClip;
			if (options["pitch"] is true) { source.pitch = Random.Range(0.9f, 1.1f); }
			source.Play();
			Object.Destroy(source.gameObject, source.clip.length);
		}
	}
}
