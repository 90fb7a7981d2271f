// Stand-in for iTween, an outside tween library: MoveTo alone, with the sine ease in and out that
// mover asks for, once or back and forth (pingPong).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	private Vector3 from;
	private Vector3 to;
	private float time;
	private float elapsed;
	private bool pingPong;
	
	public static void MoveTo(GameObject target, Hashtable args) {
		var tween = target.AddComponent(typeof(iTween)) as iTween;
		tween.from = target.transform.position;
		tween.to = (Vector3)args["position"];
		tween.time = (float)args["time"];
		tween.pingPong = (string)args["looptype"] == "pingPong";
	}
	
	public void Update() {
		elapsed += Time.deltaTime;
		// Odd legs of a pingPong run back; a single run stops at the end.
		var k = pingPong ? 1 - System.Math.Abs(elapsed / time % 2 - 1) : System.Math.Min(elapsed / time, 1);
		transform.position = from + (to - from) * (1 - System.MathF.Cos(k * System.MathF.PI)) / 2;
	}
}
