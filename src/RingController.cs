/*
 * Keeps a pool of ring child objects, brings them out by distance travelled, and scrolls the lane,
 * grid and cloud scenery every physics step. It also tracks score, candy (star) score, combo
 * popups and a bar that runs in one of two modes: a time bar filled by ring passes, or a distance
 * bar that fills with travel and ends the run when full. Awake must run first: it clones the
 * rings, builds the parallel slot arrays, gives each Ring its ID and registers itself in Globals.
 * The pause flag starts true; Resume or TutUnPause clear it and PauseViaSpeed sets it again.
 * Boosters run as coroutines and set flags that change bar filling and scoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
/*
    Ring controller script
    Ring spawn manager
    "drive" game controller
*/
public class RingController : MonoBehaviour
{
    /// <summary>
    /// Parallel arrays indexed by child order; that index is also the ID passed to each Ring
    /// through SetID, and the ID DisableRing and EnableRing take.
    /// </summary>
    private Transform[] rings;
    private Ring[] ringScripts;
    private bool[] activeRings;

    /// <summary>
    /// Child count after Awake's cloning; every per-ring loop is bounded by it.
    /// </summary>
    private int count;

    [SerializeField] private Renderer gridMat;
    [SerializeField] private Renderer lane1mat;
    [SerializeField] private Renderer lane2mat;

    [SerializeField]
    [Tooltip("deprecated")]
    private float ringSpawn = 4f;
    /// <summary>
    /// Distance between ring spawns, also the unit for prewarm spacing, fullBarValue and
    /// obstacleSpawn.
    /// </summary>
    [SerializeField] public float ringSpawnOnDistance = 150f;
    /// <summary>
    /// Set in Awake from the ring distance, e.g. 150 * 0.5 = 75.
    /// </summary>
    [HideInInspector] public float obstacleSpawn = 75f;

    [SerializeField] [Range(0f, 1f)] private float obstacleBetweenZeroAndRingDistance = 0.5f;

    [SerializeField] private int scoreTillReducedDistance = 50;
    [SerializeField] private float distanceReduce = 0.8f;


    /// <summary>
    /// Number of rings PreWarm activates at once; prewarm spacing is this times the ring distance,
    /// e.g. 6 * 150 = 900.
    /// </summary>
    [SerializeField] public int preWarmCount = 6;
    [Range(0, 1)]
    public float ringSpeed = 0.3f;
    /// <summary>
    /// Shared scroll offset for the lane and grid textures, wrapped back toward the range -1..1.
    /// </summary>
    private float materialOffset;

    /// <summary>
    /// Starts true, so scenery scrolls at tmpspeed and Spawner holds until a resume.
    /// </summary>
    private bool pause = true;


    private const string mainTex = "_MainTex";
    private const string star = "";

    [Space(20f)]
    [Header("Ring Spawn Settings")]
    //spawn related
    [Range(0, 10)] public int CandyBelowRing = 5;
    [Range(0, 10)] public int CandyInRing = 5;
    [Range(0, 10)] public int CandyAwayFromRing = 5;
    [Range(0, 10)] public int ObstacleAwayFromRing = 5;
    [Range(0, 10)] public int RampObstacle = 5;
    [Range(0, 10)] public int CutoutObstacle = 3;
    [Range(0, 10)] public int StopUnderRing = 3;





    /// <summary>
    /// ringSpeed as read at Start; resume paths give it back to ringSpeed and the rings.
    /// </summary>
    private float tmpspeed;
    private float lastSpeederLerp = 0f;
    private float speedDampVel;

    bool firstEnter;

    //references

    [SerializeField] private TextMeshProUGUI scoreTxt;
    [SerializeField] private TextMeshProUGUI starScore;
    [SerializeField] private Animator perfectAnim;
    [SerializeField] private Animator perfect2Anim;
    [SerializeField] private TextMeshProUGUI infoText;
    [SerializeField] private TextMeshProUGUI info2Text;
    [SerializeField] private TextMeshProUGUI comboMulText;
    bool infTxtInUse = false;


    [SerializeField] private TextMeshProUGUI infoText2;

    [SerializeField] private TopBoosterBar boosterImage;
    int combo;

    float pauseTime;
    float ringSpawnTime;
    int numberOfRings;

    [SerializeField] private CloudMover cloud;

    /// <summary>
    /// Base speed that SetSpeederLerp eases ringSpeed toward; OffsetClouds raises it slowly and
    /// boosters scale it.
    /// </summary>
    float realSpeed;
    float pauseSpeed;
    float speedAtStart;
    float ultraTemp;

    float fixedTimeScale;

    float savedRealSpeed;


    [SerializeField] private TextMeshProUGUI distanceText;
    /// <summary>
    /// Travel since the last spawn; Spawner compares it with the spawn distance and sets it to zero
    /// on each spawn.
    /// </summary>
    float distance;

    public bool preWarmActive = false;
    public float nonPreWarmDistance;
    public float prewarmDistance;




