/*
 * Moves the object to its Android position when enabled, then removes this component.
 */
using UnityEngine;

public class PlatformDependentPosition:MonoBehaviour{
  public Vector3 v_pos_iOS;
  public Vector3 v_pos_Android;  
  
  void OnEnable(){
  
     transform.localPosition= v_pos_Android;
     
     Destroy(gameObject.GetComponent<PlatformDependentPosition>());
  
  }
}
