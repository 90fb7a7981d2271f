using UnityEngine;
[System.Serializable]
public partial class stages : MonoBehaviour
{
  /// <summary>
  /// Shared across instances; each Start refills it with its own children, so a scene loaded
  /// again keeps no destroyed stages.
  /// </summary>
  public static System.Collections.Generic.List<Transform> data = new System.Collections.Generic.List<Transform>();
  public virtual void Start()
  {
    data.Clear();
    foreach (Transform tr in transform)
    {
      data.Add(tr);
    }
    setStage("rooftop");
  }
  
  /// <summary>
  /// Hides every stage first, then shows only exact name matches; a name matching nothing leaves
  /// all stages hidden.
  /// </summary>
  public static void setStage(string name)
  {
    foreach (Transform tr in data)
    {
      tr.gameObject.SetActive(false);
    }
    foreach (Transform tr in data)
    {
      if (tr.name == name)
      {
        tr.gameObject.SetActive(true);
      }
    }
  }
}
