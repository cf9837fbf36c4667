using UnityEngine;

/// <summary>
/// Keeps the rescues in PlayerPrefs, so bought and earned rescues last between games.
/// </summary>
public class RescueHandler:MonoBehaviour{
  internal static RescueHandler Instance= null;
  
  private string key= "Rescues";
  
  void Awake(){
    Instance= this;
  }
  
  public int RescueAmount{get {return PlayerPrefs.GetInt(key);}}
  
  public void AddRescue(int ai_amount){
    PlayerPrefs.SetInt(key, RescueAmount + ai_amount);
  }
  
  public void UseRescue(){
    if (RescueAmount > 0)
      PlayerPrefs.SetInt(key, RescueAmount - 1);
  }
}
