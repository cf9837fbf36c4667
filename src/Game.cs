/*
 * Runs one play session as a scene singleton: each frame it scrolls the ground and two parallax
 * layers, moves the diver from the chosen control scheme, and scrolls and recycles obstacles,
 * chests, a dolphin, a shark and a turtle. Init sets the tilt limit for the control type, and
 * DiverSaved rebuilds the track and diver and spawns the first obstacles. Update does nothing
 * while paused or after a collision, and the controls and everything after them run only in the
 * InGame menu state. f_currGroundSpeed is shared state that drives all scrolling and distance:
 * chests raise it, a shark hit adds 2 for a while, and a turtle hit or ResetTrack restores the
 * base value. Obstacles move between an active list and an idle pool by reparenting, while chests
 * are instantiated and destroyed.
 */
using UnityEngine;

public class Game : MonoBehaviour {

    // Singleton
    internal static Game Instance;

    // Game
    public bool b_godMode;
    /// <summary>
    /// When true, CreateObstacles returns at once, so neither obstacles nor chests spawn.
    /// </summary>
    public bool b_noObstacles;

	// World
	public float f_baseGroundSpeed = 3.0f;
    /// <summary>
    /// Chest boosts check the speed before adding, so the speed can end above this by up to one
    /// increment; the shark's +2 ignores it entirely.
    /// </summary>
    public float f_maxGroundSpeed = 5.0f;
    public float f_groundSpeedIncrement = 0.2f;

    public Transform[] tr_grounds;
    private float f_currGroundSpeed;
    /// <summary>
    /// Two tiles per layer sit 20.475 apart; a tile whose x drops to -20.475 jumps 40.95 to the
    /// right, landing just behind its partner, so the strip appears endless.
    /// </summary>
    private Vector3 v_groundRepos = new Vector3(20.475f, 0.0f, 0.0f);

    public Transform[] tr_bg01;
    public Transform[] tr_bg02;

    private string key;
    /// <summary>
    /// Cached copy of the persisted "BackFlips" count, read and written in BackFlip.
    /// </summary>
    private int i_backFlips;

    // Distance
    public UILabel o_distance;
    /// <summary>
    /// Distance in metres, which is ground speed integrated over time; Update shows it rounded.
    /// </summary>
    private float f_distance;

    // Properties
    public float CurrDistance
    {
        get
        {
            return f_distance;
        }
        set
        {
            f_distance = value;
        }
    }

    /// <summary>
    /// Loop index shared by the obstacle and chest scroll loops.
    /// </summary>
    private int iter;

    // Controls
    private float f_maxAngle;

    // Flappy
    public float f_sinkGrowth = 2.0f;
    /// <summary>
    /// Flappy sink speed is clamped between these bounds, and they also normalise the tilt in
    /// Update, so f_minSinkSpeed must stay negative and f_maxSinkSpeed positive.
    /// </summary>
    public float f_maxSinkSpeed = 2.0f;
    public float f_minSinkSpeed = -2.0f;
    /// <summary>
    /// Subtracted from sink speed on each Flappy press; negative sink speed moves the diver up.
    /// </summary>
    public float f_liftAmount = 3.0f;
    public float f_flappyMaxAngle = 90.0f;

    // Swipe
    private bool b_watchTap;
    /// <summary>
    /// Screen position where the current swipe or joystick touch began.
    /// </summary>
    private Vector2 v_tapPosition = Vector2.zero;
    private float f_currSinkSpeed;
    /// <summary>
    /// Swipes per screen width, set once in SetupSwipe from the physical screen size.
    /// </summary>
    private float f_swipeRate;
    public float f_swipePad = 20.0f;
    public float f_swipePhone = 4.0f;
    /// <summary>
    /// Minimum swipe length in pixels, computed as Screen.width divided by f_swipeRate.
    /// </summary>
    private float f_swipeIntervalH;
    private float f_swipeTime;
    /// <summary>
    /// A swipe only counts as vertical when its horizontal part is smaller than this fraction of
    /// its vertical part.
    /// </summary>
    public float f_verticalValue = 0.67f;
    /// <summary>
    /// One-frame swipe flags: cleared each Update by the arrow-key read in Swipe mode and set by
    /// keys or a detected swipe.
    /// </summary>
    private bool b_up;
    private bool b_down;
    public float f_swipeMoveAmount = 5.0f;
    private float f_swipeSpeedMod;
    /// <summary>
    /// Per-second rate at which swipe momentum is lerped back toward zero.
    /// </summary>
    public float f_swipeMoveDecc = 3.0f;
    public float f_swipeMaxAngle = 45.0f;