    [Space(20f)]
    [Header("New gameplay settings")]
    [SerializeField]
    private int missedRingToFullBar = 5;

    /// <summary>
    /// Recomputed in Awake as rings-to-full times ring distance, e.g. 5 * 150 = 750.
    /// </summary>
    private float fullBarValue = 1000f;
    /// <summary>
    /// Distance-bar fill; it grows with travel, shrinks on hits, and FixedUpdate fails the run once
    /// it passes fullBarValue.
    /// </summary>
    private float barDesiredVal = 0f;
    private float barVel = 0f;





    [SerializeField]
    private float hitPercentReduction = 15f;
    /// <summary>
    /// Fixed hit reduction, e.g. 15% of 750 = 112.5.
    /// </summary>
    private float standardHitBarReduction;

    [SerializeField]
    private float comboAdditiveReduction = 5f;
    /// <summary>
    /// Extra reduction per combo step on a perfect hit, e.g. 5% of 750 = 37.5.
    /// </summary>
    private float comboReduction;

    private float totalDistance = 0f;

    [SerializeField]
    private float additiveDistanceForObstacle = 50f;
    /// <summary>
    /// One-shot extra distance added to the next spawn threshold; Spawner sets it back to zero once
    /// a ring spawns.
    /// </summary>
    private float additiveDist;

    [SerializeField]
    [Range(0f, 1f)]
    private float starpBarPercent = 0.2f;


    //boosters

    //debug boosters
    [Space(20f)]
    [Header("DOUBLE SPEED BOOST")]
    [SerializeField]
    bool DebugDoubleSpeed = false;

    [SerializeField]
    [Range(0f, 20f)]
    private float doubleBoostDur = 10f;

    [SerializeField]
    [Range(0f, 5f)]
    private float doubleBoostSpeedMul = 2f;

    [SerializeField]
    [Range(0f, 5f)]
    private int doubleBoostScoreMul = 2;

    bool doubleSpeedActive = false;

    [Space(10f)]
    [Header("DUMBBELL BOOST")]
    [SerializeField]
    bool DebugDumbBell = false;

    /// <summary>
    /// Animator trigger names; DumbBellBoost picks one at random each time.
    /// </summary>
    readonly string[] dumbBellWorkout = { "biceps", "bicepsEat", "triceps", "shoulder" }; 

    [SerializeField]
    [Range(0f, 20f)]
    private float dumbBellBoostDur = 10f;

    [SerializeField]
    [Range(0, 100f)]
    private float dumbBellScoreKillPerc = 50;

    bool dumbBellActive = false;

    /// <summary>
    /// Kill percentage as a fraction, e.g. 50 becomes 0.5.
    /// </summary>
    float dumbBellScoreDecrease;




    [Space(10f)]
    [Header("JUMPROPE BOOST")]
    [SerializeField]
    bool DebugJumpRope = false;

    [SerializeField]
    [Range(0f, 20f)]
    private float jumpRopeBoostDur = 10f;

    [SerializeField]
    [Range(0, 100f)]
    private float jumpRopeScoreKillPerc = 70;

    bool jumpRopeActive = false;

    float jumRopeScoreDecrease;

    [SerializeField] BoosterBarControl boosterBar;


    bool weightFail;






    [Header("BarOverTime")]

    [SerializeField]
    private bool useTimeBar = true;

    [SerializeField]
    private bool scoringVariant = true;

    /// <summary>
    /// Bar fill as 0..1, recomputed each physics step from whichever bar mode is in use.
    /// </summary>
    [HideInInspector] public float calBarPerc = 0f;

    /// <summary>
    /// Seconds on the time bar; filling it to fullTimeBar gives a combo bonus and starts it again
    /// from zero.
    /// </summary>
    float timeBarVal;

    [SerializeField] public int fullTimeBar = 30;

    [SerializeField] private int boostersAddTime = 10;

    [SerializeField] private int perfectComboBase = 20;

    [SerializeField] public int ringPassScore = 20;

    [SerializeField] private int perfectAdditive = 2;

    [SerializeField] public int startTimeBar = 20;

    [SerializeField] public int nonringPass = 5;



    /// <summary>
    /// Most recent booster coroutine; ResetScores stops it if a booster flag is still set.
    /// </summary>
    IEnumerator coroutine;

    private bool tutorialDrive = false;

    /// <summary>
    /// State for batching score popups: points and combo bonus gathered during the 0.3 s CacheText
    /// wait are shown as one message.
    /// </summary>
    int ringPassCache = 0;
    int comboBonusCache = 0;
    bool boolseyeCache = false;
    bool CacheIsRunning = false;

