// Stand-ins for the phone-service plug-ins: JSON settings, the review dialog, AdMob ads, Play Games
// services, Google Play billing and Flurry analytics. There is no phone, network, ad network,
// account or store here: each writes what it was asked to standard output through Debug.Log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
  public static class Json {
    public static bool useSimpleJson;
  }
}

public static class EtceteraAndroid {
  internal static bool b_dialogOpen;

  public static void askForReviewNow(string title, string message, bool isDebug) {
    b_dialogOpen = true;
    Debug.Log("EtceteraAndroid.askForReviewNow: " + title + " - " + message);
  }
}

public static class EtceteraAndroidManager {
  public static event Action askForReviewWillOpenMarketEvent;
  public static event Action askForReviewRemindMeLaterEvent;
  public static event Action askForReviewDontAskAgainEvent;

  /// <summary>The device's side: the player answers the open review dialog with market, later or never.</summary>
  public static void Answer(string answer) {
    if (!EtceteraAndroid.b_dialogOpen) {
      Debug.Log("EtceteraAndroid: no review dialog is open");
      return;
    }
    EtceteraAndroid.b_dialogOpen = false;
    Action handler = answer == "market" ? askForReviewWillOpenMarketEvent : answer == "later" ? askForReviewRemindMeLaterEvent : askForReviewDontAskAgainEvent;
    if (handler != null) handler();
  }
}

public enum AdMobAndroidAd { smartBanner }
public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid {
  public static void init(string publisherId) { Debug.Log("AdMobAndroid.init: " + publisherId); }

  public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) {
    Debug.Log("AdMobAndroid.createBanner: " + adUnitId + " " + type + " " + placement);
  }

  public static void destroyBanner() { Debug.Log("AdMobAndroid.destroyBanner"); }
  public static void requestInterstitial(string adUnitId) { Debug.Log("AdMobAndroid.requestInterstitial: " + adUnitId + " (no ad network: none is loaded)"); }
  public static bool isInterstitialReady() { return false; }
  public static void displayInterstitial() { Debug.Log("AdMobAndroid.displayInterstitial"); }
}

/// <summary>Sign-in succeeds with no account.</summary>
public static class PlayGameServices {
  private static bool b_signedIn;

  public static void authenticate() {
    b_signedIn = true;
    Debug.Log("PlayGameServices.authenticate: signed in");
  }

  public static bool isSignedIn() { return b_signedIn; }
  public static void showLeaderboards() { Debug.Log("PlayGameServices.showLeaderboards"); }
  public static void unlockAchievement(string achievementId) { Debug.Log("PlayGameServices.unlockAchievement: " + achievementId); }
  public static void submitScore(string leaderboardId, long score) { Debug.Log("PlayGameServices.submitScore: " + leaderboardId + " " + score); }
}

/// <summary>Every purchase is answered unpaid.</summary>
public static class GoogleIAB {
  public static void init(string publicKey) { Debug.Log("GoogleIAB.init"); }

  public static void purchaseProduct(string sku) {
    Debug.Log("GoogleIAB.purchaseProduct: " + sku + " refused, unpaid");
    GoogleIABManager.purchaseFailed(sku);
  }
}

public static class GoogleIABManager {
  public static event Action<string> purchaseSucceededEvent;
  public static event Action<string> purchaseFailedEvent;

  /// <summary>The store's answer to a paid purchase of sku. No run calls it; only a test may.</summary>
  public static void purchaseSucceeded(string sku) {
    if (purchaseSucceededEvent != null) purchaseSucceededEvent(sku);
  }

  internal static void purchaseFailed(string sku) {
    if (purchaseFailedEvent != null) purchaseFailedEvent(sku);
  }
}

public static class FlurryAndroid {
  public static void logEvent(string eventName, Dictionary<string, string> parameters = null) {
    Debug.Log("FlurryAndroid.logEvent: " + eventName + (parameters == null ? string.Empty : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
  }
}