    // Joystick
    public float f_joyMoveAmountY = 10.0f;
    public float f_joyMoveAmountX = 20.0f;
    public float f_joyMaxAngle = 45.0f;
    public Transform tr_joystickParent;
    public Transform tr_joystickControl;

    private Vector2 v_deltaPosition = Vector2.zero;
    private float f_currHorizontalSpeed;
    /// <summary>
    /// Joystick mode clamps the diver's local x between these two values.
    /// </summary>
    public float f_minHorizontalPos;
    public float f_maxHorizontalPos;
    private Vector3 v_posHelper;

    // Diver
    public GameObject go_diverParent;
    private Transform tr_diverParent;
    /// <summary>
    /// Flip progress in turns, from 0 to just over 1.
    /// </summary>
    private float f_backFlipTime;
    public Transform tr_diverSprite;
    public tk2dSpriteAnimator o_diverAnim;
    public Vector3 v_diverStartPos;
    private Vector3 v_diverEuler;
    /// <summary>
    /// Set after the Flappy touch has been held 0.25 seconds; it stops sinking and levels the
    /// diver's tilt.
    /// </summary>
    private bool b_swimStraight;
    private float f_swimStraightTime;
    /// <summary>
    /// Once set, Update returns early, which freezes the world until ResetDiver clears it.
    /// </summary>
    private bool b_collided;

    // Track
    public Transform tr_obstacleParent;
    public Transform tr_obstacleParent_idle;
    /// <summary>
    /// Active obstacles in spawn order, so index 0 is always the leftmost and the only one that
    /// needs an off-screen check.
    /// </summary>
    private System.Collections.Generic.List<Transform> l_obstacles;
    /// <summary>
    /// Pool of inactive obstacles that CreateObstacles draws from.
    /// </summary>
    private System.Collections.Generic.List<Transform> l_obstacles_idle;
    public GameObject go_chestPrefab;

    private System.Collections.Generic.List<Transform> l_chests;

    // Dolphins
    public Transform tr_dolphinParent;
    /// <summary>
    /// Counts chests; every fifth chest launches the dolphin.
    /// </summary>
    private int i_dolphinCounter;
    private bool b_dolphinActive;
    /// <summary>
    /// Limits the rescue reward to one per dolphin pass.
    /// </summary>
    private bool b_dolphinHit;
    public tk2dSpriteAnimator o_dolphinAnim;

    // Sharks
    public Transform tr_sharkParent;
    private bool b_sharkActive;
    private bool b_sharkHit;
    public tk2dSpriteAnimator o_sharkAnim;
    public float f_speedUpDuration;
    private float f_speedUpTimer;
    public float f_minSharkSpawnTime;
    public float f_maxSharkSpawnTime;
    /// <summary>
    /// Seconds left until the next shark spawns, rolled between the min and max spawn times.
    /// </summary>
    private float f_sharkCountdown;
    public GameObject go_sharkLabel;

    // Turtles
    public Transform tr_turtleParent;
    private bool b_turtleActive;
    private bool b_turtleHit;
    public tk2dSpriteAnimator o_turtleAnim;
    public float f_minTurtleSpawnTime;
    public float f_maxTurtleSpawnTime;
    private float f_turtleCountdown;
    public GameObject go_turtleLabel;

    // Audio
    public AudioSource[] as_tap;
    public AudioSource as_swim;
    public AudioSource[] as_death;
    public AudioSource[] as_chestCollected;
    public AudioSource as_dolphinHit;
    public AudioSource[] as_dolphin;
    public AudioSource as_sharkHit;
    public AudioSource as_turtleHit;

    // Particles
    public ParticleSystem ps_bubbles;
    public ParticleSystem[] ps_barrelHitSkulls;
    public ParticleSystem ps_groundHitSkull;
    public ParticleSystem ps_respawn;
    public ParticleSystem ps_beltGained;

    // Unity Functions
    private void Awake()
    {
        // Set before any Start runs, so other scripts can use Instance from their own Start.
        Instance = this;

        tr_diverParent = go_diverParent.transform;
        f_currGroundSpeed = f_baseGroundSpeed;
    }

    void Start() {
        // Swipe thresholds depend on screen size and dpi, so they are computed once at startup.
        SetupSwipe();
    }

    void OnEnable() {
        // Subscribed and unsubscribed in matching enable and disable handlers, so a disabled Game
        // receives no pause events.
        GameMenu.onGamePaused += onGamePaused;
    }

    void OnDisable() {
        GameMenu.onGamePaused -= onGamePaused;
    }

    /// <summary>
    /// Pauses or resumes only the diver's animation, swim loop and bubbles; the world is frozen
    /// separately by the Global.b_gamePaused check in Update.
    /// </summary>
    private void onGamePaused(bool ab_value) {
        if(ab_value) {
            o_diverAnim.Pause();

            as_swim.Pause();

            ps_bubbles.Pause();
        }
        else {
            o_diverAnim.Resume();

            as_swim.Play();

            ps_bubbles.Play();
        }
    }

