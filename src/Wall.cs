/*
 * Turns the player's collision with a ring wall, obstacle or ramp into a game-over sequence.
 * OnTriggerEnter acts once per enable: it plays crash animations and sounds and records the fail
 * reason in Globals.failCode. It then starts DragonForward, which keeps a character drifting
 * forward for two seconds, and FailRoutine, which pauses the game just after that. OnEnable
 * re-arms shouldHit, so a reactivated wall can hit again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wall : MonoBehaviour
{
    private Ring ring;
    private bool shouldHit;
    private Vector3 tmpPos;
    private Transform thorusParent;
    [SerializeField] bool isRamp;

    private float scaleDownTime = 0.3f;
    private float tmpXPos;
    private bool shouldUpdate;
    [SerializeField] bool obstacleCollider;

    private float ResetCallTime = 2f;
    private float globalSpeed;

    private void Awake()
    {
        ring = GetComponentInParent<Ring>();
        thorusParent = GetComponentInParent<Ring>().transform.GetChild(0);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (shouldHit)
        {
            // Read before menu.PauseSpeed runs below, so the forward drift uses the ring speed at
            // impact.
            globalSpeed = Globals.ringCtrl.ringSpeed;
            if (other.tag == "dragon")
            {

                    Globals.ball.anim.SetTrigger("dragonCollTrig");
                    Globals.ball.anim.SetTrigger("kidCollTrig");
                    Globals.ball.anim.SetBool("dragonColl", true);
                    Globals.ball.anim.SetBool("kidColl", true);
                    // Hands the dragon's body to physics so it reacts to the crash.
                    Globals.ball.dragonRB.isKinematic = false;
                    Globals.ball.isUpdate = false;
                // In the tutorial the pause happens at once rather than after FailRoutine's delay.
                if (Globals.tutorial)
                {
                    Globals.fail = true;
                    Globals.menu.Pause();
                }
                StartCoroutine(DragonForward(true));
            }
            else
            {
                Globals.ball.anim.SetTrigger("kidCollTrig");
                Globals.ball.anim.SetBool("kidColl", true);
              

                    Globals.ball.isUpdate = false;
                if (Globals.tutorial)
                {
                    Globals.fail = true;
                    Globals.menu.Pause();
                }
                StartCoroutine(DragonForward());
            }
            Globals.menu.PauseSpeed();
            shouldHit = false;
            Globals.Sound.PlayCloseFall();

            Globals.Sound.PlayStopCrash();

             Globals.ball.SetUnland();
            // A ramp hit overrides this choice below, so RampHit wins over StopHit, which wins
            // over CutOutHit.
            if (obstacleCollider)
            {
                Globals.failCode = Globals.FailCode.StopHit;
            }
            else
            {
                Globals.failCode = Globals.FailCode.CutOutHit;
            }

            if (isRamp)
            {
                Globals.failCode = Globals.FailCode.RampHit;
            }
            StartCoroutine(FailRoutine());

        }
    }
    
    IEnumerator DragonForward(bool kid = false)
    {
            float timer = 0;
            Transform dragon;
        // The "dragon" tag branch passes true and moves Globals.ball's transform; the other branch
        // moves dragonTrans.
        if (kid)
        {
            dragon = Globals.ball.transform;
        }
        else
        {
            dragon = Globals.ball.dragonTrans;
        }
                while (timer < ResetCallTime)
                {
                    timer += Time.deltaTime;
            // The target is one unit ahead, so each frame moves min(globalSpeed, 1) units along
            // +Z, a per-frame step rather than a per-second one.
            dragon.position = Vector3.MoveTowards(dragon.position, dragon.position + Vector3.forward, globalSpeed);
                    yield return null;
                }
        

    }


    private void OnEnable()
    {
        shouldHit = true;
        shouldUpdate = false;
    }

    private void OnDisable()
    {
        shouldUpdate = false;
    }

    IEnumerator GetCurvatureStart()
    {
        yield return null;

        tmpXPos = transform.position.x;
        // Obstacle colliders sit one level deeper, so the "nonMovable" tag is checked on the
        // grandparent.
        if (obstacleCollider)
        {
            if (transform.parent.parent.CompareTag("nonMovable"))
            {
                shouldUpdate = true;
            }
        }
        else
        {
            if (transform.parent.CompareTag("nonMovable"))
            {
                shouldUpdate = true;
            }
        }
    }

    IEnumerator FailRoutine()
    {
        // Waits 2.1 s, so the pause comes just after DragonForward's 2 s loop ends.
        yield return new WaitForSeconds(ResetCallTime + 0.1f);
        Debug.Log("failRutine");
        Globals.failSlow = false;
        Globals.fail = true;
        Globals.menu.Pause();

    }
}
