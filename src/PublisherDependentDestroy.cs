using UnityEngine;

public enum DestroyMode{DestroyOnMatch, KeepOnlyOnThisPlatform};

public class PublisherDependentDestroy:MonoBehaviour{

  public PublisherType en_publisher;
  public DestroyMode en_mode;
  
  void Start(){
    // DestroyOnMatch destroys the object when the publisher matches; KeepOnlyOnThisPlatform
    // destroys it when it does not match.
    if (en_mode == DestroyMode.DestroyOnMatch){
      if (Global.en_publisher == en_publisher)
        Destroy(gameObject);
      
      
    }else if (en_mode == DestroyMode.KeepOnlyOnThisPlatform){
      if (Global.en_publisher != en_publisher)
        Destroy(gameObject);
    }
  }
}
