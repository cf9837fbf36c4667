/*
 * Plays a random help clip on enable, then schedules the next pick 0.25 seconds after that clip
 * ends; disabling stops the last picked clip and cancels the pending call.
 */
using UnityEngine;

public class BuyRescuePanel : MonoBehaviour {

    public AudioSource[] as_help;
    private int i_rand;

    private void OnEnable()
    {
        PlaySound();
    }

    private void PlaySound()
    {
        i_rand = Random.Range(0, as_help.Length);
        as_help[i_rand].Play();
        Invoke("PlaySound", as_help[i_rand].clip.length + 0.25f); 
    }

    private void OnDisable()
    {
        as_help[i_rand].Stop();
        CancelInvoke("PlaySound");
    }

}
