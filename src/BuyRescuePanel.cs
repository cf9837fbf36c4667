using UnityEngine;

public class BuyRescuePanel : MonoBehaviour {

    public AudioSource[] as_help;
    private int i_rand;

    /// <summary>
    /// Starts a loop that plays one help clip and schedules the next one a quarter second after it
    /// ends.
    /// </summary>
    private void OnEnable()
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // The int Range excludes its max, so the last clip in as_help is never picked.
        i_rand = Random.Range(0, as_help.Length - 1);
        as_help[i_rand].Play();
        Invoke("PlaySound", as_help[i_rand].clip.length + 0.25f); 
    }

    private void OnDisable()
    {
        as_help[i_rand].Stop();
        CancelInvoke("PlaySound");
    }

}
