using UnityEngine;
using System.Collections.Generic;

public class FlurryHandler:MonoBehaviour{
  internal static FlurryHandler Instance= null;
  
  void Awake(){
    Instance= this;
  }
  
  public void DiedAtObstacle(string as_obstacle){
    FlurryAndroid.logEvent("DiedAtObstacle", new Dictionary<string, string>{{"Obstacle", as_obstacle}});
  }
  
  public void GameEnd(){
    FlurryAndroid.logEvent("GameEnd");
  }
}
