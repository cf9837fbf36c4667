// Stand-in for 2D Toolkit's sprite animator: draws nothing, only keeps the clip and whether it plays.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour {
  public string clip = string.Empty;
  public bool playing;
  public bool paused;

  public void Play() { playing = true; }

  public void Play(string name) {
    clip = name;
    playing = true;
  }

  public void Stop() { playing = false; }
  public void Pause() { paused = true; }
  public void Resume() { paused = false; }
}
