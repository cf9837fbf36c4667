/*
 * Animates the game-over screen each time it is enabled. OnEnable counts the game toward a
 * lifetime total and lights chest icons for achievements already earned. It then starts timed
 * callbacks: a shrinking headline, a score count-up, a star burst, chest awards, a distance
 * count-up that may save a new best, and finally Ready, which shows the buttons and either an
 * interstitial or the review prompt. OnDisable cancels several of these and hides what they
 * showed.
 */
using UnityEngine;
using System.Collections;

public class GameOverPanel : MonoBehaviour{
  
  // ******** Score ************
  public UILabel o_gameOverScore;
  private float f_scoreTimer;
  
  // ******** Chests ************
  public UISprite[] o_chests;
  public Color c_off;
  /// <summary>
  /// c_off marks chests not yet earned and c_on marks earned ones.
  /// </summary>
  public Color c_on;
  
  public GameObject go_mainBtn;
  public GameObject go_continueBtn;
  
  public UILabel o_gameOverDist;
  public UILabel o_gameOverBestDist;
  private int i_distHelper;
  private int i_prevBestDist;
  private float f_distTimer;
  
  public GameObject[] go_gameEndTexts;
  private Transform tr_currText;
  private float f_textTimer;
  
  public GameObject go_winStarsGenerator;
  
  public AudioSource as_win;
  public AudioSource as_badge;
  public AudioSource as_minimum;
  public AudioSource as_gameOver;
  
  private string key;
  private int i_allGames;
  
  void OnEnable(){
    key= "AllGames";
    if (!PlayerPrefs.HasKey(key))
      PlayerPrefs.SetInt(key, 0);
    
    i_allGames= PlayerPrefs.GetInt(key);
    // The counter stops at 1000, so the achievement is unlocked once, on exactly the thousandth
    // game.
    if (i_allGames < 1000){
      i_allGames++;
      PlayerPrefs.SetInt(key, i_allGames);
      
      if (i_allGames == 1000)
        GPGHandler.Instance.UnlockAchievement(4);
    }
    
    o_gameOverScore.text= "0";
    
    o_chests[0].color= c_off;
    o_chests[1].color= c_off;
    o_chests[2].color= c_off;
    if (IsAchievementUnlocked(1))
      o_chests[0].color= c_on;
    if (IsAchievementUnlocked(2))
      o_chests[1].color= c_on;
    if (IsAchievementUnlocked(3))
      o_chests[2].color= c_on;
    
    // *****Dancing score text if score > 0
    if (GameMenu.Instance.Score > 0){
      
      // Slot 0 is the zero-score text and slot 5 the record text. Random.Range(1,5) picks from
      // slots 1 to 4, since its upper bound is excluded.
      if (GameMenu.Instance.NewRecord)
        tr_currText= go_gameEndTexts[5].transform;
      else
        tr_currText= go_gameEndTexts[Random.Range(1,5)].transform;
        
      f_textTimer= 0.5f;
      
      InvokeRepeating("DisplayText", 0.5f, 0.03f);
    
      f_scoreTimer= 0;
      InvokeRepeating("CountPoints", 0.03f, 0.03f);
  
      Invoke("StartGenerator", 0.5f);
      
      // Award chests
      if (GameMenu.Instance.Score >= 25)
        StartCoroutine(DisplayChests());
        
      // Show buttons delayed
      Invoke("Ready", 1.5f);
    }else{
      tr_currText= go_gameEndTexts[0].transform;
      
      f_textTimer= 0.5f;
      
      InvokeRepeating("DisplayText", 0.03f, 0.03f);
      
      as_gameOver.Play();
      
      Invoke("Ready", 0.5f);
    }
    
    // The previous best is captured before counting, so CountDist compares against the old record
    // while it may overwrite it.
    i_prevBestDist= PlayerPrefs.GetInt("BestDistance");
    o_gameOverBestDist.text= i_prevBestDist.ToString();
    o_gameOverDist.text= "0";
    f_distTimer= 0;
    InvokeRepeating("CountDist", 0.5f, 0.03f);
    
    FlurryHandler.Instance.GameEnd();
  }
  
  /// <summary>
  /// Fires 1.5 s after enable for a scored run and 0.5 s after enable for a zero score.
  /// </summary>
  private void Ready(){
    go_mainBtn.SetActive(true);
    go_continueBtn.SetActive(true);
      
    // Display interstitial ad
    if (!InterstitialHandler.Instance.ShowInterstitial())
      AppReviewHandler.Instance.ShowReviewDialog();  // Show only if interstitial isn't available
  }
  