    private void Update()
    {
        // Returning here stops all scrolling, input, creatures and distance at once.
        if(Global.b_gamePaused || b_collided == true) {
            return;
        }

        // Ground locomotion
        tr_grounds[0].localPosition += Time.deltaTime*f_currGroundSpeed*Vector3.left;
        tr_grounds[1].localPosition += Time.deltaTime*f_currGroundSpeed*Vector3.left;

        Touch fingerTouch;
        Vector2 deltaPos;

        // Each tile is wrapped on its own, so the pair keeps its spacing at any speed.
        if(tr_grounds[0].localPosition.x <= -v_groundRepos.x)
        {
            tr_grounds[0].localPosition += v_groundRepos*2.0f;
        }
        if(tr_grounds[1].localPosition.x <= -v_groundRepos.x)
        {
            tr_grounds[1].localPosition += v_groundRepos*2.0f;
        }

        // BG 1 locomotion
        tr_bg01[0].localPosition += Time.deltaTime*f_currGroundSpeed*0.66f*Vector3.left;
        tr_bg01[1].localPosition += Time.deltaTime*f_currGroundSpeed*0.66f*Vector3.left;

        if(tr_bg01[0].localPosition.x <= -v_groundRepos.x)
        {
            tr_bg01[0].localPosition += v_groundRepos*2.0f;
        }
        if(tr_bg01[1].localPosition.x <= -v_groundRepos.x)
        {
            tr_bg01[1].localPosition += v_groundRepos*2.0f;
        }

        // BG 2 locomotion
        tr_bg02[0].localPosition += Time.deltaTime*f_currGroundSpeed*0.33f*Vector3.left;
        tr_bg02[1].localPosition += Time.deltaTime*f_currGroundSpeed*0.33f*Vector3.left;

        if(tr_bg02[0].localPosition.x <= -v_groundRepos.x)
        {
            tr_bg02[0].localPosition += v_groundRepos*2.0f;
        }
        if(tr_bg02[1].localPosition.x <= -v_groundRepos.x)
        {
            tr_bg02[1].localPosition += v_groundRepos*2.0f;
        }

        // Control states
        if(GameMenu.Instance.CurrentGameMenuState != GameMenuState.InGame) {
            return;
        }

        // Desktop controls
        if(Global.en_control == ControlType.Flappy)
        {
            if(Input.GetKeyDown(KeyCode.Mouse0))
            {
                Press();
            }
            else if(Input.GetKey(KeyCode.Mouse0))
            {
                Hold();
            }
            else if(Input.GetKeyUp(KeyCode.Mouse0))
            {
                Release();
            }
        }
        else if(Global.en_control == ControlType.Swipe)
        {
            b_up = Input.GetKeyDown(KeyCode.UpArrow);
            b_down = Input.GetKeyDown(KeyCode.DownArrow);
        }
        else if(Global.en_control == ControlType.Joystick)
        {
            if(Input.GetKeyDown(KeyCode.Mouse0))
            {
                PressJoy(Input.mousePosition);
            }
            else if(Input.GetKey(KeyCode.Mouse0))
            {
                HoldJoy(Input.mousePosition);
            }
            else if(Input.GetKeyUp(KeyCode.Mouse0))
            {
                ReleaseJoy();
            }
        }

        // Debug keys
        if(Application.isEditor)
        {
            // Editor-only shortcuts that trigger a back flip and the belt effect.
            if(Input.GetKeyDown(KeyCode.A))
            {
                TwoFingerTap();
            }

            if(Input.GetKeyDown(KeyCode.S))
            {
                ps_beltGained.Play();
            }
        }

        // Device controls
        if(Global.en_control == ControlType.Flappy)
        {
            // Flappy touch maps the single finger's phases onto the same Press, Hold and Release
            // used by the mouse; other finger counts are ignored here.
            if(Input.touchCount == 1)
            {
                if(Input.touches[0].phase == TouchPhase.Began)
                {
                    Press();
                }
                else if(Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved)
                {
                    Hold();
                }
                else if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
                {
                    Release();
                }
            }
        }
        else if(Global.en_control == ControlType.Swipe)
        {
            if(Input.touchCount == 1)
            {
                fingerTouch = Input.touches[0];

                if(fingerTouch.phase == TouchPhase.Began)
                {
                    b_watchTap = true;
                    v_tapPosition = fingerTouch.position;
                    f_swipeTime = 0.0f;
                }
                else if(fingerTouch.phase == TouchPhase.Moved && b_watchTap == true)
                {
                    // The delta is start minus current, so a finger moving up the screen gives
                    // negative y, which sets b_up.
                    deltaPos = v_tapPosition - fingerTouch.position;
                    f_swipeTime += Time.deltaTime;

                    // With a 1080-pixel-wide screen and a rate of 12, the swipe must exceed 90
                    // pixels and be steep, meaning |x| under 0.67 of |y|, before it counts.
                    if(deltaPos.sqrMagnitude > f_swipeIntervalH*f_swipeIntervalH && Mathf.Abs(deltaPos.x) < Mathf.Abs(deltaPos.y)*f_verticalValue)
                    {
                        b_up = deltaPos.y < 0.0f;
                        b_down = !b_up;
                    }

                    // After a direction is detected, watching stops until the next touch begins,
                    // so each touch yields at most one swipe.
                    b_watchTap = !(b_up || b_down);
                }
                else if(fingerTouch.phase == TouchPhase.Ended || fingerTouch.phase == TouchPhase.Canceled)
                {
                    if(b_watchTap == true)
                    {
                        b_watchTap = false;
                    }
                }
            }
        }

        // Back flip
        if(Input.touchCount == 2)
        {
            // Either finger beginning a touch starts a flip; TwoFingerTap ignores it while a flip
            // is already running.
            if(Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began)
            {
                TwoFingerTap();
            }
        }

        // Sink Logic
        if(Global.en_control == ControlType.Flappy)
        {
            if(!b_swimStraight) {
                // Sink speed grows by f_sinkGrowth per second within the clamp. With the defaults,
                // a press from 0 gives -3, which is clamped to about -2 on the next frame, and it
                // then takes about a second to return to 0.
                f_currSinkSpeed = Mathf.Clamp(f_currSinkSpeed + Time.deltaTime*f_sinkGrowth, f_minSinkSpeed, f_maxSinkSpeed);
                tr_diverParent.localPosition += Time.deltaTime*Vector3.down*f_currSinkSpeed;
            }
        }
        else if(Global.en_control == ControlType.Swipe)
        {
            if(b_up == true)
            {
                // Each detected swipe adds an impulse to sink speed, and the lerp below decays it
                // back toward 0.
                f_currSinkSpeed -= f_swipeMoveAmount + f_swipeSpeedMod;
            }
            if(b_down == true)
            {
                f_currSinkSpeed += f_swipeMoveAmount + f_swipeSpeedMod;
            }

            f_currSinkSpeed = Mathf.Lerp(f_currSinkSpeed, 0.0f, Time.deltaTime*f_swipeMoveDecc);

            tr_diverParent.localPosition += Time.deltaTime*Vector3.down*f_currSinkSpeed;
        } 
        else if(Global.en_control == ControlType.Joystick)
        {
            // Joystick speeds are set directly by HoldJoy; movement is along -x by
            // f_currHorizontalSpeed, and then x is clamped to the allowed range.
            tr_diverParent.localPosition += Time.deltaTime*Vector3.down*f_currSinkSpeed;
            tr_diverParent.localPosition += Time.deltaTime*Vector3.left*f_currHorizontalSpeed;

            v_posHelper = tr_diverParent.localPosition;
            v_posHelper.x = Mathf.Clamp(v_posHelper.x, f_minHorizontalPos, f_maxHorizontalPos);

            tr_diverParent.localPosition = v_posHelper;
        }

        // Rotation Logic
        if(!b_swimStraight)
        {
            if(f_currSinkSpeed > 0.0f)
            {
                // Target tilt is proportional to speed: with sink speed 1, a max of 2 and
                // f_maxAngle 90, the target is -45 degrees (nose down); negative speeds divide by
                // the negative minimum and tilt upward. The Lerp eases toward the target at rate 3
                // per second.
                v_diverEuler.z = Mathf.Lerp(v_diverEuler.z, f_currSinkSpeed/f_maxSinkSpeed*-f_maxAngle, Time.deltaTime*3.0f);
            }
            else
            {
                v_diverEuler.z = Mathf.Lerp(v_diverEuler.z, f_currSinkSpeed/f_minSinkSpeed*f_maxAngle, Time.deltaTime*3.0f);
            }
        }
        else
        {
            v_diverEuler.z = Mathf.Lerp(v_diverEuler.z, 0.0f, Time.deltaTime*3.0f);
        }

        tr_diverParent.localEulerAngles = v_diverEuler;

        // Obstacle locomotion
        for(iter = 0; iter < l_obstacles.Count; iter++)
        {
            l_obstacles[iter].localPosition += Time.deltaTime*f_currGroundSpeed*Vector3.left;
        }

        if(l_obstacles.Count > 0)
        {
            // Obstacles spawn 10 units apart and move together, so only the first can pass x =
            // -10. It is reparented to the idle pool, reset and deactivated before leaving the
            // list.
            if(l_obstacles[0].localPosition.x < -10.0f)
            {
                l_obstacles[0].parent = tr_obstacleParent_idle;
                l_obstacles[0].localPosition = Vector3.zero;

                l_obstacles[0].gameObject.SetActive(false);
                l_obstacles_idle.Add(l_obstacles[0]);
                l_obstacles.RemoveAt(0);

                // create another chunk if less than 3 chunks
                if(l_obstacles.Count < 3)
                {
                    // Refill is triggered when fewer than three remain, and CreateObstacles
                    // appends seven more after the current last one.
                    CreateObstacles();
                }
            }
        }

        // Chest locomotion
        for(iter = 0; iter < l_chests.Count; iter++)
        {
            l_chests[iter].localPosition += Time.deltaTime*f_currGroundSpeed*Vector3.left;
        }

        if(l_chests.Count > 0)
        {
            if(l_chests[0].localPosition.x < -10.0f)
            {
                // Chests are destroyed rather than pooled, and one at most is removed per frame.
                Destroy(l_chests[0].gameObject);
                l_chests.RemoveAt(0);
            }
        }

        // Dolphin locomotion
        if(b_dolphinActive == true)
        {
            // The dolphin moves at 1.5x ground speed and stops animating once it passes x = -10;
            // it only restarts from ChestCollected.
            tr_dolphinParent.Translate(Vector3.left*Time.deltaTime*f_currGroundSpeed*1.5f);
            if(tr_dolphinParent.localPosition.x < -10.0f)
            {
                b_dolphinActive = false;
                o_dolphinAnim.Stop();
             }
        }

        if(!b_sharkActive)
        {
            f_sharkCountdown -= Time.deltaTime;
            if(f_sharkCountdown <= 0.0f)
            {
                // The shark enters from x = 10 at a random height of 0.5 to 2.5 and moves at 1.75x
                // ground speed until ResetShark rolls a new countdown.
                b_sharkActive = true;
                o_sharkAnim.Play();
                tr_sharkParent.localPosition = new Vector3(10.0f, Random.Range(0.5f, 2.5f), 0.0f);
            }
        }
        else
        {
            tr_sharkParent.Translate(Vector3.left*Time.deltaTime*f_currGroundSpeed*1.75f);
            if(tr_sharkParent.localPosition.x < -10.0f)
            {
                ResetShark();                
            }
        }

        // Speed up check
        if(f_speedUpTimer > 0.0f)
        {
            f_speedUpTimer -= Time.deltaTime;

            // Undoes the shark's +2 speed boost.
            if(f_speedUpTimer <= 0.0f)
            {
                // This runs once, on the frame the timer crosses zero, because the outer check
                // skips non-positive timers afterward.
                f_currGroundSpeed -= 2.0f;
            }
        }

        // Turtle locomotion
        if(!b_turtleActive)
        {
            f_turtleCountdown -= Time.deltaTime;
            if(f_turtleCountdown <= 0.0f)
            {
                // The turtle enters from x = 10 at a random height of -2.5 to 2.5 and moves at
                // 1.1x ground speed.
                b_turtleActive = true;
                o_turtleAnim.Play();
                tr_turtleParent.localPosition = new Vector3(10.0f, Random.Range(-2.5f, 2.5f), 0.0f);
            }
        }
        else
        {
            tr_turtleParent.Translate(Vector3.left*Time.deltaTime*f_currGroundSpeed*1.1f);
            if(tr_turtleParent.localPosition.x < -10.0f)
            {
                ResetTurtle();
            }
        }

        // Update distance
        f_distance += Time.deltaTime*f_currGroundSpeed;

        o_distance.text = Mathf.RoundToInt(f_distance) + "m";        
    }

