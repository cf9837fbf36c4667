/*
 * Drives the menu and score flow through one panel manager: ChangeGUI maps a GameMenuState to a
 * panel index, shows that panel and toggles the menu background. Buttons move between the main
 * menu, get-ready, in-game, pause, rescue, store and game-over states, and Global.b_gamePaused and
 * the onGamePaused event tell other scripts whether play is running. Other screens read the score
 * and NewRecord values built here. en_location remembers whether the store was opened from the
 * main menu or during a run, which decides where its end and OK buttons lead. Settings and the
 * best score persist in PlayerPrefs.
 */
using UnityEngine;
using System;

public enum GameMenuState {None, Main, InGame, Pause, GameOver, Options, Rescue, BuyLocationSelect, BuyRescue, StoreMessage, GetReady, GetReady2}
public enum BuyLocation {Main, Ingame}  // Where the buy rescue screen appeared, needed for back button

public class GameMenu:MonoBehaviour{
  // Singleton
  internal static GameMenu Instance= null;
  
  public delegate void Toggler(bool value);
  /// <summary>
  /// Raised with true on pause and false on resume.
  /// </summary>
  public static event Toggler onGamePaused;  // Used by AdsHandler to control video ad audio
  
  /// <summary>
  /// Set to Ingame when a run starts or when the buy screen opens after a death, and to Main by the
  /// main menu buy button.
  /// </summary>
  private BuyLocation en_location;
  public BuyLocation CurrBuyLocation{get{return en_location;}}
  
  /// <summary>
  /// Scratch PlayerPrefs key shared by several methods; each one sets it just before use.
  /// </summary>
  private string key;
  
  // ***** Main Menu Screen
  public Camera cam_level;
  public Transform tr_topCollider;
  public AudioSource as_btnClick;
  
  public UIPanelManager o_panelManager;
  /// <summary>
  /// Panel index chosen by SetState; states without a case leave the previous index in place.
  /// </summary>
  private int i_activeID;
  public GameObject go_menuBG;
  
  private GameMenuState en_state;
  
  public UIToggle o_controlFlappy;
  public UIToggle o_controlJoy;
  public UIToggle o_musicOn;
  public UIToggle o_musicOff;
  public GameObject go_music;
  
  // ***** Game State
  private int i_score;
  private bool b_newRecord;

  public UILabel o_ingameScore;
  public UILabel o_gameOverBestScore;
  public AudioSource as_chestHit;
  
  // *****Rescue State********
  public UILabel o_rescueScore;
  public UILabel o_rescueBest;
  
  public UILabel o_buyRescueScore;
  public UILabel o_buyRescueBest;
  
  public UILabel[] o_prices;  // In order of store product IDs
  public UILabel o_storeScore;
  public UILabel o_storeBest;
  public UILabel o_removeAds;
  
  
  // ******General Methods and Buttons

  void Awake(){
    Instance= this;
    
    // Play stays paused until BtnPlay clears the flag.
    Global.b_gamePaused= true;
    
    key= "BestScore";
    if (!PlayerPrefs.HasKey(key))
      PlayerPrefs.SetInt(key, 0);
      
    key= "BestDistance";
    if (!PlayerPrefs.HasKey(key))
      PlayerPrefs.SetInt(key, 0);
      
    // Ratio of the short screen side to the long one, so it is at most 1 in either orientation.
    float f_ratio;
    if (Screen.width < Screen.height){
      f_ratio= Convert.ToSingle(Screen.width) / Convert.ToSingle(Screen.height);
    }else{
      f_ratio= Convert.ToSingle(Screen.height) / Convert.ToSingle(Screen.width);
    }
      
    // Narrower screens get a larger orthographic size and a higher top collider. For example,
    // 768x1024 gives 0.75 and size 4.72, 640x960 gives about 0.667 and size 5.35, and 1080x1920
    // gives 0.5625 and size 5.77.
    if (f_ratio >= 0.725f){
      cam_level.orthographicSize= 4.72f;
      tr_topCollider.localPosition= new Vector3(0, 4.368845f, 0);
    
    }else if (f_ratio < 0.725f && f_ratio >= 0.65f){
      cam_level.orthographicSize= 5.35f;
      tr_topCollider.localPosition= new Vector3(0, 5f, 0);
      
    }else if (f_ratio < 0.65f){
      cam_level.orthographicSize= 5.77f;
      tr_topCollider.localPosition= new Vector3(0,5.439259f,0);
    }
    
    // Remove remove ads text if it's already purchased
    if (PlayerPrefs.HasKey("NoAds"))
      RemoveRemoveAdsText();
      
  }
  