  private void DisplayText(){
    if (!tr_currText.gameObject.activeSelf){
      tr_currText.localScale= Vector3.one;
      
      tr_currText.gameObject.SetActive(true);
      
    }
    
    // Scale runs from 1.0 down to 0.5 as f_textTimer drops from 0.5 by 0.03 per tick, which takes
    // about 17 ticks, roughly half a second.
    tr_currText.localScale= Vector3.one * (0.5f + f_textTimer);
    f_textTimer-= 0.03f;

    if (f_textTimer <= 0){
      tr_currText.localScale= Vector3.one * 0.5f;
      
      CancelInvoke("DisplayText");
    }
  }
  
  private void StartGenerator(){
    go_winStarsGenerator.SetActive(true);
    
    Invoke("StopGenerator", 1f);
    
    as_win.Play();
  }
  
  private void StopGenerator(){
    go_winStarsGenerator.SetActive(false);
  }
  
  private void CountPoints(){
    // f_scoreTimer rises 0.06 per 0.03 s tick, so the count finishes on the 17th tick, when the
    // timer reaches 1.02. For a score of 30, the label reads 14 when the timer is 0.48.
    o_gameOverScore.text= Mathf.RoundToInt(GameMenu.Instance.Score * f_scoreTimer).ToString();
    f_scoreTimer+= 0.06f;
    
    if (f_scoreTimer >= 1){
      CancelInvoke("CountPoints");
      // The last scaled value used 0.96, so the exact score is written once the timer passes 1.
      o_gameOverScore.text= GameMenu.Instance.Score.ToString();
      // Minimum sound
      as_minimum.Play();
    }
  }
  
  private void CountDist(){
    // Same scheme as CountPoints; the best label follows the count upward once it passes the
    // previous record.
    i_distHelper= Mathf.RoundToInt(Game.Instance.CurrDistance * f_distTimer);
    o_gameOverDist.text= i_distHelper.ToString();
    if (i_distHelper > i_prevBestDist){
      o_gameOverBestDist.text= i_distHelper.ToString();
    }
    f_distTimer+= 0.06f;
    
    // The final value and the record use the unscaled distance, since the timer can stop short of
    // exactly 1.
    if (f_distTimer >= 1){
      CancelInvoke("CountDist");
      i_distHelper= Mathf.RoundToInt(Game.Instance.CurrDistance);
      o_gameOverDist.text= Mathf.RoundToInt(Game.Instance.CurrDistance).ToString();
      if (i_distHelper > i_prevBestDist){
        o_gameOverBestDist.text= Mathf.RoundToInt(Game.Instance.CurrDistance).ToString();
        
        PlayerPrefs.SetInt("BestDistance", Mathf.RoundToInt(Game.Instance.CurrDistance));
      }
    }
  }
  
  private IEnumerator DisplayChests(){
    yield return new WaitForSeconds(0.15f);
    // Each tier unlocks only if it is not yet earned. The 50 and 100 tiers wait 0.35 s after
    // unlocking, so the badges light one after another.
    if (GameMenu.Instance.Score >= 25){
      if (!IsAchievementUnlocked(1))
      {
        GPGHandler.Instance.UnlockAchievement(1);
        o_chests[0].color= c_on;
        as_badge.Play();
      }
    }
    
    if (GameMenu.Instance.Score >= 50){
      if (!IsAchievementUnlocked(2))
      {
   	  	GPGHandler.Instance.UnlockAchievement(2);
        yield return new WaitForSeconds(0.35f);
        o_chests[1].color= c_on;
      	as_badge.Play();
      }
    }
    
    if (GameMenu.Instance.Score >= 100){
      if (!IsAchievementUnlocked(3))
      {
   	  	GPGHandler.Instance.UnlockAchievement(3);
        yield return new WaitForSeconds(0.35f);
        o_chests[2].color= c_on;
      	as_badge.Play();
      }
    }
  }
  
  void OnDisable(){
    // Some cleanup
    CancelInvoke("CountPoints");
    CancelInvoke("DisplayText");
    CancelInvoke("StopGenerator");
    
    go_mainBtn.SetActive(false);
    go_continueBtn.SetActive(false);
    go_winStarsGenerator.SetActive(false);
    foreach (GameObject go_text in go_gameEndTexts)
      go_text.SetActive(false);
      
    if (as_win != null && as_win.isPlaying)
      as_win.Stop();
      
    if (as_gameOver.isPlaying)
      as_gameOver.Stop();
  }
  
  /// <summary>
  /// Only the presence of the key matters, not its value; any ID other than 1 to 3 returns false.
  /// </summary>
  private bool IsAchievementUnlocked(int ai_ID){
    bool b_val= false;
    
    switch (ai_ID){
    case 1:
      key= "Achievement01_earned";
      b_val= PlayerPrefs.HasKey(key);
    break;
    case 2:
      key= "Achievement02_earned";
      b_val= PlayerPrefs.HasKey(key);
    break;
    case 3:
      key= "Achievement03_earned";
      b_val= PlayerPrefs.HasKey(key);
    break;
    }
    
    return b_val;
  }
}