    // Public Functions
    public void ResetTrack()
    {
        // Restores base speed, rebuilds the idle pool from the idle parent's children, returns
        // active obstacles to it, then clears chests and resets every creature.
        f_currGroundSpeed = f_baseGroundSpeed;

        // Clear idle list
        if(l_obstacles_idle != null && l_obstacles_idle.Count > 0)
        {
            l_obstacles_idle.Clear();
        }
        l_obstacles_idle = new System.Collections.Generic.List<Transform>();

        // Populate idle list from scratch
        foreach(Transform t in tr_obstacleParent_idle)
        {
            l_obstacles_idle.Add(t);
        }

        // Remove obstacles from game to idle list
        if(l_obstacles != null && l_obstacles.Count > 0)
        {
            foreach(Transform t in l_obstacles)
            {
                t.parent = tr_obstacleParent_idle;
                t.localPosition = Vector3.zero;

                l_obstacles_idle.Add(t);
                t.gameObject.SetActive(false);
            }

            l_obstacles.Clear();
        }

        // reset main list
        l_obstacles = new System.Collections.Generic.List<Transform>();
            
        // reset chest list
        l_chests = new System.Collections.Generic.List<Transform>();

        // Remove all chests
        foreach(Transform t in tr_obstacleParent)
        {
            // Once the obstacles are reparented, only chests remain under tr_obstacleParent, so
            // this loop removes chests only.
            Destroy(t.gameObject);
        }

        // Reset dolphin stuff
        tr_dolphinParent.localPosition = new Vector3(10.0f, 0.0f, 0.0f);
        i_dolphinCounter = 0;
        b_dolphinActive = false;
        b_dolphinHit = false;
        o_dolphinAnim.Stop();

        // Reset shark
        ResetShark();

        // Reset speed up
        f_speedUpTimer = 0.0f;
        go_sharkLabel.SetActive(false);

        // Reset turtle
        ResetTurtle();
        go_turtleLabel.SetActive(false);

        // hide joystick
        if(Global.en_control == ControlType.Joystick)
        {
            // Hides the joystick and zeroes both joystick speeds.
            ReleaseJoy();
        }
    }

