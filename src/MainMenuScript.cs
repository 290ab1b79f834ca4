/*
 * Main menu: shows a logo chosen by language and tells whether today falls in a period or how many
 * days remain until the next one. It also edits the stored cycle start date through a day picker.
 * openDayPiker loads the stored date into dmyn, minus and plus move it by a day, month or year,
 * and saveButton writes it back and opens the preferences scene.
 */
using ChartboostSDK;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
  public GameObject startDayPiker;
  public GameObject[] LogoText;
  public Text[] DMY;
  public int[] DMYCount;
  private System.DateTime dmyn;
  public Text[] periodtext;

  private void Start()
  {
    if (Local.getInstance().getcurrentlanguage() == "ru")
      this.LogoText[0].SetActive(true);
    else
      this.LogoText[1].SetActive(true);
    int period = PlayerPrefs.GetInt("counter0", 4);
    int continuance = PlayerPrefs.GetInt("counter1", 28);
    System.DateTime startdate = new System.DateTime(PlayerPrefs.GetInt("Y", System.DateTime.Now.Year), PlayerPrefs.GetInt("M", System.DateTime.Now.Month), PlayerPrefs.GetInt("D", System.DateTime.Now.Day));
    System.DateTime now = System.DateTime.Now;
    // Whole days since the start, modulo the cycle: with a cycle of 28 and a period of 4, 30 days
    // gives 2, which is inside the period, while 10 days gives 10, so 18 is appended.
    int cycleday = (now - startdate).Days % continuance;
    if (cycleday >= 0 && cycleday < period)
    {
      this.periodtext[0].gameObject.SetActive(true);
    }
    else
    {
      this.periodtext[1].gameObject.SetActive(true);
      this.periodtext[1].text += " " + (continuance - cycleday);
    }
  }

  private void Update()
  {
  }

  public void saveButton()
  {
    // dmyn is only filled by openDayPiker, so the picker has to be opened before saving.
    PlayerPrefs.SetInt("D", this.dmyn.Day);
    PlayerPrefs.SetInt("M", this.dmyn.Month);
    PlayerPrefs.SetInt("Y", this.dmyn.Year);
    BgScript.i.UpdateNotification();
    SceneManager.LoadScene("preference");
  }

  public void closeDayPiker()
  {
    this.startDayPiker.SetActive(false);
  }

  public void openDayPiker()
  {
    this.startDayPiker.SetActive(true);
    this.dmyn = new System.DateTime(PlayerPrefs.GetInt("Y", System.DateTime.Now.Year), PlayerPrefs.GetInt("M", System.DateTime.Now.Month), PlayerPrefs.GetInt("D", System.DateTime.Now.Day));
    this.updatedatetext();
  }

  public void minus(int type)
  {
    if (type == 0)
      this.dmyn = this.dmyn.AddDays(-1.0);
    if (type == 1)
      this.dmyn = this.dmyn.AddMonths(-1);
    if (type == 2)
      this.dmyn = this.dmyn.AddYears(-1);
    this.updatedatetext();
  }

  public void plus(int type)
  {
    System.DateTime previous = this.dmyn;
    if (type == 0)
      this.dmyn = this.dmyn.AddDays(1.0);
    if (type == 1)
      this.dmyn = this.dmyn.AddMonths(1);
    if (type == 2)
      this.dmyn = this.dmyn.AddYears(1);
    // A step that passes the current moment is undone, so the start date cannot be set in the
    // future; minus has no such limit.
    if (this.dmyn > System.DateTime.Now)
    {
      this.dmyn = previous;
    }
    else
    {
      this.updatedatetext();
    }
  }

  public void updatedatetext()
  {
    this.DMY[0].text = this.dmyn.Day.ToString("D2");
    this.DMY[1].text = this.dmyn.Month.ToString("D2");
    this.DMY[2].text = this.dmyn.Year.ToString().Substring(2);
  }

  public void facebook()
  {
    Application.OpenURL("https://www.facebook.com/sample.studio");
  }

  public void MoreGames()
  {
    Chartboost.showMoreApps(CBLocation.Default);
  }
}
