// Stand-in for cakeslice's Outline, an outline renderer effect: nothing is drawn here.
namespace cakeslice {
	public class Outline : UnityEngine.MonoBehaviour { }
}
