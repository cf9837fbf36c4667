using UnityEngine;

public class MailHandler_Android:MonoBehaviour{
  internal static MailHandler_Android Instance= null;
  
  void Awake(){
    Instance= this;
  }
  
  /// <summary>
  /// Shares the last score.
  /// </summary>
  public void BtnMail(){
    Application.OpenURL("mailto:?subject=My%20dive&body=" + System.Uri.EscapeDataString("I collected " + GameMenu.Instance.Score + " treasure chests on my dive! Can you beat me?"));
  }
}
