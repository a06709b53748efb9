/*
 * Runs a collectible on a ring that shows either one random candy child or a booster. On enable it
 * shows a booster only when the run's total distance has passed a shared threshold and no booster
 * is already out or active; otherwise it shows one random candy. A trigger hit is handled once per
 * enable: a booster is passed to the ring controller, while a candy scores on the parent Ring and
 * flies toward the UI candy cup. On disable it hides all children and releases the shared booster
 * flag if this star claimed it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Star : MonoBehaviour
{
    const int scoreToEnb = 1;
    /// <summary>
    /// Shared by all stars: set by the star that spawns a booster and cleared only by that same
    /// star on disable, so others spawn candy meanwhile.
    /// </summary>
    public static bool GlobalBoosterSpawned;
    /// <summary>
    /// Marks this instance as the holder of GlobalBoosterSpawned, so only the holder clears it in
    /// OnDisable.
    /// </summary>
    bool localBoosterSpawned;
    Ring ring;
    Vector3 starSize;
    bool shouldHit;
    int count;
    Transform thorusParent;
    Vector3 tmpPos;

    [SerializeField] Transform[] candy;
    [SerializeField] Transform speedBoost;
    bool speed;
    [SerializeField] Transform ropeBoost;
    bool rope;
    [SerializeField] Transform dumbBellBoost;
    bool dumbBell;
    int activeChild;
    float tmpXPos;
    bool shouldUpdate;

    /// <summary>
    /// Shared distance threshold for the next booster. It restarts at 1 on a new run and advances
    /// by nextBooster per spawn: spawned past 1, the next waits for distance above 801.
    /// </summary>
    static int boosterOnScore = 1;
    int nextBooster = 800;
    [SerializeField] float scaleDownTime = 0.5f;

    void Awake()
    {
        ring = GetComponentInParent<Ring>();
        count = transform.childCount;
        thorusParent = GetComponentInParent<Ring>().transform.GetChild(0);
        // Cached so OnEnable can restore the scale after a scale-down coroutine shrank it to zero.
        starSize = transform.localScale;
    }

    private void FixedUpdate()
    {
        // Spins in place about world up by 3 degrees per physics step.
        transform.RotateAround(transform.position, Vector3.up, 3.0f);
    }

    private void Update()
    {
        if (shouldUpdate)
        {
            tmpPos = transform.position;

            if (transform.position.x < 0)
            {
                // Pushes x outward with depth, from 0 at z 20 to 8 at z 400, plus the x captured
                // at start. At z 210 the factor is 0.5, giving -4 + tmpXPos. The sign follows the
                // current x, and x exactly 0 is left unchanged.
                tmpPos.x = Mathf.Lerp(0.0f, -8.0f, Mathf.InverseLerp(20f, 400.0f, transform.position.z)) + tmpXPos;
            }
            else if (transform.position.x > 0)
            {
                tmpPos.x = Mathf.Lerp(0.0f, 8.0f, Mathf.InverseLerp(20f, 400.0f, transform.position.z)) + tmpXPos;
            }

            transform.position = tmpPos;

        }

    }

    void OnTriggerEnter(Collider other)
    {
        // One-shot guard, re-armed in OnEnable, so repeated trigger contacts score only once per
        // activation.
        if (shouldHit)
        {
            shouldHit = false;

            if (rope)
            {
                // Booster ids passed to the ring controller: 2 rope, 1 dumbbell, 0 speed.
                Globals.ringCtrl.BoosterActivate(2);
                StartCoroutine(ScaleDown());
                Globals.Sound.PlayBooster();
            }
            else if (dumbBell)
            {
                Globals.ringCtrl.BoosterActivate(1);
                StartCoroutine(ScaleDown());
                Globals.Sound.PlayBooster();
            }
            else if (speed)
            {
                Globals.ringCtrl.BoosterActivate(0);
                StartCoroutine(ScaleDown());
                Globals.Sound.PlayBooster();
            }
            else
            {
                // Publishes which candy child was collected for code outside this class.
                Globals.candyChild = activeChild;

                StartCoroutine(ScaleDownToCandyCup());

                // The boolean tells Ring whether the collider belongs to an object with BallScr in
                // its parents.
                if (other.GetComponentInParent<BallScr>())
                {
                    ring.StarScore(true);
                }
                else
                {
                    ring.StarScore(false);
                }

                Globals.Sound.PlayStar();
            }

        }
    }

    IEnumerator ScaleDownToCandyCup()
    {
        float timer = 0;
        // The UI anchor position is treated as a screen point at depth 10 and converted to world
        // space, giving the fly-to target.
        Vector3 tmp = Globals.candyUIPos.position;
        Vector3 fromPos = transform.position;
        tmp.z = 10;
        tmp = Camera.main.ScreenToWorldPoint(tmp);

        while (timer < scaleDownTime * 2)
        {
            timer += Time.deltaTime;
            // Lerps from the current scale each frame, so shrinking speeds up, and it reaches zero
            // once the ratio hits 1. Position moves linearly over 2 * scaleDownTime, which is 1
            // second by default.
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, timer / (scaleDownTime * 2));
            transform.position = Vector3.Lerp(fromPos, tmp, timer / (scaleDownTime * 2));

            yield return null;
        }
    }

    /// <summary>
    /// Shrinks the booster to zero over 0.15 seconds without moving it.
    /// </summary>
    IEnumerator ScaleDown()
    {
        float timer = 0;
        Vector3 tmp = Globals.candyUIPos.position;
        Vector3 fromPos = transform.position;
        tmp.z = 10;
        tmp = Camera.main.ScreenToWorldPoint(tmp);

        while (timer < 0.15f)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, timer / (0.15f));

            yield return null;
        }
    }

    private void OnDisable()
    {
        // Hides every child, so the next OnEnable starts with only the newly chosen candy or
        // booster visible.
        for (int a = 0; a < count; a++)
        {
            transform.GetChild(a).gameObject.SetActive(false);
        }

        dumbBell = false;
        rope = false;
        speed = false;
        ropeBoost.gameObject.SetActive(false);
        dumbBellBoost.gameObject.SetActive(false);
        speedBoost.gameObject.SetActive(false);

        if (localBoosterSpawned)
        {
            GlobalBoosterSpawned = false;
            localBoosterSpawned = false;
        }
    }

    private void OnEnable()
    {
        // A distance below 1 is taken as a fresh run and restarts the booster threshold.
        if (Globals.ringCtrl.GetTotalDistance() < 1)
        {
            boosterOnScore = 1;
        }

        if (Globals.ringCtrl.GetTotalDistance() > boosterOnScore && !GlobalBoosterSpawned && !Globals.ringCtrl.IsAnyBoosterActive())
        {
            boosterOnScore += nextBooster;
            int rand = Random.Range(0, 3);

            if (rand == 0)
            {
                speedBoost.gameObject.SetActive(true);
                speed = true;
            }
            else if (rand == 1)
            {
                speedBoost.gameObject.SetActive(true);
                speed = true;
            }
            else
            {
                speedBoost.gameObject.SetActive(true);
                speed = true;
            }


            GlobalBoosterSpawned = true;
            localBoosterSpawned = true;
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so any index of candy can be picked.
            activeChild = Random.Range(0, candy.Length);
            candy[activeChild].gameObject.SetActive(true);
        }

        transform.localScale = starSize;
        // Snaps back to the parent's origin, undoing the fly-to-cup movement from the last
        // collection.
        transform.localPosition = Vector3.zero;
        shouldHit = true;
        shouldUpdate = false;
        // Curving stays off until GetCurvatureStart decides after one frame.
        StartCoroutine(GetCurvatureStart());
    }

    IEnumerator GetCurvatureStart()
    {
        // Waits a frame so the parent's placement has settled before world x is read. Only stars
        // under a parent tagged "nonMovable" curve, with that x as their base offset.
        yield return null;

        if (transform.parent.CompareTag("nonMovable"))
        {
            tmpXPos = transform.position.x;
            shouldUpdate = true;
        }
    }
}
