/*
 * Persistent navigator that loads each app scene and counts the switches, so that an interstitial
 * ad is shown every fifth time. Start registers the singleton, loads the menu, keeps this object
 * across scene loads and asks Chartboost to cache an ad.
 */
using ChartboostSDK;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BgScript : MonoBehaviour
{
  public Button backbutton;
  public Text asdsadasdasd;
  private int bigbanner;
  private static BgScript _instance;

  public static BgScript i
  {
    get
    {
      return BgScript._instance;
    }
  }

  private void Start()
  {
    BgScript._instance = this;
    SceneManager.LoadScene("menu");
    UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    CBExternal.cacheInterstitial(CBLocation.Default);
    Chartboost.didCacheInterstitial += this.OnCache;
  }

  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.Escape))
      return;
    this.menuButton();
  }

  public void menuButton()
  {
    SceneManager.LoadScene("menu");
    this.trybigbanner();
  }

  public void calendarButton()
  {
    SceneManager.LoadScene("calendar");
    this.trybigbanner();
  }

  public void prefButton()
  {
    SceneManager.LoadScene("preference");
    this.trybigbanner();
  }

  public void noteButton()
  {
    SceneManager.LoadScene("note");
    this.trybigbanner();
  }

  public void logButton()
  {
    SceneManager.LoadScene("log");
    this.trybigbanner();
  }

  public void UpdateNotification()
  {
  }

  private void OnCache(CBLocation loc)
  {
    UnityEngine.Debug.Log("OnCache CB: " + loc);
  }

  public void trybigbanner()
  {
    // The count lives only in memory and starts at zero each launch: calls 1 to 4 show nothing,
    // call 5 shows an ad, then calls 10, 15 and so on.
    ++this.bigbanner;
    if (this.bigbanner % 5 != 0)
      return;
    // The banner preference alternates the networks, AdMob first by default: call 5 shows AdMob
    // and stores 0, and call 10 shows Chartboost and stores 1.
    if (PlayerPrefs.GetInt("banner", 1) == 1)
    {
      AdmobVNTIS_Interstitial._showInterstitial();
      PlayerPrefs.SetInt("banner", 0);
    }
    else
    {
      CBExternal.showInterstitial(CBLocation.Default);
      PlayerPrefs.SetInt("banner", 1);
    }
  }
}