  void Start(){
    ChangeGUI(GameMenuState.Main);
    // Every price label shows NA at start.
    StoreNotAvailable();
    SetupToggles();
  }
  
  public GameMenuState CurrentGameMenuState {get {return en_state;}}
  
  public void ChangeGUI(GameMenuState aen_state){
    // SetState must run first, because it picks the i_activeID that BringInImmediate uses.
    SetState(aen_state);
    o_panelManager.BringInImmediate(i_activeID);
  }
  
  public void DismissGUI(){
    o_panelManager.DismissImmediate();
    
    en_state= GameMenuState.None;
  }
  
  private void SetState(GameMenuState aen_state){
    switch (aen_state){
    case GameMenuState.Main:
      i_activeID= 0;
    break;
    case GameMenuState.InGame:
      i_activeID= 1;
    break;
    
    case GameMenuState.Pause:
      i_activeID= 2;
    break;
    case GameMenuState.GameOver:
      i_activeID= 3;
    break;
    case GameMenuState.Rescue:
      i_activeID= 4;
    break;
    case GameMenuState.GetReady:
      i_activeID= 5;
    break;
    // The buy screen also refreshes its score and best-score labels each time it opens.
    case GameMenuState.BuyRescue:
    
      i_activeID= 6;
      o_storeScore.text= i_score.ToString();
      key= "BestScore";
      o_storeBest.text= PlayerPrefs.GetInt(key).ToString();
    break;
    case GameMenuState.StoreMessage:
      i_activeID= 7;
    break;
    case GameMenuState.GetReady2:
      i_activeID= 8;
    break;
    case GameMenuState.Options:
      i_activeID= 9;
    break;
    }
    
    // The menu background is hidden in the four states where the level is in view and shown in
    // every other state.
    if (aen_state == GameMenuState.InGame || aen_state == GameMenuState.Pause || aen_state == GameMenuState.GetReady || aen_state == GameMenuState.GetReady2)
      go_menuBG.SetActive(false);
    else
      go_menuBG.SetActive(true);
    
    en_state= aen_state;
  }
  
  private void BtnPlay(){
    as_btnClick.Play();
    
    Game.Instance.ResetTrack();
    Game.Instance.ResetDiver();
    
    // Swipe and Joystick share the second get-ready panel; Flappy uses the first.
    if (Global.en_control == ControlType.Flappy)
      ChangeGUI(GameMenuState.GetReady);
    else if (Global.en_control == ControlType.Swipe)
      ChangeGUI(GameMenuState.GetReady2);
    else if (Global.en_control == ControlType.Joystick)
      ChangeGUI(GameMenuState.GetReady2);
    
    // Play is already unpaused on the get-ready screen, before BtnReallyStartGame starts the game.
    Global.b_gamePaused= false;
  }
  
  private void BtnReallyStartGame(){
    as_btnClick.Play();
    
    // From now on, a death routes the store's end and OK buttons back into the run.
    en_location= BuyLocation.Ingame;
    
    Global.StartGame();
    
    ChangeGUI(GameMenuState.InGame);
    
    Game.Instance.CreateObstacles();
  }
  
  private void BtnOptions(){
    ChangeGUI(GameMenuState.Options);
  }
  
  void Update(){
    // Handle the back key
    if (en_state == GameMenuState.Main){
      // The back key quits only from the main menu; other states ignore it here.
      if (Input.GetKey(KeyCode.Escape))
        Application.Quit();
    }
  }
  
