/*
 * Destroys this object on Awake when en_platform is Android; All or any other value leaves it in
 * place.
 */
using UnityEngine;

public class DestroyAsset : MonoBehaviour {

	public RunPlatform en_platform;

    private void Awake()
    {
        if(en_platform != RunPlatform.All)
        {
			if(en_platform == RunPlatform.Android) {
				Destroy(this.gameObject);
			}
        }
    } 

}
