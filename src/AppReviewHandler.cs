/*
 * Decides when to ask for an app review and keeps the answer in PlayerPrefs. ShowReviewDialog,
 * called from outside, must pass three gates: the current version has no nonzero
 * VersionRated_<version> flag, the score is at least i_targetScore, and the RateCount counter
 * reaches i_checks. The plugin's review events then write the version flag, so later calls for
 * that version return early.
 */
using UnityEngine;

public class AppReviewHandler:MonoBehaviour{
  internal static AppReviewHandler Instance= null;

  // Set only once!!!!!
  public string s_bundleVersion= "1.0";

  /// <summary>
  /// Number of qualifying calls per dialog: with 5, the fifth qualifying call shows the dialog and
  /// resets the counter to 0.
  /// </summary>
  public int i_checks= 5;
  
  public int i_targetScore= 8;
  
  // private
  private string s_title= string.Empty;
  private string s_message= string.Empty;
  private string key;
  
  void Awake(){
    Instance= this;
  }
  
  void Start(){
    key= "RateCount";
    if (!PlayerPrefs.HasKey(key))
      PlayerPrefs.SetInt(key, 0);
      
    // A version with no flag yet starts fresh: its flag is created as 0 and RateCount is reset, so
    // counts from an older version don't carry over.
    key= "VersionRated_" + s_bundleVersion;
    if (!PlayerPrefs.HasKey(key)){
      PlayerPrefs.SetInt(key, 0);
      
      key= "RateCount";
      PlayerPrefs.SetInt(key, 0);
    }
  }
  
  public void ShowReviewDialog(){
    // If the currect version was successfully rated, return
    key= "VersionRated_" + s_bundleVersion;
    // Any nonzero flag stops further prompts for this version: 1 after opening the store, 2 after
    // don't ask again.
    if (PlayerPrefs.GetInt(key) != 0)
      return;
    
    // If target score wasn't reached
    if (GameMenu.Instance.Score < i_targetScore)
      return;
    
    // ******Counter*******
    key= "RateCount";
    int i_count= PlayerPrefs.GetInt(key) + 1;
    PlayerPrefs.SetInt(key, i_count);
    if (i_count >= i_checks)
      PlayerPrefs.SetInt(key, 0);
    else
      return;

    ShowDialog();
  }
  
  void OnEnable(){
    // Listens to all the events.  All event listeners MUST be removed before this object is disposed!
    EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
    EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
    EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;
  }

  void OnDisable(){
    // Remove all the event handlers
    EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
    EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
    EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
  }
  
  private void ShowDialog(){
    s_title= "Rate App";
    s_message= "I hope you like Divemaster - Treasure Mania! We are indies, and we have spent siginificant amount of time to develop it. Please help us and rate it in the Google Play Store! Thank you! Sam";
  
    EtceteraAndroid.askForReviewNow(s_title, s_message, false);
  }

  // *********** Action Methods
  void askForReviewWillOpenMarketEvent(){
    Debug.Log("AR -- open market");
    
    key= "VersionRated_" + s_bundleVersion;
    PlayerPrefs.SetInt(key, 1);
  }


  /// <summary>
  /// The flag stays at 0, so the counter keeps running and the dialog can come back.
  /// </summary>
  void askForReviewRemindMeLaterEvent(){
    Debug.Log("AR -- remind later");
    
  }


  void askForReviewDontAskAgainEvent(){
    Debug.Log("AR -- don't ask again");
    
    // User rated, don't ask
    key= "VersionRated_" + s_bundleVersion;
    PlayerPrefs.SetInt(key, 2);
  }

}
