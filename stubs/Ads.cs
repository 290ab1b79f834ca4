// Stand-ins for the Chartboost and AdMob ad networks, which cannot run here: plain replacements
// with only the members that src/ uses. They show no ad; each prints one line saying what it would show.
using System;
using UnityEngine;

namespace ChartboostSDK
{
  public enum CBLocation { Default }

  public static class CBExternal
  {
    public static void cacheInterstitial(CBLocation location) => Debug.Log("Chartboost: would cache an interstitial at " + location);
    public static void showInterstitial(CBLocation location) => Debug.Log("Chartboost: would show an interstitial at " + location);
  }

  public static class Chartboost
  {
    /// <summary>Never raised: the stand-in caches nothing.</summary>
    public static event Action<CBLocation> didCacheInterstitial;
    public static void showMoreApps(CBLocation location) => Debug.Log("Chartboost: would show more apps at " + location);
  }
}

public static class AdmobVNTIS_Interstitial
{
  public static void _showInterstitial() => Debug.Log("AdMob: would show an interstitial");
}
