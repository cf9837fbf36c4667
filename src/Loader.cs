using UnityEngine;
using Prime31;

public class Loader : MonoBehaviour{
  public GameObject go_DMad;     // For Google Play build only
  
  private bool b_adLeft;
  
  /// <summary>
  /// Set in Awake so PublisherDependent scripts in later scenes see the publisher.
  /// </summary>
  void Awake(){
    Global.en_publisher= PublisherType.GooglePlay;
  }

  // This script is residing in the first screen which loads slowly, this is the reason everything is called from Start
  void Start(){
    // For better performance
    Json.useSimpleJson= true;

    b_adLeft= false;
    
    Invoke("Proceed", 0.25f);
  }
  
  public void BtnContinue(){
    go_DMad.SetActive(false);
    
    Invoke("Proceed", 0.25f);
  }
  
  private void Proceed(){
    Application.LoadLevel(1);
  }
  
  public void BtnGotoStore(){
    go_DMad.SetActive(false);
    b_adLeft= true;

    Application.OpenURL("TODO");
  }
  
  /// <summary>
  /// Loads the next scene when the player returns after leaving for the store.
  /// </summary>
  private void OnApplicationPause(bool paused){
    if (!paused && b_adLeft){
      Invoke("Proceed", 0.25f);
    }
  }
}