    public void ResetDiver()
    {
        // Clears the collision flag first so that Update resumes, then restores position, tilt and
        // speed before restarting the swim visuals.
        b_collided = false;
        tr_diverParent.localPosition = v_diverStartPos;
        tr_diverParent.localEulerAngles = Vector3.zero;
        v_diverEuler = Vector3.zero;
        f_currSinkSpeed = 0.0f;
        b_swimStraight = false;
        SetupDiver();
    }

    // Private functions

    private void SetupSwipe()
    {
        // Computes the screen diagonal in inches. A dpi of 0 makes the result infinite, which
        // falls into the over-10 branch.
        Global.f_screenDiameter = Mathf.Sqrt(System.Convert.ToSingle(Screen.width)*System.Convert.ToSingle(Screen.width) + System.Convert.ToSingle(Screen.height)*System.Convert.ToSingle(Screen.height))/Screen.dpi;

        float f_posValue;

        // Figure swipe
        if(Global.f_screenDiameter < 3.5f)
        {
            f_posValue = 3.5f;
        }
        else if(Global.f_screenDiameter > 10.0f)
        {
            f_posValue = 10.0f;
        }
        else
        {
            f_posValue = Global.f_screenDiameter;
        }

        // Interpolates linearly between the phone and pad rates over 3.5 to 10 inches: with the
        // defaults, 6.75 inches gives t = 0.5 and a rate of 12.
        f_swipeRate = f_swipePhone + (f_swipePad - f_swipePhone)*((f_posValue - 3.5f)/(10.0f - 3.5f));

        f_swipeIntervalH = Screen.width/f_swipeRate;
    }

