// The start: does the engine's part. It builds the game's two scenes as the editor would have laid
// them out, runs frames on a 1080x1920 phone screen and turns the player's typed commands, one a
// line, into taps, keys, button messages and the physics engine's trigger hits.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

Scene.Start(args.Length > 0 ? args[0] : null);
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) Scene.Command(line);

public static class Scene {
  private const string s_usage = "commands: wait S | click NAME | down | up | move X Y | key NAME | flip | hit NAME | pause | resume | review market|later|never | show";

  /// <summary>Loads scene 0 and runs its first frame; PlayerPrefs are kept in the file when one is named.</summary>
  public static void Start(string prefsFile) {
    if (prefsFile != null) PlayerPrefs.UseFile(prefsFile);
    Screen.width = 1080;
    Screen.height = 1920;
    Screen.dpi = 440f;
    Engine.frameRate = 30;
    Engine.quit = false;
    Engine.scenes = new Action[] { BuildLoaderScene, BuildGameScene };
    Engine.LoadLevel(0);
    Engine.Frame();
  }

  public static void Command(string line) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try {
      switch (words.Length == 0 ? string.Empty : words[0]) {
      case "": return;
      case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
      case "click": Click(words[1]); return;
      case "down": Engine.SetKey(KeyCode.Mouse0, true); Engine.Frame(); return;
      case "up": Engine.SetKey(KeyCode.Mouse0, false); Engine.Frame(); return;
      case "move": Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0); return;
      case "key":
        KeyCode key = Enum.Parse<KeyCode>(words[1]);
        Engine.SetKey(key, true);
        Engine.Frame();
        Engine.SetKey(key, false);
        return;
      case "flip":
        Input.touches = new[] { new Touch { phase = TouchPhase.Stationary }, new Touch { phase = TouchPhase.Began } };
        Engine.Frame();
        Input.touches = new Touch[0];
        return;
      case "hit": Hit(words[1]); return;
      case "pause": Engine.ApplicationPause(true); return;
      case "resume": Engine.ApplicationPause(false); return;
      case "review": EtceteraAndroidManager.Answer(words[1]); return;
      case "show": Console.WriteLine(Show()); return;
      }
    } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
    }
    Console.WriteLine(s_usage);
  }

  /// <summary>A UI button or toggle sends its message to the scene object whose script has it.</summary>
  private static void Click(string method) {
    MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(mb => mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    if (target == null) Console.WriteLine("no button sends " + method);
    else target.gameObject.SendMessage(method);
  }

  /// <summary>The physics engine's part: the diver's trigger enters the nearest active collider so named.</summary>
  private static void Hit(string name) {
    Transform tr_diver = Game.Instance.go_diverParent.transform;
    Collider other = Object.FindObjectsOfType<Collider>().Where(c => c.name == name).OrderBy(c => ((Vector2)(c.transform.position - tr_diver.position)).sqrMagnitude).FirstOrDefault();
    if (other == null) Console.WriteLine("no active collider " + name);
    else tr_diver.gameObject.SendMessage("OnTriggerEnter", other);
  }

  private static string Show() {
    Transform tr_diver = Game.Instance.go_diverParent.transform;
    return string.Format(CultureInfo.InvariantCulture, "screen={0} score={1} distance={2}m rescues={3} diver=({4:0.00}, {5:0.00}) angle={6:0.0} best={7} bestDistance={8}m",
      GameMenu.Instance.CurrentGameMenuState, GameMenu.Instance.Score, Mathf.RoundToInt(Game.Instance.CurrDistance), RescueHandler.Instance.RescueAmount,
      tr_diver.localPosition.x, tr_diver.localPosition.y, tr_diver.localEulerAngles.z, PlayerPrefs.GetInt("BestScore"), PlayerPrefs.GetInt("BestDistance"));
  }

  // ***** Scenes

  private static void BuildLoaderScene() {
    Loader o_loader = Add<Loader>("Loader");
    o_loader.go_DMad = New("DMad", o_loader.transform);
  }

  private static void BuildGameScene() {
    // Menus: panels in the order GameMenu.SetState numbers them
    GameMenu o_menu = Add<GameMenu>("GameMenu");
    o_menu.tr_topCollider = Add<Collider>("Top").transform;
    o_menu.o_panelManager = Add<UIPanelManager>("Panels");
    Transform tr_panels = o_menu.o_panelManager.transform;
    foreach (string s_panel in new[] { "Main", "InGame", "Pause", "GameOver", "Rescue", "GetReady", "BuyRescue", "StoreMessage", "GetReady2", "Options" })
      New(s_panel + "Panel", tr_panels, false);
    GameOverPanel o_gameOver = tr_panels.GetChild(3).gameObject.AddComponent<GameOverPanel>();
    o_gameOver.c_off = new Color(0.3f, 0.3f, 0.3f, 1f);
    o_gameOver.c_on = new Color(1f, 1f, 1f, 1f);
    Fill(o_gameOver);
    Fill(tr_panels.GetChild(6).gameObject.AddComponent<BuyRescuePanel>());
    o_menu.go_music = Add<AudioSource>("Music").gameObject;
    Fill(o_menu);
    o_menu.o_removeAds.text = "Remove ads";

    // Scene helpers on the main menu
    Transform tr_main = tr_panels.GetChild(0);
    Add<PlatformDependentPosition>("Title", tr_main).v_pos_Android = new Vector3(0, 300, 0);
    Add<PublisherDependentPosition>("StoreBadge", tr_main).v_pos = new Vector3(0, -400, 0);
    PublisherDependentDestroy o_amazonOnly = Add<PublisherDependentDestroy>("AmazonBadge", tr_main);
    o_amazonOnly.en_publisher = PublisherType.Amazon;
    o_amazonOnly.en_mode = DestroyMode.KeepOnlyOnThisPlatform;
    Add<DestroyAsset>("DesktopHint", tr_main).en_platform = RunPlatform.Android;

    // World
    Game o_game = Add<Game>("Game");
    Transform tr_world = o_game.transform;
    o_game.tr_grounds = Layer("Ground", tr_world, -5f);
    o_game.tr_bg01 = Layer("Background1", tr_world, 0f);
    o_game.tr_bg02 = Layer("Background2", tr_world, 1f);
    Add<Collider>("Bottom", tr_world).transform.localPosition = new Vector3(0, -5f, 0);

    // Diver and joystick
    o_game.go_diverParent = Add<DiverCollider>("Diver", tr_world).gameObject;
    o_game.o_diverAnim = Add<tk2dSpriteAnimator>("DiverSprite", o_game.go_diverParent.transform);
    o_game.tr_diverSprite = o_game.o_diverAnim.transform;
    o_game.v_diverStartPos = new Vector3(-3f, 0, 0);
    o_game.f_minHorizontalPos = -6f;
    o_game.f_maxHorizontalPos = 2f;
    o_game.tr_joystickParent = New("Joystick", tr_panels.GetChild(1), false).transform;
    o_game.tr_joystickControl = New("Stick", o_game.tr_joystickParent).transform;

    // Track: idle obstacles, each collider two levels under its root, and the chest prefab
    o_game.tr_obstacleParent = New("Obstacles", tr_world).transform;
    o_game.tr_obstacleParent.localPosition = new Vector3(0, -4f, 0);
    o_game.tr_obstacleParent_idle = New("IdleObstacles", tr_world).transform;
    foreach (string s_obstacle in new[] { "Barrel", "Anchor", "Rock", "Wreck", "Mine", "Coral", "Net", "Jellyfish", "Cage" })
      Add<Collider>("Obstacle", New("Model", New(s_obstacle, o_game.tr_obstacleParent_idle, false).transform).transform);
    o_game.go_chestPrefab = Add<TreasureChest>("Chest").gameObject;
    Add<Collider>("ChestCollider", o_game.go_chestPrefab.transform);
    Add<Mover>("ChestSprite", o_game.go_chestPrefab.transform);
    Engine.MakeAsset(o_game.go_chestPrefab);

    // Dolphin, shark and turtle, with the speed labels
    o_game.tr_dolphinParent = Add<Collider>("DolphinParent", tr_world).transform;
    o_game.o_dolphinAnim = o_game.tr_dolphinParent.gameObject.AddComponent<tk2dSpriteAnimator>();
    Add<Mover>("DolphinSprite", o_game.tr_dolphinParent);
    o_game.tr_sharkParent = Add<Collider>("SharkParent", tr_world).transform;
    o_game.o_sharkAnim = o_game.tr_sharkParent.gameObject.AddComponent<tk2dSpriteAnimator>();
    o_game.tr_turtleParent = Add<Collider>("TurtleParent", tr_world).transform;
    o_game.o_turtleAnim = o_game.tr_turtleParent.gameObject.AddComponent<tk2dSpriteAnimator>();
    o_game.f_speedUpDuration = 5f;
    o_game.f_minSharkSpawnTime = 8f;
    o_game.f_maxSharkSpawnTime = 15f;
    o_game.f_minTurtleSpawnTime = 12f;
    o_game.f_maxTurtleSpawnTime = 20f;
    o_game.go_sharkLabel = FlashLabel("SharkLabel", tr_panels.GetChild(1));
    o_game.go_turtleLabel = FlashLabel("TurtleLabel", tr_panels.GetChild(1));

    // Skull prefabs
    o_game.ps_groundHitSkull = Skulls("GroundHitSkull");
    o_game.ps_barrelHitSkulls = Enumerable.Range(0, 6).Select(i => Skulls("BarrelHitSkulls" + i)).ToArray();
    Fill(o_game);

    // Handlers
    Add<StoreHandler_Google>("StoreHandler_Google").i_rescueAmounts = new[] { 1, 3, 5, 10, 20 };
    foreach (Type t_handler in new[] { typeof(Global), typeof(RescueHandler), typeof(GPGHandler), typeof(FlurryHandler), typeof(InterstitialHandler), typeof(BannerAdHandler),
                                       typeof(AppReviewHandler), typeof(FacebookHandler_Android), typeof(MailHandler_Android), typeof(TwitterHandler_Android) })
      New(t_handler.Name).AddComponent(t_handler);
  }

  // ***** Building helpers

  private static GameObject New(string name, Transform parent = null, bool active = true) {
    GameObject go = new GameObject(name);
    go.transform.parent = parent;
    go.SetActive(active);
    return go;
  }

  private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component {
    return New(name, parent, active).AddComponent<T>();
  }

  /// <summary>Two tiles side by side that the game leapfrogs.</summary>
  private static Transform[] Layer(string name, Transform parent, float y) {
    Transform[] tiles = { New(name + "0", parent).transform, New(name + "1", parent).transform };
    tiles[0].localPosition = new Vector3(0, y, 0);
    tiles[1].localPosition = new Vector3(20.475f, y, 0);
    return tiles;
  }

  private static GameObject FlashLabel(string name, Transform parent) {
    GameObject go = Add<UILabel>(name, parent, false).gameObject;
    go.AddComponent<FlashAlphaGUI>();
    return go;
  }

  private static ParticleSystem Skulls(string name) {
    ParticleSystem ps = Add<ParticleSystem>(name);
    ps.playOnAwake = true;
    ps.gameObject.AddComponent<AutoDestruct>();
    Engine.MakeAsset(ps.gameObject);
    return ps;
  }

  /// <summary>
  /// Gives each public field still empty that holds objects (labels, sounds, particles, sprites,
  /// toggles, transforms, plain objects) a child object of its name; arrays get six. Plain objects
  /// start hidden, as buttons and texts that the scripts show.
  /// </summary>
  private static void Fill(Component script) {
    foreach (FieldInfo field in script.GetType().GetFields().Where(f => f.GetValue(script) == null)) {
      Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
      if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) continue;
      Array values = Array.CreateInstance(type, field.FieldType.IsArray ? 6 : 1);
      for (int i = 0; i < values.Length; i++) {
        GameObject go = New(field.Name + (field.FieldType.IsArray ? i.ToString() : string.Empty), script.transform, type != typeof(GameObject));
        values.SetValue(type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.AddComponent(type), i);
      }
      field.SetValue(script, field.FieldType.IsArray ? values : values.GetValue(0));
    }
  }
}
