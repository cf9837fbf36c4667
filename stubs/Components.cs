// Stand-in for the Unity engine's camera, audio, particle, curve and collider types (UnityEngine):
// no rendering, sound or physics, only the state the scripts set and read.
using System.Linq;

namespace UnityEngine {

public class Camera : Behaviour {
  public float orthographicSize = 5f;
}

public class Collider : Component {
}

public class AudioClip : Object {
  public float length = 1f;
}

public class AudioSource : Behaviour {
  public AudioClip clip = new AudioClip();
  public bool isPlaying { get; private set; }
  public void Play() { isPlaying = true; }
  public void Pause() { isPlaying = false; }
  public void Stop() { isPlaying = false; }
}

/// <summary>Alive for duration seconds after Play; with playOnAwake it starts when its object wakes.</summary>
public class ParticleSystem : Component {
  public bool playOnAwake;
  public float duration = 1f;
  public bool isPlaying { get; private set; }
  private float f_end;

  private void Awake() {
    if (playOnAwake) Play();
  }

  public void Play() {
    isPlaying = true;
    f_end = Time.time + duration;
  }

  public void Pause() { isPlaying = false; }
  public void Stop() { isPlaying = false; }
  public bool IsAlive() { return isPlaying && Time.time < f_end; }
}

public struct Keyframe {
  public float time, value;
  public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

/// <summary>Straight lines between the keys, held flat beyond the first and last.</summary>
public class AnimationCurve {
  private readonly Keyframe[] keys;
  public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

  public float Evaluate(float time) {
    if (time <= keys[0].time) return keys[0].value;
    for (int i = 1; i < keys.Length; i++) {
      if (time <= keys[i].time) {
        return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
      }
    }
    return keys[keys.Length - 1].value;
  }
}
}
