/*
 * Bobs the object up and down around its start position and rocks it about the z axis, on a fixed
 * 0.03 s timer. With default values, the bob period is about two seconds and the tilt stays within
 * plus or minus 10 degrees.
 */
using UnityEngine;

public class Mover : MonoBehaviour{

  public float f_moveSpeed= 1f;
  public float f_moveAmplitude= 0.1f;
  
  public float f_rotateSpeed= 1.5f;
  public float f_rotateAmplitude= 10f;

  // Instanced components
  private float f_time;
  private Transform tr_this;
  private Vector3 v_startPos;
  
  void Awake(){
    // Instance objects
    tr_this= transform;
  }
  
  void Start(){
    v_startPos= tr_this.localPosition;
    
    InvokeRepeating("Actor", 0.03f, 0.03f);
  }

  private void Actor(){
  
    // *****Update timer
    f_time+= 0.03f;

    // *****Move object
    tr_this.localPosition= v_startPos + new Vector3(0, Mathf.Sin(3.14f * f_time * f_moveSpeed), 0) * f_moveAmplitude;
    
    // *****Rotate object
    tr_this.eulerAngles= new Vector3(0, 0, Mathf.Sin(f_rotateSpeed * f_time)) * f_rotateAmplitude;
  }
}
