/*
 * Shows and hides the legend panel by activating or deactivating it.
 */
using UnityEngine;

public class legendScript : MonoBehaviour
{
  public GameObject Legend;

  public void Show()
  {
    this.Legend.SetActive(true);
  }

  public void Hide()
  {
    this.Legend.SetActive(false);
  }
}
