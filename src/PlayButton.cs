/*
 * Loads the scene named "UI" when GoToNextScence is called.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour
{


  public void GoToNextScence()
  {
    Application.LoadLevel ("UI");
  }
}
