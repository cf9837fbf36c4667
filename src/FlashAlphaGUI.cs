/*
 * Fades a UILabel's alpha along alphaCurve over f_duration seconds from each enable, then
 * deactivates its own object.
 */
using UnityEngine;

public class FlashAlphaGUI : MonoBehaviour {

    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
    public float f_duration = 3.0f;
    
    private float f_currTime;

    // Data
    UILabel o_label;

    // Unity Event Functions
    void OnEnable() {
        if(o_label == null) {
            o_label = GetComponent<UILabel>();
        }

        f_currTime = 0.0f;
    }

    void Update() {
        f_currTime += Time.deltaTime;

        if(f_currTime >= f_duration) {
            gameObject.SetActive(false);
        }
        else {
            // Time is normalised to 0..1 before sampling: with the default 3 seconds, 1.5 seconds
            // in samples the curve at 0.5.
            o_label.alpha = alphaCurve.Evaluate(f_currTime/f_duration);
        }
    }
}