    void Awake()
    {
        // Adds 18 copies of the first child as siblings, so the pool holds the existing children
        // plus 18 clones.
        for (int i = 0; i < 18; i++)
        {
            Instantiate(this.transform.GetChild(0), this.transform);

        }

        dumbBellScoreDecrease = dumbBellScoreKillPerc / 100f;
        jumRopeScoreDecrease = jumpRopeScoreKillPerc / 100f;

        obstacleSpawn = ringSpawnOnDistance * obstacleBetweenZeroAndRingDistance;

        // Keeps the physics step length as it was at startup.
        fixedTimeScale = Time.fixedDeltaTime;

        realSpeed = ringSpeed;


        // Registers this controller and the candy counter position in Globals.
        Globals.ringCtrl = this;
        Globals.candyUIPos = starScore.transform;

        //defaults

        speedAtStart = ringSpeed;

        //forward motion
        count = this.transform.childCount;
        rings = new Transform[count];
        ringScripts = new Ring[count];
        activeRings = new bool[count];
        for (int i = 0; i < count; i++)
        {
            rings[i] = this.transform.GetChild(i);
            ringScripts[i] = this.transform.GetChild(i).GetComponent<Ring>();
            // The ID is the slot index, so a ring can free or claim its own activeRings entry.
            ringScripts[i].SetID(i);
            ringScripts[i].ringCtrl = this;
            activeRings[i] = false;
        }

        // Bar values below depend on ringSpawnOnDistance, so they are derived here after the
        // serialized values load.
        fullBarValue = missedRingToFullBar * ringSpawnOnDistance;

        standardHitBarReduction = (hitPercentReduction / 100f) * fullBarValue;

        comboReduction = (comboAdditiveReduction / 100f) * fullBarValue;

        // Starts ScoreTick after one second, then runs it every second.
        InvokeRepeating("ScoreTick", 1f, 1f);

        timeBarVal = startTimeBar;





    }
    /// <summary>
    /// Stores a new best score in PlayerPrefs whenever the current score beats it; skipped while
    /// paused.
    /// </summary>
    void ScoreTick()
    {
        if (Globals.isPause) return;

        if (Globals.score > PlayerPrefs.GetInt("bestScore", 0))
        {
            PlayerPrefs.SetInt("bestScore", Globals.score); PlayerPrefs.Save();
        }

    }

   public void SetScoringVariant(bool bl)
    {
        scoringVariant = bl;
    }

    public void SetStarScore()
    {

        starScore.text = Globals.starScore.ToString();
    }

    /// <summary>
    /// Sets up the prewarm spacing counters, then activates the first batch of rings.
    /// </summary>
    public void PreWarmRings()
    {
        prewarmDistance = preWarmCount * ringSpawnOnDistance;
        nonPreWarmDistance = prewarmDistance;
        StartCoroutine(PreWarm());
    }

    public float GetTotalDistance()
    {
        return totalDistance;
    }

    /// <summary>
    /// Returns the current prewarm distance, then steps it down one ring distance, so calls give
    /// 900, 750, 600 with 6 rings of 150.
    /// </summary>
    public float GetPrewarmDist()
    {
        float tmp = prewarmDistance;
        prewarmDistance -= ringSpawnOnDistance;

        return tmp;
    }

    public float GetNonPreWarmDistance()
    {
        return nonPreWarmDistance;
    }

    public float GetAdditiveDist()
    {
        return additiveDistanceForObstacle;
    }


    public float GetRingSpawnOnDistance()
    {
        return ringSpawnOnDistance;
    }

    public float GetObstacleSpawn()
    {
        return obstacleSpawn;

    }

    /// <summary>
    /// Activates preWarmCount free rings in one frame. preWarmActive is set one frame before and
    /// cleared one frame after.
    /// </summary>
    IEnumerator PreWarm()
    {
        preWarmActive = true;
        yield return null;

        for (int j = 0; j < preWarmCount; j++)
        {
            
            for (int o = 0; o < count; o++)
            {
                if (!activeRings[o])
                {
                    // Codes count down while numberOfRings counts up: with 6 rings from zero they
                    // get 6, 5, 4, 3, 2, 1, and Spawner then goes on from 7.
                    ringScripts[o].ringCode = preWarmCount - numberOfRings++;
                    rings[o].gameObject.SetActive(true);
                    activeRings[o] = true;
                    // Ends the inner search after the first free slot is claimed, so each outer
                    // pass activates one ring.
                    o = count;
                }
            }

        }
        yield return null;
        
        preWarmActive = false;
    }
    /// <summary>
    /// Resets the run's global counters, caps the frame rate at 60 and starts the endless spawn
    /// loop.
    /// </summary>
    private void Start()
    {

        

        Globals.score = 0;
        Globals.starScore = 0;
        Globals.combo = 0;

        Application.targetFrameRate = 60;

        StartCoroutine(Spawner());
        tmpspeed = ringSpeed;



        infoText.text = "+1";
        // Sets the text nearly invisible at once, then fades it fully out, so the info texts begin
        // hidden.
        infoText.CrossFadeAlpha(0.01f, 0f, false);
        infoText.CrossFadeAlpha(0f, 1f, false);

        infoText2.text = "+1";
        infoText2.CrossFadeAlpha(0.01f, 0f, false);
        infoText2.CrossFadeAlpha(0f, 1f, false);


    }

