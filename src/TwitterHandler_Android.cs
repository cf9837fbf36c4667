using UnityEngine;

public class TwitterHandler_Android:MonoBehaviour{
  internal static TwitterHandler_Android Instance= null;
  
  void Awake(){
    Instance= this;
  }
  
  /// <summary>
  /// Shares the last score.
  /// </summary>
  public void BtnTwitter(){
    Application.OpenURL("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString("I collected " + GameMenu.Instance.Score + " treasure chests on my dive! Can you beat me?"));
  }
}
