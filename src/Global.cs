/*
 * Holds static settings shared across scripts: the pause flag, the control type and the publisher.
 * StartGame initializes Game; ClearGame resets the menu's score and distance and the track.
 */
using UnityEngine;  // Needed for MonoBehaviour

public enum ControlType {Flappy, Swipe, Joystick}
public enum PublisherType {GooglePlay, Amazon};

public class Global:MonoBehaviour{
  public static bool b_gamePaused= false;
  
  public static bool b_gameCenterAvailable;
  
  public static float f_screenDiameter;

  public static PublisherType en_publisher;

  public static ControlType en_control;
  
  public static void StartGame(){
    Game.Instance.Init();
  }
  
  public static void ClearGame(){
    GameMenu.Instance.Reset();
    
    Game.Instance.ResetTrack();
  }
}