    /// <summary>
    /// The bar fraction is updated even when frozen, e.g. 10 of 30 seconds gives 0.333.
    /// </summary>
    private void FixedUpdate()
    {

        if (useTimeBar)
            calBarPerc = Mathf.InverseLerp(0, fullTimeBar, timeBarVal);
        else
            calBarPerc = Mathf.InverseLerp(0, fullBarValue, barDesiredVal);

        boosterImage.SetBar(calBarPerc);

        // Forced pause or slow failure freezes all scrolling and failure checks.
        if (Globals.forcePause || Globals.failSlow) return;
       
        // weightFail latches, so GameFail is called only once until ResetScores clears it.
        if (!useTimeBar && barDesiredVal > fullBarValue && !weightFail)
        {
            weightFail = true;
            Globals.ball.GameFail();
        }
       
        // While paused the scenery keeps scrolling at tmpspeed, even though ringSpeed is 0, and
        // the return skips travel and bar updates.
        if (pause)
        {
            // Keeps the offset small by dropping whole units; the texture wraps, so dropping whole
            // units leaves the picture unchanged.
            if (materialOffset > 1)
            {
                materialOffset--;
            }

            if (materialOffset < -1)
            {
                materialOffset = 0;
            }

            materialOffset += 0.001f* tmpspeed;

            cloud.MoveCloud(tmpspeed);
           
            // The lanes scroll sideways at 100 times the rate at which the grid scrolls
            // vertically.
            lane1mat.material.SetTextureOffset(mainTex, new Vector2(materialOffset * 100f, 0f));
            lane2mat.material.SetTextureOffset(mainTex, new Vector2(materialOffset * 100f, 0f));
            gridMat.material.SetTextureOffset(mainTex, new Vector2(0f, materialOffset));
            return;
        }
        OffsetClouds();
    }


    /// <summary>
    /// Runs on each unpaused physics step: raises base speed, scrolls scenery, adds travel and bar
    /// fill, and handles the Inspector debug booster toggles.
    /// </summary>
    void OffsetClouds()
    {


        // With a 0.02 step this adds 1/300 per second, so going from 0.3 to the cap of 1 takes
        // about 210 seconds; tutorials skip it.
        if (realSpeed < 1f && !Globals.tutorial)
        {
            realSpeed += Time.fixedDeltaTime / 300f;
        }

        if (materialOffset > 1)
        {
            materialOffset--;
        }

        if (materialOffset < -1)
        {
            materialOffset = 0;
        }

        materialOffset += 0.001f * ringSpeed;

        cloud.MoveCloud(ringSpeed);

        lane1mat.material.SetTextureOffset(mainTex, new Vector2(materialOffset * 100f, 0f));
        lane2mat.material.SetTextureOffset(mainTex, new Vector2(materialOffset * 100f, 0f));
        gridMat.material.SetTextureOffset(mainTex, new Vector2(0f, materialOffset));

        if (!pause)
        {
            // Debug mode and the dumbbell and jump rope boosters stop the bar filling; double
            // speed divides the fill by its multiplier, so it fills at base rate.
            if (!Globals.debug && !dumbBellActive && !jumpRopeActive)
            {
                if (doubleSpeedActive)
                {
                    barDesiredVal += ringSpeed/doubleBoostSpeedMul;
                }
                else
                {
                    barDesiredVal += ringSpeed;
                }
            }

            // Both travel counters grow by the current ring speed; distance drives Spawner.
            totalDistance += ringSpeed;
            distance += ringSpeed;
        }
        







        //debug
        if (DebugDoubleSpeed)
        {
            DebugDoubleSpeed = false;
            BoosterActivate(0);
        }
        if (DebugDumbBell)
        {
            DebugDumbBell = false;
            BoosterActivate(1);
        }
        if (DebugJumpRope)
        {
            DebugJumpRope = false;
            BoosterActivate(2);
        }
    }

    /// <summary>
    /// Frees the slot so Spawner or PreWarm can reuse this ring.
    /// </summary>
    public void DisableRing(int id)
    {
        activeRings[id] = false;
    }
    public void EnableRing(int id)
    {
        activeRings[id] = true;
    }

    /// <summary>
    /// Adds delay before the next spawn: e.g. 150 + 50 = 200 for an obstacle, or 150 + 150 = 300 to
    /// skip a whole ring gap.
    /// </summary>
    public void ActivateDistDelay()
    {
        additiveDist = additiveDistanceForObstacle;
    }
    public void ActivateOneRingDelay()
    {
        additiveDist = ringSpawnOnDistance;
    }

