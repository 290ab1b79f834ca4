/*
 * Loads the menu scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class init : MonoBehaviour
{
  private void Start()
  {
    SceneManager.LoadScene("menu");
  }

  private void Update()
  {
  }
}
