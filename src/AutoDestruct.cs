/*
 * Polls every 0.1 seconds from enable and destroys this object once its particle system stops
 * being alive.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
	
    private ParticleSystem ps;

    private void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
        InvokeRepeating("CheckActive", 0.1f, 0.1f);
    }

    private void CheckActive()
    {
        if(!ps.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
