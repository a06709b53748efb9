using UnityEngine;

/// <summary>
/// The rider on the dragon at z 0, driven by touch: a hold charges the jump and a release jumps, a
/// sideways drag changes lane, a drag down in the air dives. Registers itself in Globals.ball in
/// Awake.
/// </summary>
public class BallScr : MonoBehaviour
{
    [SerializeField]
    private PowerBar powerBar;

    [SerializeField]
    private float laneWidth = 2f;

    [SerializeField]
    private float swipeDistance = 50f;

    /// <summary>
    /// Seconds of unscaled time from no charge to a full one, so the hold also charges while the
    /// tutorial has time stopped.
    /// </summary>
    [SerializeField]
    private float holdTime = 1f;

    /// <summary>
    /// Upward speed of a tap and of a full charge: with this gravity they reach about height 5 and
    /// 11, so every ring height can be met.
    /// </summary>
    [SerializeField]
    private float tapJumpSpeed = 16.1f, fullJumpSpeed = 23.9f;

    [SerializeField]
    private float gravity = 26f;

    [SerializeField]
    private float diveSpeed = 40f;

    [SerializeField]
    private float failDelay = 1f;

    public Animator anim;
    public Rigidbody dragonRB;
    public Transform dragonTrans;

    /// <summary>
    /// True only in the frame of a press or of a release.
    /// </summary>
    [HideInInspector]
    public bool touchStart, touchEnd;

    /// <summary>
    /// Set by a lane change and left set; TutorialCTRL clears them.
    /// </summary>
    [HideInInspector]
    public bool steerLeft, steerRight;

    [HideInInspector]
    public bool steerLeftBlock, steerRightBlock, steerDownBlock, tutorialJumpBlock;

    [HideInInspector]
    public bool JumpAlowed = true;

    /// <summary>
    /// Cleared by Wall on a crash, which stops the rider's control and motion until SetKidGravity.
    /// </summary>
    [HideInInspector]
    public bool isUpdate = true;

    private bool inputBlocked, held, swiped, landed = true;
    private int lane;
    private float charge, ySpeed;
    private Vector3 touchPos, dragonPos;
    private string landAnim;

    private void Awake()
    {
        Globals.ball = this;
        dragonPos = dragonTrans.localPosition;
    }

    private void Update()
    {
        touchStart = false;
        touchEnd = false;

        if (!isUpdate)
        {
            return;
        }

        if (inputBlocked)
        {
            held = false;
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchStart = true;
                held = true;
                swiped = false;
                touchPos = Input.mousePosition;
            }

            if (held)
            {
                Swipe(Input.mousePosition - touchPos);
                charge = Mathf.Min(1, charge + Time.unscaledDeltaTime / holdTime);
            }

            if (held && Input.GetMouseButtonUp(0))
            {
                touchEnd = true;
                held = false;

                if (!swiped && landed && JumpAlowed && !tutorialJumpBlock)
                {
                    ySpeed = Mathf.Lerp(tapJumpSpeed, fullJumpSpeed, charge);
                    landed = false;
                }
            }
        }

        if (!held)
        {
            charge = 0;
        }

        powerBar.SetPowerLerp(charge);
        Globals.ringCtrl.SetSpeederLerp(charge);
    }

    /// <summary>
    /// One lane change or dive per touch, once the drag reaches swipeDistance pixels.
    /// </summary>
    private void Swipe(Vector3 drag)
    {
        if (swiped)
        {
            return;
        }

        if (drag.x <= -swipeDistance || drag.x >= swipeDistance)
        {
            swiped = true;
            bool left = drag.x < 0;

            if (left && !steerLeftBlock && lane > -1)
            {
                lane--;
                steerLeft = true;
            }
            else if (!left && !steerRightBlock && lane < 1)
            {
                lane++;
                steerRight = true;
            }
        }
        else if (drag.y <= -swipeDistance)
        {
            swiped = true;

            if (!landed && !steerDownBlock)
            {
                ySpeed = -diveSpeed;
            }
        }
    }

    private void FixedUpdate()
    {
        if (!isUpdate)
        {
            return;
        }

        Vector3 pos = transform.position;
        pos.x = lane * laneWidth;

        if (!landed)
        {
            ySpeed -= gravity * Time.deltaTime;
            pos.y += ySpeed * Time.deltaTime;

            if (pos.y <= 0)
            {
                pos.y = 0;
                ySpeed = 0;
                landed = true;

                if (landAnim != null)
                {
                    anim.SetTrigger(landAnim);
                    landAnim = null;
                }
            }
        }

        transform.position = pos;
    }

    private void OnTriggerEnter(Collider other)
    {
        TargetHit target = other.GetComponent<TargetHit>();

        if (target)
        {
            Globals.effect.GetParticleAtPos(target.transform, Globals.combo);
        }
    }

    public void BlockInput(bool bl)
    {
        inputBlocked = bl;
    }

    public bool IsLanded()
    {
        return landed;
    }

    public void SetUnland()
    {
        landed = false;
    }

    /// <summary>
    /// Plays the trigger when the rider next lands, or at once if landed.
    /// </summary>
    public void PlayAnimCache(string trigger)
    {
        if (landed)
        {
            anim.SetTrigger(trigger);
        }
        else
        {
            landAnim = trigger;
        }
    }

    public void PlayCandyAnim(int candy)
    {
        anim.SetTrigger("candy" + candy);
    }

    /// <summary>
    /// After a fail: the rider back on the track in the centre lane and the dragon under it.
    /// </summary>
    public void ResetBall()
    {
        lane = 0;
        charge = 0;
        ySpeed = 0;
        held = false;
        landed = true;
        transform.position = Vector3.zero;
        dragonTrans.localPosition = dragonPos;
    }

    /// <summary>
    /// At "GO!": the rider is in control again after a crash.
    /// </summary>
    public void SetKidGravity()
    {
        isUpdate = true;
        dragonRB.isKinematic = true;
        anim.SetBool("kidColl", false);
        anim.SetBool("dragonColl", false);
    }

    /// <summary>
    /// The bar filled in bar mode: the run slows as on a crash and fails failDelay seconds later.
    /// </summary>
    public void GameFail()
    {
        Globals.menu.PauseSpeed();
        Invoke("FailRun", failDelay);
    }

    private void FailRun()
    {
        Globals.fail = true;
        Globals.menu.Pause();
    }
}