  private void SetupToggles(){
    
    // Control type
    if (!PlayerPrefs.HasKey("ControlType"))
      PlayerPrefs.SetString("ControlType", "flappy");
      
    // Any stored value other than flappy, including an unexpected string, selects the joystick.
    if (PlayerPrefs.GetString("ControlType") == "flappy"){
      o_controlFlappy.value= true;
      o_controlJoy.value= false;
      
      Global.en_control= ControlType.Flappy;
      
    }else{
      o_controlFlappy.value= false;
      o_controlJoy.value= true;
      
      Global.en_control= ControlType.Joystick;
    }
    
    // Background music
    if (!PlayerPrefs.HasKey("Music"))
      PlayerPrefs.SetString("Music", "on");
      
    // Music defaults to on; any other stored value turns the music object off.
    if (PlayerPrefs.GetString("Music") == "on"){
      o_musicOn.value= true;
      o_musicOff.value= false;
      
      go_music.SetActive(true);
      go_music.GetComponent<AudioSource>().Play();
        
    }else{
      o_musicOn.value= false;
      o_musicOff.value= true;
  
      go_music.SetActive(false);
    }
  }
  
  public void OnFlappyControlSelected(){
    Global.en_control= ControlType.Flappy;
    
    PlayerPrefs.SetString("ControlType", "flappy");
  }
  
  public void OnJoyControlSelected(){
    Global.en_control= ControlType.Joystick;
    
    PlayerPrefs.SetString("ControlType", "joystick");
  }
  
  public void OnMusicOnSelected(){
    PlayerPrefs.SetString("Music", "on");
    
    go_music.SetActive(true);
    go_music.GetComponent<AudioSource>().Play();
  }
  
  public void OnMusicOffSelected(){
    PlayerPrefs.SetString("Music", "off");
    
    go_music.SetActive(false);
    go_music.GetComponent<AudioSource>().Pause();
  }
  
  public int Score{get {return i_score;}}
  public bool NewRecord {get {return b_newRecord;}}
  
  private void BtnPauseGame(){
    as_btnClick.Play();
    
    Game.Instance.tr_joystickParent.gameObject.SetActive(false);
    
    Global.b_gamePaused= true;
    
    // Listeners get true here and false from BtnResumeGame.
    if (onGamePaused != null) onGamePaused(true);
    
    ChangeGUI(GameMenuState.Pause);
  }
  
  // ***** General Game Methods
  
  public void DiverDead(){
    // After a two-second delay the player sees the rescue screen if a rescue is left, otherwise
    // the buy screen.
    if (RescueHandler.Instance.RescueAmount > 0){
      Invoke("ShowRescue", 2f);
    }else
      Invoke("ShowBuyMoreRescue", 2f);
  }

  private void SetupScores(){
    key= "BestScore";
    int bestScore= PlayerPrefs.GetInt(key);
    
    b_newRecord= false;
    // The test is strictly greater, so tying the best score is not a new record. The game-over
    // screen reads NewRecord after this.
    if (i_score > bestScore){
      b_newRecord= true;
      bestScore= i_score;
      PlayerPrefs.SetInt(key, i_score);
    }
    
    // Send high score
    GPGHandler.Instance.ScoreGained(i_score);
    
    // Report distance
    GPGHandler.Instance.SendDistance(Mathf.RoundToInt(Game.Instance.CurrDistance));
      
    // Shows the updated best, so after a record it equals the new score.
    o_gameOverBestScore.text= bestScore.ToString();
  }
  private void ShowGameOver(){
    ChangeGUI(GameMenuState.GameOver);
  }
  private void ShowRescue(){
    o_rescueScore.text= i_score.ToString();
    key= "BestScore";
    o_rescueBest.text= PlayerPrefs.GetInt(key).ToString();
    ChangeGUI(GameMenuState.Rescue);
  }
  private void ShowBuyMoreRescue(){
    o_buyRescueScore.text= i_score.ToString();
    key= "BestScore";
    o_buyRescueBest.text= PlayerPrefs.GetInt(key).ToString();
    
    en_location= BuyLocation.Ingame;
    
    ChangeGUI(GameMenuState.BuyRescue);
  }
  
  // Called from Game, when a chest is collected
  public void ChestCollected(){
    i_score++;
    o_ingameScore.text= i_score.ToString();
    as_chestHit.Play();
  }
  
