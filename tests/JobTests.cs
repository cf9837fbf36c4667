/*
 * Each test boots the game through the Play base and drives it with click, key, touch, hit and
 * wait commands. It then reads the menu state, the world's objects, PlayerPrefs and the captured
 * service output. Speed and every wait advance game time, so the order of commands in a test fixes
 * the moment each later assertion reads.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of the design, in its order.</summary>
public class JobTests : Play {
  /// <summary>
  /// The diver's position relative to its parent, which the flight, joystick and respawn checks
  /// compare.
  /// </summary>
  private static Vector3 Diver { get { return Game.Instance.go_diverParent.transform.localPosition; } }

  [Fact]
  public void BootSetsThePublisherAndGoesOnFromTheAdAndFromTheStore() {
    // Set to a publisher other than the expected one, so the assertion below shows that the loader
    // itself writes GooglePlay on start.
    Global.en_publisher = PublisherType.Amazon;
    Scene.Start(null);
    // Single fails the test if the scene holds no loader or more than one.
    Loader o_loader = Object.FindObjectsOfType<Loader>().Single();
    Assert.Equal(PublisherType.GooglePlay, Global.en_publisher);
    Do("click BtnContinue");
    // The continue button must hide the loader's ad object before the boot wait goes on to the
    // menu.
    Assert.False(o_loader.go_DMad.activeSelf);
    Boot();
    Assert.Equal(GameMenuState.Main, Screen);

    Scene.Start(null);
    // A second start goes to the store instead, and pausing for two seconds stands for the time
    // spent there.
    Do("click BtnGotoStore", "pause", "wait 2");
    Assert.Contains("Application.OpenURL", Output);
    // Without the loader's own timer, only the return from the store goes on.
    Object.FindObjectsOfType<Loader>().Single().CancelInvoke("Proceed");
    // Resuming and 0.3 seconds of play are enough for the loader to be destroyed and the main menu
    // to open.
    Do("resume", "wait 0.3");
    Assert.Empty(Object.FindObjectsOfType<Loader>());
    Assert.Equal(GameMenuState.Main, Screen);
  }

  /// <summary>
  /// The sizes give aspect ratios of 0.5625, 0.667 and 0.75. The narrower the screen, the larger
  /// the expected orthographic size and top collider height.
  /// </summary>
  [Theory]
  [InlineData(1080, 1920, 5.77f, 5.439259f)]
  [InlineData(1200, 1800, 5.35f, 5f)]
  [InlineData(1536, 2048, 4.72f, 4.368845f)]
  public void CameraAndTopColliderFitTheScreenShape(int width, int height, float size, float top) {
    UnityEngine.Screen.width = width;
    UnityEngine.Screen.height = height;
    Boot();
    // Assert.Equal on floats is exact here, so any change to the fitting arithmetic must reproduce
    // these values to the last digit.
    Assert.Equal(size, Menu.cam_level.orthographicSize);
    Assert.Equal(top, Menu.tr_topCollider.localPosition.y);
  }

  [Fact]
  public void EscapeQuitsFromTheMainMenuOnly() {
    Boot();
    // Escape from the options screen must not quit. Only after BtnQuitGame does Escape set the
    // quit flag.
    Do("click BtnOptions", "key Escape");
    Assert.False(Engine.quit);
    Do("click BtnQuitGame", "key Escape");
    Assert.True(Engine.quit);
  }

  [Fact]
  public void OptionsAreKeptAndRestored() {
    Boot();
    Do("click BtnOptions", "click OnJoyControlSelected", "click OnMusicOffSelected");
    Assert.False(Menu.go_music.activeSelf);
    // Restarting the scene keeps PlayerPrefs, so the second boot reads the choices saved by the
    // clicks above.
    Scene.Start(null);
    Boot();
    Assert.Equal(ControlType.Joystick, Global.en_control);
    Assert.True(Menu.o_controlJoy.value && Menu.o_musicOff.value);
    // After the reload each pair of toggles stays exclusive, and the music object stays inactive.
    Assert.False(Menu.o_controlFlappy.value || Menu.o_musicOn.value || Menu.go_music.activeSelf);
    Do("click OnFlappyControlSelected", "click OnMusicOnSelected");
    Assert.True(Menu.go_music.GetComponent<AudioSource>().isPlaying);
    Scene.Start(null);
    Boot();
    Assert.Equal(ControlType.Flappy, Global.en_control);
    Assert.True(Menu.o_controlFlappy.value && Menu.o_musicOn.value);
  }

  [Fact]
  public void PlayShowsGetReadyThenTheRunScrollsWithObstaclesChestsAndDistance() {
    Boot();
    Do("click BtnPlay");
    Assert.Equal(GameMenuState.GetReady, Screen);
    Do("click BtnReallyStartGame");
    Assert.Equal(GameMenuState.InGame, Screen);
    // The obstacle parent's children are chests and obstacles alike, so the counts below split
    // them by the TreasureChest component.
    Transform[] track = World.tr_obstacleParent.Cast<Transform>().ToArray();
    Assert.Equal(7, track.Count(t => t.GetComponent<TreasureChest>() != null && t.gameObject.activeSelf));
    Assert.Equal(7, track.Count(t => t.GetComponent<TreasureChest>() == null && t.gameObject.activeSelf));
    // The first child starts 10 units ahead, and the last assertion reads it again after the wait.
    Assert.Equal(10f, track[0].localPosition.x);
    float f_ground = World.tr_grounds[0].localPosition.x, f_bg1 = World.tr_bg01[0].localPosition.x, f_bg2 = World.tr_bg02[0].localPosition.x;
    Do("wait 2");
    // Two seconds at 3 units per second give the 6 metre label, move the ground 6 units and move
    // the first track child from 10 to 4.
    Assert.Equal("6m", World.o_distance.text);
    Assert.Equal(f_ground - 6f, World.tr_grounds[0].localPosition.x, 1);
    // The two background layers scroll at 0.66 and 0.33 of the ground's speed. The last argument
    // rounds both sides to one decimal place.
    Assert.Equal(f_bg1 - 6f * 0.66f, World.tr_bg01[0].localPosition.x, 1);
    Assert.Equal(f_bg2 - 6f * 0.33f, World.tr_bg02[0].localPosition.x, 1);
    Assert.Equal(4f, track[0].localPosition.x, 1);
  }

  [Fact]
  public void FlappyTapLiftsHoldLevelsOffAndReleaseSinks() {
    Boot();
    StartRun();
    Do("wait 1");
    // With no input for one second, the diver tilts nose down past -30 degrees.
    Assert.True(World.go_diverParent.transform.localEulerAngles.z < -30f);
    float f_y = Diver.y;
    Do("down", "up", "wait 0.3");
    Assert.True(Diver.y > f_y);
    // Holding for 0.5 seconds levels the diver off, so the next 0.5 seconds with the finger still
    // down must not change its height.
    Do("down", "wait 0.5");
    f_y = Diver.y;
    Do("wait 0.5");
    Assert.Equal(f_y, Diver.y);
    Do("up", "wait 0.5");
    Assert.True(Diver.y < f_y);
  }

  [Fact]
  public void JoystickDragMovesTheDiverWithinItsBoundsAndShowsTheStick() {
    // The stored control type is read at boot, and Play then leads to the joystick's own get-ready
    // screen.
    PlayerPrefs.SetString("ControlType", "joystick");
    Boot();
    Do("click BtnPlay");
    Assert.Equal(GameMenuState.GetReady2, Screen);
    Do("click BtnReallyStartGame", "move 500 500", "down");
    Assert.True(World.tr_joystickParent.gameObject.activeSelf);
    // Dragging 400 right and 200 up for three seconds drives the diver to the horizontal limit,
    // above height 5 and nose up past 30 degrees. The knob's local height reads 50.
    Do("move 900 700", "wait 3");
    Assert.Equal(World.f_maxHorizontalPos, Diver.x);
    Assert.True(Diver.y > 5f);
    Assert.True(World.go_diverParent.transform.localEulerAngles.z > 30f);
    Assert.Equal(50f, World.tr_joystickControl.localPosition.y);
    Do("up");
    Assert.False(World.tr_joystickParent.gameObject.activeSelf);
    Vector3 v_pos = Diver;
    // After release the stick hides and the diver holds its height rather than sinking.
    Do("wait 0.5");
    Assert.Equal(v_pos.y, Diver.y);
  }

  [Fact]
  public void TwoFingerTapFlipsTheDiverAndCountsFlips() {
    Boot();
    StartRun();
    // Half a second after the two-finger tap, the diver sprite is still turned.
    Do("flip", "wait 0.5");
    Assert.NotEqual(0f, World.tr_diverSprite.localEulerAngles.z);
    // 1.2 seconds after the tap the turn has ended at zero and the stored counter has risen by
    // one.
    Do("wait 0.7");
    Assert.Equal(0f, World.tr_diverSprite.localEulerAngles.z);
    Assert.Equal(1, PlayerPrefs.GetInt("BackFlips"));
    // At 99 the next flip is the hundredth, which must unlock achievement_05.
    PlayerPrefs.SetInt("BackFlips", 99);
    Do("flip", "wait 1.2");
    Assert.Equal(100, PlayerPrefs.GetInt("BackFlips"));
    Assert.Contains("unlockAchievement: achievement_05", Output);
  }

  [Fact]
  public void ChestsScoreSpeedUpToTheMaximumAndEveryFifthSendsADolphin() {
    Boot();
    StartRun();
    Do("hit ChestCollider", "hit ChestCollider", "hit ChestCollider", "hit ChestCollider");
    Assert.Equal("4", Menu.o_ingameScore.text);
    // Three of the seven chest objects remain, so each collected chest is removed.
    Assert.Equal(3, Object.FindObjectsOfType<TreasureChest>().Length);
    Assert.False(World.o_dolphinAnim.playing);
    Do("hit ChestCollider");
    Assert.True(World.o_dolphinAnim.playing);
    // Five chests raised the speed from the starting 3 to 4 units per second.
    Assert.Equal(4f, Speed(), 1);
    // Fifteen more chests make 20 in all. A speed still growing by one per five chests would reach
    // 7 and fail the range.
    for (int i = 0; i < 15; i++) World.ChestCollected();
    Assert.InRange(Speed(), 4.95f, 5.25f);
  }

  [Fact]
  public void DolphinGivesOneRescueAPassSharkBoostsAndTurtleSlowsForGood() {
    Boot();
    StartRun();
    Do("hit ChestCollider", "hit ChestCollider", "hit ChestCollider", "hit ChestCollider", "hit ChestCollider");
    // Touching the dolphin twice still gives only one rescue.
    Do("hit DolphinParent", "hit DolphinParent");
    Assert.Equal(1, RescueHandler.Instance.RescueAmount);
    Do("hit SharkParent");
    Assert.True(World.go_sharkLabel.activeSelf);
    Assert.Equal(6f, Speed(), 1);
    Do("hit TurtleParent");
    Assert.True(World.go_turtleLabel.activeSelf);
    Assert.False(World.go_sharkLabel.activeSelf);
    // The turtle replaces the shark's label and brings the speed back to 3, and five seconds later
    // it is still 3.
    Assert.Equal(3f, Speed(), 1);
    Do("wait 5");
    Assert.Equal(3f, Speed(), 1);
  }

  [Fact]
  public void PauseStopsDiverSoundAndBubblesAndResumeGoesOn() {
    Boot();
    StartRun();
    Do("click BtnPauseGame");
    Assert.Equal(GameMenuState.Pause, Screen);
    Assert.True(World.o_diverAnim.paused);
    Assert.False(World.as_swim.isPlaying || World.ps_bubbles.isPlaying);
    // No metres over one waited second, so the distance stops while paused.
    Assert.Equal(0f, Speed());
    Do("click BtnResumeGame");
    Assert.Equal(GameMenuState.InGame, Screen);
    Assert.False(World.o_diverAnim.paused);
    Assert.True(World.as_swim.isPlaying && World.ps_bubbles.isPlaying);
    // Resume restores the starting speed of 3, since no chest was collected.
    Assert.Equal(3f, Speed(), 1);
    Do("click BtnPauseGame", "click BtnQuitGame");
    Assert.Equal(GameMenuState.Main, Screen);
  }

  [Fact]
  public void AnObstacleKillsTheDiverAndTwoSecondsLaterTheStoreOpensWithNoRescueLeft() {
    Boot();
    StartRun();
    Do("hit Obstacle");
    Assert.True(World.DiverCollided);
    Assert.Equal("Dead", World.o_diverAnim.clip);
    Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), ps => ps.name.StartsWith("BarrelHitSkulls"));
    Assert.Contains(World.as_death, a => a.isPlaying);
    // The logged obstacle name must be letters only, followed by white space. A name with digits,
    // or another parameter joined by a comma, would not match.
    Assert.Matches("DiedAtObstacle Obstacle=[A-Za-z]+\\s", Output);
    // The rescue store opens between 1.9 and 2.1 seconds after the death.
    Do("wait 1.9");
    Assert.Equal(GameMenuState.InGame, Screen);
    Do("wait 0.2");
    Assert.Equal(GameMenuState.BuyRescue, Screen);
  }

  [Fact]
  public void SpendingARescueRespawnsTheDiverOnAFreshTrack() {
    // Two stored rescues make the death lead to the rescue offer instead of the store.
    PlayerPrefs.SetInt("Rescues", 2);
    Boot();
    StartRun();
    Do("wait 3", "hit Obstacle", "wait 2.1");
    Assert.Equal(GameMenuState.Rescue, Screen);
    float f_distance = World.CurrDistance;
    Do("click BtnRescueUsed");
    Assert.Equal(1, RescueHandler.Instance.RescueAmount);
    Assert.Equal(GameMenuState.InGame, Screen);
    Assert.False(World.DiverCollided);
    Assert.Equal(World.v_diverStartPos, Diver);
    // The track is rebuilt with its nearest obstacle 10 units ahead, as at the start of a run.
    Assert.Equal(10f, World.tr_obstacleParent.Cast<Transform>().Where(t => t.GetComponent<TreasureChest>() == null).Min(t => t.localPosition.x));
    Assert.True(World.ps_respawn.isPlaying);
    Do("wait 1");
    // The distance is not reset: it grows on from its value at death.
    Assert.True(World.CurrDistance > f_distance);
  }

  [Fact]
  public void StorePurchasesAreRefusedUnpaidAndOkEndsTheRunOrGoesBackToTheStore() {
    Boot();
    // No store answer ever sets the prices, so every label keeps NA.
    Assert.All(Menu.o_prices, label => Assert.Equal("NA", label.text));
    Do("click BtnMainMenuBuy");
    Assert.Equal(GameMenuState.BuyRescue, Screen);
    // The GoogleIAB class here refuses every purchase. The refusal still opens the store message,
    // and Ok returns to the store because no run is going on.
    Do("click BtnBuyProduct03");
    Assert.Contains("GoogleIAB.purchaseProduct: rescues_03 refused, unpaid", Output);
    Assert.Equal(GameMenuState.StoreMessage, Screen);
    Do("click BtnStoreMessageOk");
    Assert.Equal(GameMenuState.BuyRescue, Screen);
    Do("click BtnEndGame");
    Assert.Equal(GameMenuState.Main, Screen);

    StartRun();
    // During a run, Ok after a refused purchase ends in game over with no rescue gained.
    Do("hit Obstacle", "wait 2.1", "click BtnBuyProduct01", "click BtnStoreMessageOk");
    Assert.Equal(GameMenuState.GameOver, Screen);
    Assert.Equal(0, RescueHandler.Instance.RescueAmount);
  }

  [Fact]
  public void GameOverCountsUpAndKeepsANewBestScoreAndDistance() {
    Boot();
    StartRun();
    Do("wait 10");
    Collect(30);
    Do("hit Bottom", "wait 2.1");
    int i_metres = Mathf.RoundToInt(World.CurrDistance);
    // One metre under this run's distance, so the run sets a record by exactly one.
    PlayerPrefs.SetInt("BestDistance", i_metres - 1);
    Do("click BtnEndGame", "wait 0.2");
    Assert.Equal(GameMenuState.GameOver, Screen);
    // 0.2 seconds after ending, the score is still counting toward 30, and the main button stays
    // hidden until the count is done.
    Assert.InRange(int.Parse(Panel.o_gameOverScore.text), 1, 29);
    Assert.False(Panel.go_mainBtn.activeSelf);
    Do("wait 2");
    Assert.Equal("30", Panel.o_gameOverScore.text);
    Assert.Equal(30, PlayerPrefs.GetInt("BestScore"));
    Assert.Equal("30", Menu.o_gameOverBestScore.text);
    // End text 5 is the record text. It stays off when no record is set.
    Assert.True(Panel.go_gameEndTexts[5].activeSelf);
    Assert.Equal(i_metres.ToString(), Panel.o_gameOverDist.text);
    Assert.Equal(i_metres.ToString(), Panel.o_gameOverBestDist.text);
    Assert.Equal(i_metres, PlayerPrefs.GetInt("BestDistance"));
    Assert.Equal(1, PlayerPrefs.GetInt("AllGames"));
    Assert.True(Panel.go_mainBtn.activeSelf && Panel.go_continueBtn.activeSelf);
    Assert.Contains("submitScore: leaderboard_score 30", Output);
    Assert.Contains("FlurryAndroid.logEvent: GameEnd", Output);
  }

  [Fact]
  public void LeaderboardsButtonSignsInFirstThenShowsThem() {
    Boot();
    // authenticate signs in, so the first click only signs in and the second opens the
    // leaderboards.
    Do("click BtnGameCenter");
    Assert.Contains("PlayGameServices.authenticate", Output);
    Assert.DoesNotContain("showLeaderboards", Output);
    Do("click BtnGameCenter");
    Assert.Contains("PlayGameServices.showLeaderboards", Output);
  }

  [Fact]
  public void ShareButtonsOpenFacebookMailAndTweetWithTheScore() {
    Boot();
    GameOver(7);
    Do("click BtnFacebookShare", "click BtnWriteMail", "click BtnTweet");
    // Each URL carries the score in a space-encoded sentence, and only its start is checked.
    Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?quote=I%20collected%207%20", Output);
    Assert.Contains("OpenURL: mailto:?subject=My%20dive&body=I%20collected%207%20", Output);
    Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=I%20collected%207%20", Output);
  }

  [Fact]
  public void ReviewPromptComesOnTheFifthGameAtTheTargetScore() {
    Boot();
    // Only scores of 8 count toward the prompt, so the 7 adds nothing and the fifth 8 brings it.
    for (int i = 0; i < 4; i++) GameOver(8);
    GameOver(7);
    Assert.DoesNotContain("askForReviewNow", Output);
    GameOver(8);
    Assert.Contains("askForReviewNow", Output);
    Do("review market");
    Assert.Equal(1, PlayerPrefs.GetInt("VersionRated_1.0"));
  }

  [Fact]
  public void BannerShowsAtStartUnlessAdsWereBoughtOffAndGoesWhenTheyAre() {
    Boot();
    Assert.Contains("AdMobAndroid.createBanner", Output);
    Do("click BtnMainMenuBuy");
    // No purchase is ever paid here, so the test calls the success answer itself for the no-ads
    // product.
    GoogleIABManager.purchaseSucceeded("no_ads");
    Assert.True(PlayerPrefs.HasKey("NoAds"));
    Assert.Contains("AdMobAndroid.destroyBanner", Output);
    Assert.Equal(string.Empty, Menu.o_removeAds.text);
    Assert.Equal(GameMenuState.StoreMessage, Screen);
    Scene.Start(null);
    Boot();
    // Output spans both boots, so a single createBanner line means the second boot, with NoAds
    // kept, created no banner.
    Assert.Single(Output.Split('\n'), line => line.StartsWith("AdMobAndroid.createBanner"));
    Assert.Equal(string.Empty, Menu.o_removeAds.text);
  }

  [Fact]
  public void MenuHelpersPlaceAndRemoveObjectsForTheAndroidGooglePlayBuild() {
    Boot();
    Assert.Equal(300f, Find<Transform>("Title").localPosition.y);
    // The title is placed at 300 and its PlatformDependentPosition component is then gone.
    Assert.Null(Find<PlatformDependentPosition>("Title"));
    Assert.Equal(-400f, Find<Transform>("StoreBadge").localPosition.y);
    Assert.Null(Find<Transform>("AmazonBadge"));
    Assert.Null(Find<Transform>("DesktopHint"));
  }

  [Fact]
  public void MoverBobsLabelsFlashSpentSkullsGoAndHelpVoicesLoop() {
    Boot();
    StartRun();
    Transform tr_sprite = Find<Mover>("ChestSprite").transform;
    Vector3 v_start = tr_sprite.localPosition;
    Do("wait 0.3");
    // Within 0.3 seconds the chest sprite has moved off its start height and turned.
    Assert.NotEqual(v_start.y, tr_sprite.localPosition.y);
    Assert.NotEqual(0f, tr_sprite.eulerAngles.z);

    Do("hit SharkParent", "wait 1.5");
    // 1.5 seconds after the shark, its label's alpha is near half. 1.6 seconds later the label is
    // hidden.
    Assert.InRange(World.go_sharkLabel.GetComponent<UILabel>().alpha, 0.4f, 0.6f);
    Do("wait 1.6");
    Assert.False(World.go_sharkLabel.activeSelf);

    Do("hit Obstacle");
    // The death's effects are AutoDestruct clones, and all of them are gone within 1.2 seconds.
    Assert.Contains(Object.FindObjectsOfType<AutoDestruct>(), a => a.name.EndsWith("(Clone)"));
    Do("wait 1.2");
    Assert.Empty(Object.FindObjectsOfType<AutoDestruct>());

    Do("wait 1");
    BuyRescuePanel o_help = Object.FindObjectsOfType<BuyRescuePanel>().Single();
    // 2.2 seconds after the death the store plays exactly one help voice and has PlaySound
    // scheduled, and leaving the store cancels that schedule.
    Assert.Single(o_help.as_help, a => a.isPlaying);
    Assert.True(o_help.IsInvoking("PlaySound"));
    Do("click BtnEndGame");
    Assert.False(o_help.IsInvoking("PlaySound"));
  }
}