    /// <summary>
    /// Walks the slots in order; at each slot it waits until enough distance has been travelled and
    /// the game is unpaused. A free slot is spawned and the walk starts over from slot 0. A busy
    /// slot makes it wait a frame and try the next one, with the distance condition already met.
    /// </summary>
    IEnumerator Spawner()
    {
        while (true)
        {
            for (int j = 0; j < count; j++)
            {
                yield return new WaitUntil(() => distance > ringSpawnOnDistance + additiveDist);

                yield return new WaitUntil(() => pause == false);
                // Pause is checked again because it may be set between the two waits and this
                // check.
                if (!activeRings[j] && !pause)
                {
                    additiveDist = 0f;

                    // ringCode goes on from the prewarm count, and the candy text is refreshed on
                    // each spawn.
                    ringScripts[j].ringCode = ++numberOfRings;
                    starScore.text = Globals.starScore.ToString();

                    rings[j].gameObject.SetActive(true);
                    ringSpawnTime = Time.time;

                    distance = 0f;
                    break;
                }
                yield return null;

            }
        }

    }



    /// <summary>
    /// Maps 0, 1, 2 to double speed, dumbbell and jump rope; ignored while paused.
    /// </summary>
    public void BoosterActivate(int boostNum)
    {
        if (pause) return;
        switch (boostNum)
        {
            case 0:
                coroutine = DoubleSpeedCor();
                break;
            case 1:
                coroutine = DumbBellBoost();
                break;
            case 2:
                coroutine = JumpRopeBoost();
                break;
            default:
                break;
        }

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// Ramps realSpeed up over about one second, holds for the boost duration with a draining
    /// booster bar, ramps back down, then restores the cached speed.
    /// </summary>
    IEnumerator DoubleSpeedCor()
    {
        float cacheRealSpeed = realSpeed;
        float timer = 0f;

        InfoText2("<size=60%>double booster</size>");

        doubleSpeedActive = true;
        //lerp speed
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            // Smoothstep easing: at timer 0.5 the weight is 0.5, so with speed 0.3 and multiplier
            // 2 realSpeed is 0.45.
            realSpeed = Mathf.Lerp(cacheRealSpeed, cacheRealSpeed * doubleBoostSpeedMul, timer * timer * (3f - 2f * timer));
            yield return null;

        }
        timer = 0f;
        boosterBar.SetOpaque(0);

        while (timer < doubleBoostDur)
        {
            boosterBar.SetValue(1f - (timer / doubleBoostDur));
            timer += Time.deltaTime;

            // Waiting out a pause keeps the boost timer from running during it.
            if (pause)
            {
                yield return new WaitUntil(() => !pause);
            }
            yield return null;

        }

        timer = 0f;
        //lerp speed back
        while (timer < 1f)
        {

            timer += Time.deltaTime;
            realSpeed = Mathf.Lerp(cacheRealSpeed * doubleBoostSpeedMul, cacheRealSpeed, timer * timer * (3f - 2f * timer));
            yield return null;

        }

        realSpeed = cacheRealSpeed;

        boosterBar.SetTransparent();
        yield return null;

        // Cleared one frame after the bar hides, and only then is scoring back to normal.
        doubleSpeedActive = false;
    }

    /// <summary>
    /// In distance-bar mode it drains a share of the full bar spread over the duration, e.g. 0.5 *
    /// 750 = 375 over 10 s. In time-bar mode it waits one second and then adds boostersAddTime
    /// seconds.
    /// </summary>
    IEnumerator DumbBellBoost()
    {
        Globals.ball.anim.SetTrigger(dumbBellWorkout[Random.Range(0, dumbBellWorkout.Length)]);
        float timer = 0f;
        dumbBellActive = true;

        if (!useTimeBar)
        {
            float removedVal = 0f;
            boosterBar.SetOpaque(1);
            while (timer < dumbBellBoostDur)
            {
                timer += Time.deltaTime;
                boosterBar.SetValue(1f - (timer / dumbBellBoostDur));
                if (pause)
                {
                    yield return new WaitUntil(() => !pause);
                }
                if (barDesiredVal > 0)
                {
                    // Each frame removes its share, deltaTime / duration, of the total drain;
                    // draining stops once the bar is at or below zero.
                    barDesiredVal -= dumbBellScoreDecrease * fullBarValue * (Time.deltaTime / dumbBellBoostDur);
                    removedVal += dumbBellScoreDecrease * fullBarValue * (Time.deltaTime / dumbBellBoostDur);
                }
                yield return null;
            }

            boosterBar.SetTransparent();
            removedVal = 0f;
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            timeBarVal += boostersAddTime;
            InfoText("+" + boostersAddTime + "sec");
        }
        yield return null;
        dumbBellActive = false;
    }
    /// <summary>
    /// Same pattern as the dumbbell boost with its own animation and share, e.g. 0.7 * 750 = 525
    /// drained over 10 s.
    /// </summary>
    IEnumerator JumpRopeBoost()
    {
        Globals.ball.anim.SetTrigger("jumpRope");
        float timer = 0f;
        jumpRopeActive = true;

        if (!useTimeBar)
        {
            float removedVal = 0f;
            boosterBar.SetOpaque(2);
            while (timer < jumpRopeBoostDur)
            {
                timer += Time.deltaTime;
                boosterBar.SetValue(1f - (timer / jumpRopeBoostDur));
                if (pause)
                {
                    yield return new WaitUntil(() => !pause);
                }
                if (barDesiredVal > 0)
                {
                    barDesiredVal -= jumRopeScoreDecrease * fullBarValue * (Time.deltaTime / jumpRopeBoostDur);
                    removedVal += jumRopeScoreDecrease * fullBarValue * (Time.deltaTime / jumpRopeBoostDur);
                }
                yield return null;
            }

            boosterBar.SetTransparent();
            removedVal = 0f;
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            timeBarVal += boostersAddTime;
            InfoText("+" + boostersAddTime + "sec");
        }



        jumpRopeActive = false;

    }