    private void Press()
    {
        // Restarts the hold timer so that straight swimming needs a fresh 0.25-second hold.
        f_swimStraightTime = 0.0f;

        as_tap[Random.Range(0, as_tap.Length)].Play();

        f_currSinkSpeed -= f_liftAmount;
    }

    private void Hold()
    {
        if(!b_swimStraight)
        {
            f_swimStraightTime += Time.deltaTime;
            if(f_swimStraightTime >= 0.25f)
            {
                b_swimStraight = true;
            }
        }
    }

    /// <summary>
    /// Sink speed is zeroed only when leaving straight swimming; a short tap keeps its upward
    /// momentum.
    /// </summary>
    private void Release()
    {
        if(b_swimStraight)
        {
            b_swimStraight = false;
            f_currSinkSpeed = 0.0f;
        }
    }

    private void PressJoy(Vector2 av_input)
    {
        as_tap[Random.Range(0, as_tap.Length)].Play();

        b_watchTap = true;
        v_tapPosition = av_input;        

        // Screen pixels are scaled by 1024/Screen.height, so on a 768-pixel-tall screen a press at
        // y = 384 places the stick base at y = 512.
        tr_joystickParent.localPosition = new Vector3(av_input.x, av_input.y, 0.0f)*(1024.0f/Screen.height);
        tr_joystickControl.localPosition = Vector3.zero;
        tr_joystickParent.gameObject.SetActive(true);
    }

