/*
 * Preferences screen: shows and edits the period length, the cycle length and a third counter,
 * stored as counter0 to counter2, along with a toggle flag, the language and the style. Each
 * counter is parsed back from its displayed text, so the label holds the working value. Changes to
 * counter2 also call BgScript.UpdateNotification.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreferenceScript : MonoBehaviour
{
  public Dictionary<string, string> d_text = new Dictionary<string, string>();
  public Text[] counterstext;
  private int[] counters;
  public Toggle[] langTouggle;
  public Toggle ovultogle;

  private void Start()
  {
    this.counters = new int[this.counterstext.Length];
    this.ovultogle.isOn = System.Convert.ToBoolean(PlayerPrefs.GetInt("ovul", 1));
    this.counterstext[0].text = PlayerPrefs.GetInt("counter0", 4).ToString();
    this.counterstext[1].text = PlayerPrefs.GetInt("counter1", 28).ToString();
    this.counterstext[2].text = PlayerPrefs.GetInt("counter2", 3).ToString();
    if (Local.getInstance().getcurrentlanguage() == "ru")
      this.langTouggle[1].isOn = true;
    else
      this.langTouggle[0].isOn = true;
  }

  public void minus(int type)
  {
    int num = System.Convert.ToInt32(this.counterstext[type].text);
    // The value cannot go below zero, nor the cycle length below one, since the menu, the calendar
    // and the log divide by it and step by it; it is still written back when at that floor.
    if (num > (type == 1 ? 1 : 0))
      this.counterstext[type].text = (--num).ToString();
    PlayerPrefs.SetInt("counter" + type, num);
    if (type != 2)
      return;
    BgScript.i.UpdateNotification();
  }

  public void plus(int type)
  {
    int num = System.Convert.ToInt32(this.counterstext[type].text);
    this.counterstext[type].text = (++num).ToString();
    PlayerPrefs.SetInt("counter" + type, num);
    if (type != 2)
      return;
    BgScript.i.UpdateNotification();
  }

  public void lngTg(string k)
  {
    // Returning for the current language keeps a repeat call from saving and reloading again; a
    // change reinitializes Local and reloads the scene so its texts are looked up anew.
    if (Local.getInstance().getcurrentlanguage() == k)
      return;
    PlayerPrefs.SetString("Language", k);
    Local.getInstance().initLocal();
    SceneManager.LoadScene("preference");
  }

  private void Update()
  {
  }

  public void OvulPrefChange()
  {
    // Convert.ToInt16 turns the toggle into 1 or 0, matching the default of 1 read in Start.
    PlayerPrefs.SetInt("ovul", System.Convert.ToInt16(this.ovultogle.isOn));
  }

  public void styleButton(int style)
  {
    PlayerPrefs.SetInt("Style", style);
    SceneManager.LoadScene("preference");
  }
}