    float checkTime()
    {
        return ringSpawnTime - pauseTime;
    }



    //updated on gameplay takeover

    public void SetSpeederLerp(float lrp)
    {
        // Ignored while paused, so ringSpeed stays 0. lrp 0..1 sets a target between realSpeed and
        // 1.3 times it, e.g. 0.3 at 0.5 gives 0.345, and damps toward it faster (0.15 s) when lrp
        // falls than when it rises (0.25 s).
        if (!pause)
        {
            if (lastSpeederLerp < lrp)
            {
                ringSpeed = Mathf.SmoothDamp(ringSpeed, Mathf.Lerp(realSpeed, realSpeed * 1.3f, lrp), ref speedDampVel, 0.25f);
                for (int i = 0; i < count; i++)
                {
                    ringScripts[i].speed = ringSpeed;
                }
                lastSpeederLerp = lrp;
            }
            else
            {
                ringSpeed = Mathf.SmoothDamp(ringSpeed, Mathf.Lerp(realSpeed, realSpeed * 1.3f, lrp), ref speedDampVel, 0.15f);
                for (int i = 0; i < count; i++)
                {
                    ringScripts[i].speed = ringSpeed;
                }
                lastSpeederLerp = lrp;
            }
        }

    }








    public bool IsAnyBoosterActive()
    {
        return jumpRopeActive || dumbBellActive || doubleSpeedActive;
    }

    /// <summary>
    /// Prepares a new run: clears scores, boosters and failure latch, resets speed, travel and bar,
    /// and prewarms rings again.
    /// </summary>
    public void ResetScores()
    {
        Globals.Sound.PlayFalling();
        totalDistance = 0f;
        StopCoroutine(ScoreScale(0));
        Globals.score = 0; numberOfRings = 0;
        
        if (Globals.tutorial)
            timeBarVal = 0f;
        else
            timeBarVal = 0f;

        Star.GlobalBoosterSpawned = false;
        // The stored coroutine is stopped only while a booster flag shows it may still be running.
        if (doubleSpeedActive || dumbBellActive || jumpRopeActive)
        {
            StopCoroutine(coroutine);
        }
        weightFail = false;
        jumpRopeActive = false;
        dumbBellActive = false;
        doubleSpeedActive = false;
        boosterBar.SetTransparent();

        distance = 0;

        // Runs start 10% faster once the stored best score passes 300.
        realSpeed = Globals.bestScScr.intBestScore > 300 ? speedAtStart * 1.1f : speedAtStart;
        additiveDist = 0f;
        // The distance bar starts partly full, e.g. 0.2 * 750 = 150.
        barDesiredVal = Mathf.Lerp(0f, fullBarValue, starpBarPercent);

        comboMulText.text = string.Empty;

        Globals.combo = 0;



        prewarmDistance = preWarmCount * ringSpawnOnDistance;
        nonPreWarmDistance = prewarmDistance;
        StartCoroutine(PreWarm());

        scoreTxt.text = Globals.score.ToString();
        starScore.text = PlayerPrefs.GetInt("star").ToString();
    }



    /// <summary>
    /// Freezes rings by zeroing their speed and sets pause. With disableRings it also hides every
    /// active ring and frees its slot.
    /// </summary>
    public void PauseViaSpeed(bool disableRings = false)
    {
       
            savedRealSpeed = realSpeed;
            pauseSpeed = realSpeed;
            pauseTime = Time.time;
        if (disableRings)
            for (int i = 0; i < count; i++)
            {
                if (activeRings[i])
                {
                    rings[i].gameObject.SetActive(false);
                    activeRings[i] = false;
                }
            }
        pause = true;
        ringSpeed = 0f;
        for (int i = 0; i < count; i++)
        {
            ringScripts[i].speed = ringSpeed;
        }
    }
    /// <summary>
    /// Gives speedAtStart back to the rings but leaves the pause flag as it is.
    /// </summary>
    public void UnPauseViaSpeed()
    {
        ringSpeed = speedAtStart;
        for (int i = 0; i < count; i++)
        {
            ringScripts[i].speed = ringSpeed;
        }
    }
    public void UnPause()
    {
        
        StartCoroutine(Resume());
    }

