using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs and the example's scene 0, goes on to the game scene and
/// plays it with the example's commands, reading what the player sees and what the services were asked.
/// </summary>
public abstract class Play {
  private readonly StringWriter o_out = new StringWriter();

  protected Play() {
    PlayerPrefs.DeleteAll();
    UnityEngine.Random.InitState(3);
    Console.SetOut(o_out);
    Scene.Start(null);
  }

  protected string Output { get { return o_out.ToString(); } }
  protected static GameMenu Menu { get { return GameMenu.Instance; } }
  protected static Game World { get { return Game.Instance; } }
  protected static GameMenuState Screen { get { return GameMenu.Instance.CurrentGameMenuState; } }

  protected static void Do(params string[] commands) {
    foreach (string command in commands) Scene.Command(command);
  }

  /// <summary>Boots to the main menu.</summary>
  protected static void Boot() { Do("wait 0.5"); }

  protected static void StartRun() { Do("click BtnPlay", "click BtnReallyStartGame"); }

  /// <summary>The chests the diver touches, as DiverCollider counts them.</summary>
  protected static void Collect(int chests) {
    for (int i = 0; i < chests; i++) Menu.ChestCollected();
  }

  /// <summary>Metres swum in one second: the world's speed.</summary>
  protected static float Speed() {
    float f_start = World.CurrDistance;
    Do("wait 1");
    return World.CurrDistance - f_start;
  }

  /// <summary>A run with this score, ended on the ground with no rescue and no purchase.</summary>
  protected static void GameOver(int score) {
    StartRun();
    Collect(score);
    Do("hit Bottom", "wait 2.1", "click BtnEndGame", "wait 2");
  }

  protected static T Find<T>(string name) where T : Component {
    return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
  }

  protected static GameOverPanel Panel { get { return Menu.o_panelManager.transform.GetChild(3).GetComponent<GameOverPanel>(); } }
}
