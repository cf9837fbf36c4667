using UnityEngine;

public class BannerAdHandler:MonoBehaviour{
  internal static BannerAdHandler Instance= null;
  
  void Awake(){
    Instance= this;
  }
  
  // Use this for initialization
  void Start(){
    // Iap is already purchased, don't load any Ads
    if (PlayerPrefs.HasKey("NoAds"))
        return;
        
    AdMobAndroid.init("pub-0000000000000000");

    LoadBannerAd();
  }

  public void LoadBannerAd(){
    // The smart banner is placed at the bottom centre of the screen.
    AdMobAndroid.createBanner("ca-app-pub-0000000000000000/0000000000", AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
  }
  
  public void RemoveBannerAd(){
    AdMobAndroid.destroyBanner();
  }
}
