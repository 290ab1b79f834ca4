/*
 * After each scene load, sets every listed object's text, or its first child Text, to the
 * localized string keyed by the object's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationUI : MonoBehaviour
{
  public GameObject[] goArray;

  private void OnLevelWasLoaded()
  {
    foreach (GameObject go in this.goArray)
    {
      if (go.GetComponent<Text>() != null)
        go.GetComponent<Text>().text = Local.getInstance().getText(go.name);
      else
        go.GetComponentInChildren<Text>().text = Local.getInstance().getText(go.name);
    }
  }
}