    private void HoldJoy(Vector2 av_input)
    {
        v_deltaPosition = (av_input - v_tapPosition)*(1024.0f/Screen.height);

        // The clamp limits the stick to ±50 scaled units, which caps sink speed at
        // ±50/f_joyMoveAmountY and horizontal speed at ±50/f_joyMoveAmountX.
        v_deltaPosition.x = Mathf.Clamp(v_deltaPosition.x, -50.0f, 50.0f);
        v_deltaPosition.y = Mathf.Clamp(v_deltaPosition.y, -50.0f, 50.0f);

        // Signs are flipped: with the defaults, dragging up by 50 gives a sink speed of -5
        // (rising), and dragging right by 50 gives a horizontal speed of -2.5, which Update turns
        // into movement to the right.
        f_currSinkSpeed = v_deltaPosition.y/-f_joyMoveAmountY;
        f_currHorizontalSpeed = v_deltaPosition.x/-f_joyMoveAmountX;

        tr_joystickControl.localPosition = new Vector3(v_deltaPosition.x, v_deltaPosition.y, 0.0f);
    }

    private void ReleaseJoy()
    {
        b_watchTap = false;
        tr_joystickParent.gameObject.SetActive(false);
        f_currSinkSpeed = 0.0f;
        f_currHorizontalSpeed = 0.0f;
    }

    private void TwoFingerTap()
    {
        // The check keeps a second tap from restarting a flip that is already running.
        if(!IsInvoking("BackFlip")) {
            f_backFlipTime = 0.0f;                
            InvokeRepeating("BackFlip", 0.03f, 0.03f);
        }
    }

    // Public Properties

    public bool DiverCollided {
        get {
            return b_collided;
        }
    }

    public void Init()
    {
        // Control Setup
        if(Global.en_control == ControlType.Flappy)
        {
            // Each control type sets its own maximum tilt; only Joystick leaves the on-screen
            // stick enabled.
            f_maxAngle = f_flappyMaxAngle;
            tr_joystickParent.gameObject.SetActive(false);
        }
        else if(Global.en_control == ControlType.Swipe)
        {
            f_maxAngle = f_swipeMaxAngle;
            tr_joystickParent.gameObject.SetActive(false);
        }
        else if(Global.en_control == ControlType.Joystick)
        {
            f_maxAngle = f_joyMaxAngle;
        }

        Global.ClearGame();
        SetupDiver();
    }

    public void DiverSaved()
    {
        // The track is reset first so that the idle pool and lists exist before CreateObstacles
        // draws from them.
        ResetTrack();
        ResetDiver();
        CreateObstacles();
        ps_respawn.Play();
    }

    public void SetupDiver() {
        o_diverAnim.Resume();
        o_diverAnim.Play("Swim");
        as_swim.Play();
        ps_bubbles.Play();
    }

    public void Collided(bool ab_groundHit)
    {
        // God mode skips the whole death sequence, including the collided flag, so play continues.
        if(!b_godMode)
        {
            b_collided = true;            
            GameMenu.Instance.DiverDead();

            tr_diverParent.localEulerAngles = Vector3.zero;

            o_diverAnim.Play("Dead");
            as_swim.Stop();

            ps_bubbles.Stop();
            if(ab_groundHit)
            {
                // Spawns a ground skull or one random barrel skull effect at the diver's position;
                // the spawned systems can remove themselves via AutoDestruct.
                Instantiate(ps_groundHitSkull, tr_diverParent.position, Quaternion.identity);
            }
            else
            {
                Instantiate(ps_barrelHitSkulls[Random.Range(0, ps_barrelHitSkulls.Length)], tr_diverParent.position, Quaternion.identity);
            }
            
            as_death[Random.Range(0, as_death.Length)].Play();

            // hide joystick
            if(Global.en_control == ControlType.Joystick)
            {
                ReleaseJoy();
            }
        }        
    }