  /// <summary>
  /// Clears the run score and distance; Global.ClearGame calls this together with a track reset.
  /// </summary>
  public void Reset(){
    i_score= 0;
    o_ingameScore.text= "0";
    
    Game.Instance.CurrDistance= 0;
  }
  
  public void BtnEndGame(){
    as_btnClick.Play();
    
    // From a run, the scores are saved and the game-over screen is shown; from the main menu
    // store, the player just returns to the main menu.
    if (en_location == BuyLocation.Ingame){
      SetupScores();
      ShowGameOver();
    }else{
      ChangeGUI(GameMenuState.Main);
    }
  }
  private void BtnRescueUsed(){
    as_btnClick.Play();
  
    // Consumes one rescue and revives the diver before play continues in the in-game state.
    RescueHandler.Instance.UseRescue();
    
    Game.Instance.DiverSaved();
    
    ChangeGUI(GameMenuState.InGame);
  }
  private void BtnResumeGame(){
    as_btnClick.Play();
    
    ChangeGUI(GameMenuState.InGame);
    
    Global.b_gamePaused= false;
    
    if (onGamePaused != null) onGamePaused(false);
  }
  private void BtnQuitGame(){
    as_btnClick.Play();
  
    ChangeGUI(GameMenuState.Main);
  }
  
  // *****BuyScreen for Rescues
  
  public void StoreNotAvailable(){
    // Marks every price label NA; an empty array leaves nothing to change.
    for (int i = 0; i < o_prices.Length; i++){
      o_prices[i].text= "NA";
    }
  }
  
  private void BtnMainMenuBuy(){
    as_btnClick.Play();
    
    en_location= BuyLocation.Main;
    
    ChangeGUI(GameMenuState.BuyRescue);
  }
  
  private void BtnBuyProduct01(){
    BuyProduct(1);
  }
  private void BtnBuyProduct02(){
    BuyProduct(2);
  }
  private void BtnBuyProduct03(){
    BuyProduct(3);
  }
  private void BtnBuyProduct04(){
    BuyProduct(4);
  }
  private void BtnBuyProduct05(){
    BuyProduct(5);
  }
  private void BtnBuyProduct06(){  // No ads
    BuyProduct(6);
  }
  
  /// <summary>
  /// Numbers passed in run from 1 to 6, so they are 1-based, unlike indexes into the o_prices
  /// array.
  /// </summary>
  private void BuyProduct(int num){
      StoreHandler_Google.Instance.BuyProduct(num);
  }
  
  private void BtnStoreMessageOk(){
    as_btnClick.Play();
    
    // During a run, a successful purchase spends a rescue at once and continues play; any other
    // result ends the run and shows the scores.
    if (en_location == BuyLocation.Ingame){
      if (StoreHandler_Google.Instance.SuccessfulBuy){
        BtnRescueUsed();
      }else{
        BtnEndGame();  // Otherwise the game is never-ending
      }
    }else{
      ChangeGUI(GameMenuState.BuyRescue);
    }
  }
  
  // ***** GameOver Methods
  private void BtnFacebookShare(){
    as_btnClick.Play();
    
    FacebookHandler_Android.Instance.BtnFacebook();
  }
  
  private void BtnWriteMail(){
    as_btnClick.Play();
    
    MailHandler_Android.Instance.BtnMail();
  }
  
  private void BtnTweet(){
    as_btnClick.Play();
    
    TwitterHandler_Android.Instance.BtnTwitter();
  }
  
  public void BtnGameCenter(){
    as_btnClick.Play();
    
    // An unauthenticated tap starts sign-in instead of opening the leaderboards, so a second tap
    // is needed afterwards.
    if (GPGHandler.Instance.b_authenticated){
      PlayGameServices.showLeaderboards();
    }else{
      GPGHandler.Instance.Authenticate();
    }
  }
  
  public void RemoveRemoveAdsText(){
    // Called from Awake when NoAds is stored, so the label is blanked on every launch after the
    // purchase.
    o_removeAds.text= String.Empty;
  }
}
