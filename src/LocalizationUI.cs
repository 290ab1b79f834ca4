using UnityEngine;
using UnityEngine.UI;

public class LocalizationUI : MonoBehaviour
{
  public GameObject[] goArray;

  /// <summary>
  /// Each object's name is its lookup key. An object with no Text of its own needs one on a child.
  /// This runs only after a scene load.
  /// </summary>
  private void OnLevelWasLoaded()
  {
    foreach (GameObject gameObject in this.goArray)
    {
      if (gameObject.GetComponent<Text>() != null)
        gameObject.GetComponent<Text>().text = Local.getInstance().getText(gameObject.name);
      else
        gameObject.GetComponentInChildren<Text>().text = Local.getInstance().getText(gameObject.name);
    }
  }
}
