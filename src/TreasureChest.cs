using UnityEngine;

public class TreasureChest:MonoBehaviour{
  
  /// <summary>
  /// Hides the chest, so its collider can't be touched again; Game still scrolls and removes it.
  /// </summary>
  public void Collected(){
    gameObject.SetActive(false);
  }
}
