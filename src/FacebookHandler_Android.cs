using UnityEngine;

public class FacebookHandler_Android:MonoBehaviour{
  internal static FacebookHandler_Android Instance= null;
  
  void Awake(){
    Instance= this;
  }
  
  /// <summary>
  /// Shares the last score.
  /// </summary>
  public void BtnFacebook(){
    Application.OpenURL("https://www.facebook.com/sharer/sharer.php?quote=" + System.Uri.EscapeDataString("I collected " + GameMenu.Instance.Score + " treasure chests on my dive! Can you beat me?"));
  }
}
