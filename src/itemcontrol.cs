/*
 * Calendar day cell: shows and colors its day, adds permanent marks and up to two removable ones
 * in slots 0 and 1, and reports clicks with its day.
 */
using UnityEngine;
using UnityEngine.UI;

public class itemcontrol : MonoBehaviour
{
  public int day;
  public Text text;
  public calendar scrpt;
  public GameObject[] enableobj;

  private void Awake()
  {
    // Awake reads day once, so its value must already be on the object when it wakes.
    this.text.text = this.day.ToString();
    this.enableobj = new GameObject[2];
  }

  public void SetColor(Color32 cl)
  {
    this.text.color = cl;
  }

  public void Settype(GameObject go)
  {
    GameObject mark = Object.Instantiate<GameObject>(go);
    mark.transform.SetParent(this.gameObject.transform, true);
    mark.transform.position = this.gameObject.transform.position;
  }

  public void Enable(GameObject go, int i)
  {
    this.enableobj[i] = Object.Instantiate<GameObject>(go);
    this.enableobj[i].transform.SetParent(this.gameObject.transform, true);
    this.enableobj[i].transform.position = this.gameObject.transform.position;
  }

  public void Disale(int i)
  {
    Object.Destroy(this.enableobj[i]);
  }

  public void OnClick()
  {
    this.scrpt.ItemClick(this.day);
  }
}