    private void BackFlip()
    {
        // Called every 0.03 seconds with a 0.03 step, so about 34 calls rotate the sprite one full
        // turn in roughly one second.
        tr_diverSprite.localEulerAngles = new Vector3(0.0f, 0.0f, f_backFlipTime*360.0f);
        f_backFlipTime += 0.03f;
        if(f_backFlipTime > 1.0f)
        {
            tr_diverSprite.localEulerAngles = Vector3.zero;
            CancelInvoke("BackFlip");

            key = "BackFlips";
            // A missing count starts at 0, so the first flip records 1.
            if(!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 0);
            }

            i_backFlips = PlayerPrefs.GetInt(key);

            // The persisted count stops at 100, so the achievement unlock fires only on the flip
            // that reaches exactly 100.
            if(i_backFlips < 100)
            {
                i_backFlips++;
                PlayerPrefs.SetInt(key, i_backFlips);

                if(i_backFlips == 100)
                {
                    GPGHandler.Instance.UnlockAchievement(5);
                }
            }
        }
    }

    public void ChestCollected()
    {
        // Each chest plays a sound and raises speed while below the maximum; the fifth chest in a
        // row resets the counter and launches the dolphin from x = 10 at a random height.
        as_chestCollected[Random.Range(0, as_chestCollected.Length)].Play();

        if(f_currGroundSpeed < f_maxGroundSpeed)
        {
            f_currGroundSpeed += f_groundSpeedIncrement;
        }

        i_dolphinCounter++;
        if(i_dolphinCounter >= 5)
        {
            i_dolphinCounter = 0;
            tr_dolphinParent.localPosition = new Vector3(10.0f, Random.Range(-2.25f, 2.5f), 0.0f);
            b_dolphinActive = true;
            b_dolphinHit = false;
            o_dolphinAnim.Play();
            as_dolphin[Random.Range(0, as_dolphin.Length)].Play();
        }
    }

    public void CreateObstacles()
    {
        if(b_noObstacles)
        {
            return;
        }

        // Needs at least seven idle obstacles, because each pass removes one random entry from the
        // pool.
        for(int i = 0; i < 7; i++)
        {
            // get random OBS from idle
            int i_rand = Random.Range(0, l_obstacles_idle.Count);

            GameObject go_obstacleAsset = l_obstacles_idle[i_rand].gameObject;

            // remove OBS from idle
            l_obstacles_idle.RemoveAt(i_rand);

            // activate OBS
            go_obstacleAsset.transform.parent = tr_obstacleParent;
            go_obstacleAsset.SetActive(true);
            
            // position OBS
            if(l_obstacles.Count == 0)
            {
                // The first obstacle starts at x = 10, and each later one is placed 10 units past
                // the previous last, continuing the existing chain.
                go_obstacleAsset.transform.localPosition = (Vector3.right*10.0f);
            }
            else
            {
                go_obstacleAsset.transform.localPosition = l_obstacles[l_obstacles.Count - 1].localPosition + (Vector3.right*10.0f);
            }

            // add OBS to game
            l_obstacles.Add(go_obstacleAsset.transform);

           // Create Chest

           // instantiate
           GameObject go_treasureChest = (GameObject)Instantiate(go_chestPrefab);

           // parent to OBS
           go_treasureChest.transform.parent = tr_obstacleParent;

           // position
           Vector3 v_chestPos = new Vector3(l_obstacles[l_obstacles.Count - 1].localPosition.x + 5.0f, Random.Range(1.0f, 6.0f), 0.0f);
           // Each chest sits 5 units past its obstacle, halfway to the next one, at a random
           // height between 1 and 6.
           go_treasureChest.transform.localPosition = v_chestPos;

           // add to list
           l_chests.Add(go_treasureChest.transform);
        }
    }

    public void DolphinHit()
    {
        // Only the first contact per dolphin pass counts; the flag is cleared when the dolphin
        // relaunches or the track resets.
        if(!b_dolphinHit)
        {
            b_dolphinHit = true;
            ps_beltGained.Play();
            as_dolphinHit.Play();
            RescueHandler.Instance.AddRescue(1);
        }
    }

    private void ResetShark()
    {
        f_sharkCountdown = Random.Range(f_minSharkSpawnTime, f_maxSharkSpawnTime);
        // Parks the shark off-screen at x = 10 and rolls a new spawn delay.
        tr_sharkParent.localPosition = new Vector3(10.0f, 3.0f, 0.0f);
        b_sharkActive = false;
        b_sharkHit = false;
        o_sharkAnim.Stop();
    }

    public void SharkHit()
    {
        // One boost per shark pass: it adds 2 to speed, starts the timer that removes it, and
        // shows the shark label in place of the turtle label.
        if(!b_sharkHit)
        {
            b_sharkHit = true;
            f_speedUpTimer = f_speedUpDuration;
            f_currGroundSpeed += 2.0f;

            go_sharkLabel.SetActive(true);
            if(go_turtleLabel.activeSelf) {
                go_turtleLabel.SetActive(false);
            }

            as_sharkHit.Play();
        }
    }

    private void ResetTurtle()
    {
        f_turtleCountdown = Random.Range(f_minTurtleSpawnTime, f_maxTurtleSpawnTime);
        tr_turtleParent.localPosition = new Vector3(10.0f, 1.5f, 0.0f);
        b_turtleActive = false;
        b_turtleHit = false;
        o_turtleAnim.Stop();
    }

    public void TurtleHit()
    {
        if(!b_turtleHit)
        {
            b_turtleHit = true;
            // Clears every speed gain, including chest boosts, and zeroes the timer so that the
            // pending shark -2 never applies.
            f_currGroundSpeed = f_baseGroundSpeed;
            f_speedUpTimer = 0.0f;
            go_turtleLabel.SetActive(true);
            if(go_sharkLabel.activeSelf) {
                go_sharkLabel.SetActive(false);
            }

            as_turtleHit.Play();
        }
    }
}
