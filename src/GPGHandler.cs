using UnityEngine;

public class GPGHandler:MonoBehaviour{
  internal static GPGHandler Instance= null;
  
  public bool b_authenticated;
  
  // Play Games IDs of achievements 1 to 5 and of the two leaderboards
  public string[] s_achievementIDs= {"achievement_01", "achievement_02", "achievement_03", "achievement_04", "achievement_05"};
  public string s_scoreBoardID= "leaderboard_score";
  public string s_distanceBoardID= "leaderboard_distance";
  
  void Awake(){
    Instance= this;
  }
  
  public void Authenticate(){
    PlayGameServices.authenticate();
    
    b_authenticated= PlayGameServices.isSignedIn();
  }
  
  /// <summary>
  /// Achievements 1 to 3 are the chest badges; they are also kept on the device, where GameOverPanel
  /// looks for them.
  /// </summary>
  public void UnlockAchievement(int ai_ID){
    if (ai_ID <= 3)
      PlayerPrefs.SetInt("Achievement0" + ai_ID + "_earned", 1);
    
    PlayGameServices.unlockAchievement(s_achievementIDs[ai_ID - 1]);
  }
  
  public void ScoreGained(int ai_score){
    PlayGameServices.submitScore(s_scoreBoardID, ai_score);
  }
  
  public void SendDistance(int ai_metres){
    PlayGameServices.submitScore(s_distanceBoardID, ai_metres);
  }
}
