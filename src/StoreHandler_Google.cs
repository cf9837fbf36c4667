using UnityEngine;
using System;

public class StoreHandler_Google:MonoBehaviour{
  internal static StoreHandler_Google Instance= null;
  
  // In order of store product numbers 1 to 6; product 6 removes ads
  public string[] s_productIDs= {"rescues_01", "rescues_02", "rescues_03", "rescues_04", "rescues_05", "no_ads"};
  // Rescues given by products 1 to 5
  public int[] i_rescueAmounts;
  
  private bool b_successfulBuy;
  public bool SuccessfulBuy{get {return b_successfulBuy;}}
  
  void Awake(){
    Instance= this;
  }
  
  void Start(){
    GoogleIAB.init("TODO");
  }
  
  void OnEnable(){
    GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
  }
  
  void OnDisable(){
    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
  }
  
  public void BuyProduct(int num){
    GoogleIAB.purchaseProduct(s_productIDs[num - 1]);
  }
  
  void purchaseSucceededEvent(string as_productID){
    b_successfulBuy= true;
    
    int num= Array.IndexOf(s_productIDs, as_productID) + 1;
    if (num == 6){
      PlayerPrefs.SetInt("NoAds", 1);
      BannerAdHandler.Instance.RemoveBannerAd();
      GameMenu.Instance.RemoveRemoveAdsText();
    }else{
      RescueHandler.Instance.AddRescue(i_rescueAmounts[num - 1]);
    }
    
    GameMenu.Instance.ChangeGUI(GameMenuState.StoreMessage);
  }
  
  void purchaseFailedEvent(string as_productID){
    b_successfulBuy= false;
    
    GameMenu.Instance.ChangeGUI(GameMenuState.StoreMessage);
  }
}
