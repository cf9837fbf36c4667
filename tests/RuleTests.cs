/*
 * Checks the rules behind the game at their edges. These cover random picks reaching the last
 * entry of each sound and effect array, deaths at the ground and surface, and a purchase answered
 * mid-run. They also cover game-over records and counters, badge thresholds and the review
 * counter. Each test starts from empty PlayerPrefs and the fixed random seed the Play base sets,
 * so every run draws the same sequence.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, where a fault would hide.</summary>
public class RuleTests : Play {
  [Fact]
  public void RandomSoundsSkullsAndHelpVoicesReachTheLastEntry() {
    // Thirty rescues let the loop below die and come back thirty times without reaching the store.
    PlayerPrefs.SetInt("Rescues", 30);
    Boot();
    StartRun();
    bool b_lastSkulls = false;
    for (int i = 0; i < 30; i++) {
      Do("hit ChestCollider", "hit ChestCollider", "hit ChestCollider", "hit ChestCollider", "hit ChestCollider", "hit Obstacle");
      b_lastSkulls |= Find<ParticleSystem>("BarrelHitSkulls5(Clone)") != null;
      Do("wait 2.1", "click BtnRescueUsed");
    }
    Assert.True(b_lastSkulls);
    // Index 5 of each array is playing now, so the random draws reach at least that entry.
    Assert.True(World.as_death[5].isPlaying && World.as_chestCollected[5].isPlaying && World.as_dolphin[5].isPlaying);
    // With every rescue spent, the last death opens the store, where 30 seconds of repeated help
    // voices reach index 5.
    Do("hit Obstacle", "wait 30");
    Assert.Equal(GameMenuState.BuyRescue, Screen);
    Assert.True(Object.FindObjectsOfType<BuyRescuePanel>().Single().as_help[5].isPlaying);
  }

  [Fact]
  public void TheGroundAndTheSurfaceKillWithoutAnObstacleAndARescueLeftOffersTheRescue() {
    PlayerPrefs.SetInt("Rescues", 1);
    Boot();
    StartRun();
    Do("hit Bottom");
    // A hit on the bottom spawns a ground skull effect instead of a barrel one.
    Assert.NotNull(Find<ParticleSystem>("GroundHitSkull(Clone)"));
    Do("wait 2.1");
    Assert.Equal(GameMenuState.Rescue, Screen);
    Do("click BtnRescueUsed", "hit Top");
    Assert.True(World.DiverCollided);
    // A death at the surface logs no obstacle event.
    Assert.DoesNotContain("DiedAtObstacle", Output);
    Do("wait 2.1");
    Assert.Equal(GameMenuState.BuyRescue, Screen);
  }

  [Fact]
  public void APaidRescuePurchaseMidRunGivesRescuesAndOkRespawns() {
    Boot();
    StartRun();
    Do("hit Obstacle", "wait 2.1");
    GoogleIABManager.purchaseSucceeded("rescues_02");
    Assert.Equal(GameMenuState.StoreMessage, Screen);
    // From zero rescues, rescues_02 gives 3. Ok then spends one to respawn, leaving 2.
    Assert.Equal(3, RescueHandler.Instance.RescueAmount);
    Do("click BtnStoreMessageOk");
    Assert.Equal(GameMenuState.InGame, Screen);
    Assert.Equal(2, RescueHandler.Instance.RescueAmount);
    Assert.False(World.DiverCollided);
  }

  [Fact]
  public void GameOverWithoutARecordKeepsTheOldBestsAndCountsTheThousandthGame() {
    PlayerPrefs.SetInt("BestScore", 50);
    PlayerPrefs.SetInt("BestDistance", 500);
    PlayerPrefs.SetInt("AllGames", 999);
    Boot();
    GameOver(10);
    Assert.False(Menu.NewRecord);
    // A score of 10 under a best of 50 sets no record, so the record text is off and exactly one
    // of end texts 1 to 4 shows.
    Assert.False(Panel.go_gameEndTexts[5].activeSelf);
    Assert.Single(Panel.go_gameEndTexts.Skip(1).Take(4), text => text.activeSelf);
    Assert.Equal("50", Menu.o_gameOverBestScore.text);
    Assert.Equal(50, PlayerPrefs.GetInt("BestScore"));
    Assert.Equal("500", Panel.o_gameOverBestDist.text);
    Assert.Equal(500, PlayerPrefs.GetInt("BestDistance"));
    // AllGames was 999, so this game is the thousandth and unlocks achievement_04.
    Assert.Contains("unlockAchievement: achievement_04", Output);

    GameOver(0);
    Assert.True(Panel.go_gameEndTexts[0].activeSelf);
    Assert.True(Panel.as_gameOver.isPlaying);
    // A game with no chest shows end text 0 and plays the game-over sound, leaves AllGames at
    // 1000, and logs achievement_04 only once.
    Assert.Equal(1000, PlayerPrefs.GetInt("AllGames"));
    Assert.Single(Regex.Matches(Output, "achievement_04"));
  }

  /// <summary>
  /// Each threshold is tested at its value, with 24 just below the first. A badge is both an
  /// unlocked achievement and a chest sprite in the on colour.
  /// </summary>
  [Theory]
  [InlineData(24, 0)]
  [InlineData(25, 1)]
  [InlineData(50, 2)]
  [InlineData(100, 3)]
  public void ChestBadgesComeAt25And50And100(int score, int badges) {
    Boot();
    GameOver(score);
    for (int i = 1; i <= 3; i++) {
      Assert.Equal(i <= badges, Output.Contains("unlockAchievement: achievement_0" + i));
      Assert.Equal(i <= badges ? Panel.c_on : Panel.c_off, Panel.o_chests[i - 1].color);
    }
  }

  [Fact]
  public void ReviewCounterCountsOnlyTargetScoresAndTheAnswersAreKept() {
    Boot();
    PlayerPrefs.SetInt("RateCount", 3);
    GameOver(7);
    // A 7 leaves the counter unchanged. The game that would bring it to 5 shows the prompt and
    // resets it to 0.
    Assert.Equal(3, PlayerPrefs.GetInt("RateCount"));
    GameOver(8);
    Assert.Equal(4, PlayerPrefs.GetInt("RateCount"));
    GameOver(8);
    Assert.Equal(0, PlayerPrefs.GetInt("RateCount"));
    Do("review later");
    // Later stores 0 and lets the prompt come again. Never stores 2 and stops it even at a count
    // of 4.
    Assert.Equal(0, PlayerPrefs.GetInt("VersionRated_1.0"));
    PlayerPrefs.SetInt("RateCount", 4);
    GameOver(8);
    Assert.Equal(2, Regex.Matches(Output, "askForReviewNow").Count);
    Do("review never");
    Assert.Equal(2, PlayerPrefs.GetInt("VersionRated_1.0"));
    PlayerPrefs.SetInt("RateCount", 4);
    GameOver(8);
    Assert.Equal(2, Regex.Matches(Output, "askForReviewNow").Count);
  }
}
