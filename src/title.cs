/*
 * Button handlers read the current index and options of a selectorText on the passed GameObject
 * and apply the choice: the stage, the vehicle model, the screen mode or the master volume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
[System.Serializable]
public partial class title : MonoBehaviour
{
  /// <summary>
  /// Holds the option list of the last selector passed to btn_vehicles, and stays null until that
  /// runs.
  /// </summary>
  public static string[] vehicleModels;
  public virtual void btn_dalmelor()
  {
    Application.OpenURL("http://dalmelor.example/");
  }
  
  public virtual void btn_stage(GameObject data)
  {
    int selectedVal = data.GetComponent<selectorText>().index;
    // Lowercased so it matches a stage child's name: "Rooftop" becomes "rooftop"; a name with no
    // match leaves every stage inactive.
    string selected = data.GetComponent<selectorText>().options[selectedVal].ToLower();
    stages.setStage(selected);
  }
  
  public virtual void btn_vehicles(GameObject data)
  {
    vehicleModels = data.GetComponent<selectorText>().options;
    int selectedVal = data.GetComponent<selectorText>().index;
    string selected = data.GetComponent<selectorText>().options[selectedVal].ToLower();
    main.vehicleType = selected;
    element.preview.GetComponent<car>().setModel(selected);
  }
  
  public virtual void btn_screen(GameObject data)
  {
    int selected = data.GetComponent<selectorText>().index;
    // Index 0 means windowed; any other index switches to fullscreen at the monitor's current
    // resolution.
    if (selected == 0)
    {
      Screen.fullScreen = false;
    }
    else
    {
      Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
      Screen.fullScreen = true;
    }
  }
  
  public virtual void btn_audio(GameObject data)
  {
    int selected = data.GetComponent<selectorText>().index;
    // Index 0 keeps sound on; any other index mutes all audio through the global listener volume.
    if (selected == 0)
    {
      AudioListener.volume = 1;
    }
    else
    {
      AudioListener.volume = 0;
    }
  }
}
