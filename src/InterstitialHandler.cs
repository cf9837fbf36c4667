using UnityEngine;

public class InterstitialHandler:MonoBehaviour{
  internal static InterstitialHandler Instance= null;
  
  public string s_adUnitID= "ca-app-pub-0000000000000000/0000000001";
  
  void Awake(){
    Instance= this;
  }
  
  void Start(){
    // Iap is already purchased, don't load any Ads
    if (PlayerPrefs.HasKey("NoAds"))
      return;
    
    AdMobAndroid.requestInterstitial(s_adUnitID);
  }
  
  /// <summary>
  /// Shows a loaded interstitial and loads the next one; false when none is loaded or ads were bought
  /// off.
  /// </summary>
  public bool ShowInterstitial(){
    if (PlayerPrefs.HasKey("NoAds") || !AdMobAndroid.isInterstitialReady())
      return false;
    
    AdMobAndroid.displayInterstitial();
    AdMobAndroid.requestInterstitial(s_adUnitID);
    return true;
  }
}