    /// <summary>
    /// Unpauses at once with no countdown, restoring time scale and tmpspeed.
    /// </summary>
    public void TutUnPause()
    {
        Time.timeScale = 1.0f;
        
        Globals.isPause = false;
        ringSpeed = tmpspeed;
        pause = false;
        for (int i = 0; i < count; i++)
        {
            ringScripts[i].speed = tmpspeed;
        }
        ringSpeed = tmpspeed;
    }

    /// <summary>
    /// Shows a 3-2-1 countdown unless the run has failed, then restores time scale, speed and the
    /// pause flag.
    /// </summary>
    IEnumerator Resume()
    {
        bool playSound = false;
        if (!Globals.fail)
        {
            InfoText("3");
            playSound = true;
            Globals.Sound.PlayCountDown();
            float sec = 0f;
            // Counts 50 frames rather than scaled time, so the countdown still runs if the time
            // scale is 0 until it is restored below.
            while (sec < 1f)
            {
                sec += 0.02f;
                yield return null;
            }
            InfoText("2");
            Globals.Sound.PlayCountDown();
            sec = 0f;
            while (sec < 1f)
            {
                sec += 0.02f;
                yield return null;
            }
            InfoText("1");
            Globals.Sound.PlayCountDown();
            sec = 0f;
            while (sec < 1f)
            {
                sec += 0.02f;
                yield return null;
            }
            Globals.forcePause = false;
        }
        else
        {
            // After a failure there is no countdown, and the base speed goes back to its starting
            // value.
            realSpeed = speedAtStart;
        }
        yield return null;
        if (Globals.failSlow) Globals.failSlow = false;
        if (playSound) Globals.Sound.PlayCountGo();
        Globals.ball.SetKidGravity();
        InfoText("GO!");

        Time.timeScale = 1.0f;
        Globals.isPause = false;
        ringSpeed = tmpspeed;
        pause = false;
        for (int i = 0; i < count; i++)
        {
            ringScripts[i].speed = ringSpeed;
        }
        ringSpeed = tmpspeed;
        yield return null;


    }


    //scoring and what not

    public void Score(bool boolseye = false, bool customScore = false)// TIME BAR ALSO
    {
        // Handles a ring pass or a custom pass. Time-bar mode adds seconds and points;
        // distance-bar mode lowers the bar.
        if (Globals.isPause) return;

        // Time-bar seconds: the base, or nonringPass for custom passes, plus perfectAdditive per
        // combo on a perfect hit, e.g. 20 + 2 * 3 = 26.
        int scoreToAdd = perfectComboBase;
        int pointsToAdd = 0;
        if (customScore)
            scoreToAdd = nonringPass;

        if (!useTimeBar)
        {
            if (boolseye)
            {
                // In bar mode a hit removes bar by the fixed amount plus the combo bonus; it adds
                // no score.
                scoreToAdd = (int)(standardHitBarReduction + comboReduction * Globals.combo);
            }
            else
            {
                scoreToAdd = (int)standardHitBarReduction;
            }
            // E.g. a perfect hit at combo 2: (int)(112.5 + 37.5 * 2) = 187.
            barDesiredVal -= scoreToAdd;
            
        }
        else
        {
            if (boolseye)
            {
                scoreToAdd += perfectAdditive * Globals.combo;
            }
        }

        // The multiplier popup shows only for perfect hits above combo 1; otherwise it is cleared.
        if (Globals.combo > 1 && boolseye)
        {
            comboMulText.text = "x" + Globals.combo.ToString();
            comboMulText.CrossFadeAlpha(1f, 0f, true);
            comboMulText.CrossFadeAlpha(0f, 2f, true);
        }
        else
        {
            comboMulText.text = string.Empty;
            comboMulText.CrossFadeAlpha(0f, 0f, true);
        }

        // Every third combo step plays one animation; with no combo there is a 1 in 10 chance
        // (0..9 equals 1) of another.
        if (Globals.combo > 0)
        {
            if (Globals.combo % 3 == 0)
            {
                Globals.ball.PlayAnimCache("gymnist");
            }
        }
        else
        {
            if (Random.Range(0, 10) == 1)
            {
                Globals.ball.PlayAnimCache("towel");
            }
        }

        if (!useTimeBar)
        {
            if (barDesiredVal < 0)
            {
                barDesiredVal = 0;
            }
        }
        

        if (!useTimeBar)
        {
            InfoText("+" + ringPassScore.ToString() + "\n" + "<size=55%>+" + (scoreToAdd*2) + "</size><size=35%>sec</size>", boolseye);
        }
        else
        {
            // Points: nonringPass for custom passes, otherwise ring score plus combo, doubled by
            // double speed, e.g. 20 + 3 = 23 or 46.
            pointsToAdd = customScore? nonringPass : doubleSpeedActive ? (ringPassScore + Globals.combo)*2 : (ringPassScore + Globals.combo);
            ringPassCache += pointsToAdd;
        
            
            timeBarVal += scoreToAdd;

            // Filling the time bar resets it to zero and adds a 30-point combo bonus to the score
            // and the popup.
            if (timeBarVal >= fullTimeBar)
            {
                timeBarVal = 0;
                comboBonusCache += 30;
                pointsToAdd += 30;
            }
            if (boolseye)
                boolseyeCache = true;

            // Only the first score in a 0.3 s window starts CacheText; later ones add to the
            // caches it will show.
            if (!CacheIsRunning)
            {
                CacheIsRunning = true;
                StartCoroutine(CacheText());
            }
        }
        int oldscore = Globals.score;
        Globals.score += pointsToAdd;
            StartCoroutine(ScoreScale(oldscore));

    }

    /// <summary>
    /// After 0.3 s shows the gathered points, with any combo bonus, as one popup, then clears the
    /// caches so the next score starts a new batch.
    /// </summary>
    IEnumerator CacheText()
    {
        yield return new WaitForSeconds(0.3f);
        if (comboBonusCache == 0)
        {
            InfoText("+" + ringPassCache.ToString(), boolseyeCache);
        }
        else
        {
            InfoText("+" + ringPassCache.ToString() + " <color=#fa6>" + "<size=55%>(+"
                + comboBonusCache.ToString() + "</size><size=35%>combo</size><size=55%>)</size>", boolseyeCache);
            comboBonusCache = 0;
        }
        ringPassCache = 0;

        boolseyeCache = false;
        CacheIsRunning = false;
    }

    /// <summary>
    /// Adds one candy, or two under double speed, saves a new candy best, plays a candy animation
    /// (1 in 10 uses variant 3) and adds ring-pass points into the popup batch.
    /// </summary>
    public void StarScore(bool playAnim = true, int scoreToAdd = 20)
    {
        if (Globals.isPause) return;
        
        Globals.starScore++;

        if (doubleSpeedActive)
            Globals.starScore++;

        SetStarScore();
        StartCoroutine(CandyScoreScale());
        if (Globals.starScore > PlayerPrefs.GetInt("star", 0))
        {
            PlayerPrefs.SetInt("star", Globals.starScore);PlayerPrefs.Save();
        }

        if (playAnim)
        {
            if (Random.Range(0, 10) == 1)
            {
                Globals.ball.PlayCandyAnim(3);
            }
            else
            {
                Globals.ball.PlayCandyAnim(1);
            }
        }

        int oldscore = Globals.score;
        Globals.score += doubleSpeedActive ? ringPassScore*2 : ringPassScore;
        
        StartCoroutine(ScoreScale(oldscore));

        ringPassCache += doubleSpeedActive ? ringPassScore * 2 : ringPassScore;

            if (!CacheIsRunning)
        {
            CacheIsRunning = true;
            StartCoroutine(CacheText());
        }
    }

    /// <summary>
    /// Shows a fading popup; a non-perfect call triggers the notPerfect animation and clears this
    /// class's combo field, not Globals.combo.
    /// </summary>
    public void InfoText(string str, bool boolseye = false)
    {
        if(boolseye)
        {
            perfectAnim.SetTrigger("perfect");

        }
        else
        {
            combo = 0;
            perfectAnim.SetTrigger("notPerfect");
            infoText.color = Color.white;
        }
        infoText.text = str;
        infoText.CrossFadeAlpha(1f, 0f, true);
        infoText.CrossFadeAlpha(0f, 2f, true);
    }
    public void InfoText2(string str, bool boolseye = false)
    {
        if (boolseye)
        {
        }
        else
        {
            combo = 0;
            info2Text.color = Color.white;
        }
        info2Text.text = str;
        info2Text.CrossFadeAlpha(1f, 0f, true);
        info2Text.CrossFadeAlpha(0f, 2f, true);
    }
   public void InfoTextCDY(string str, bool boolseye = false)
    {

    }

    void UnUseText()
    {
        infTxtInUse = false;
    }

    /// <summary>
    /// Counts the score text up from oldScore to the current score over 0.25 s while shrinking it
    /// from 1.1 to normal size.
    /// </summary>
    IEnumerator ScoreScale(int oldScore)
    {
        float timer = 0f;
        float animLength = 0.25f; //for how long we lerp size and time together

        while (timer < animLength)
        {
            timer += Time.deltaTime;
            scoreTxt.text = ((int)Mathf.Lerp(oldScore, Globals.score, timer / animLength)).ToString();
            scoreTxt.transform.localScale = Vector3.one * Mathf.Lerp(1.1f, 1f, timer / animLength);
            yield return null;

        }
    }

    /// <summary>
    /// Gives the candy counter the same 0.25 s shrink pulse, without counting.
    /// </summary>
    IEnumerator CandyScoreScale()
    {
        float timer = 0f;
        float animLength = 0.25f; //for how long we lerp size and time together

        while (timer < animLength)
        {
            timer += Time.deltaTime;
            starScore.transform.localScale = Vector3.one * Mathf.Lerp(1.1f, 1f, timer / animLength);
            yield return null;

        }
    }
}
