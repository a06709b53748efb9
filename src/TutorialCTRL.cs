/*
 * Runs the first-play tutorial as a chain of coroutines, Step1 then Step2 then Step3. Each step
 * waits for distance checkpoints, a landing or input flags on Globals.ball. It then pauses the
 * game, shows a prompt from strings and a hand animation, and unblocks only the steering direction
 * being taught. Once the player responds it unpauses and moves on. The last step clears the
 * tutorial flag, saves it, reports completion to the menu and fades the overlay away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialCTRL : MonoBehaviour
{
	[SerializeField] Animator handAnimator;
	[SerializeField] TextMeshProUGUI text;
	[Multiline, SerializeField] string[] strings;
	[SerializeField] Image handIMG;
	[SerializeField] Image bigArrow;
	[SerializeField] Image vinj;
	float holdTimer;
	[SerializeField] float holdSensitivity = 1;

	void Awake()
	{
		Globals.tutCTRL = this;
		// Registers globally, then deactivates until Starter turns it back on; the coroutines need
		// the object active.
		gameObject.SetActive (false);
	}

	enum HandState
	{
		Idle,
		Hold,
		Left,
		Right
	}
	
	public enum TutorialState
	{
		FirstRing,
		SecondRing,
		Cutout,
		Complete
	}

	public void Starter()
	{
		if (!Globals.tutorial)
		{
			gameObject.SetActive (false);
		}
		else
		{
			gameObject.SetActive (true);
			// A zero-duration CrossFadeAlpha makes the images transparent at once so they can fade
			// in later.
			bigArrow.CrossFadeAlpha (0, 0, true);
			vinj.CrossFadeAlpha (0, 0, true);
			handIMG.CrossFadeAlpha (0, 0, true);
			StartCoroutine (TutorialStep1 ());
		}
	}


	IEnumerator TutorialStep1()
	{
		float timer = 0;

		yield return null;

		// All steering and ball input stay blocked until the run reaches distance 75.
		BlockDown (true);
		BlockRight (true);
		BlockLeft (true);
		Globals.ball.BlockInput (true);

		vinj.CrossFadeAlpha (1, 0.3f, true);

		yield return new WaitUntil (() => Globals.ringCtrl.GetTotalDistance () > 75);

		Globals.ball.JumpAlowed = true;
		HandSt (HandState.Hold);
		Globals.ball.BlockInput (false);
		// TempPause freezes play while a prompt is shown, and each matching TempUnPause resumes it
		// after the player responds.
		Globals.menu.TempPause ();
		// Alpha is set to 0 first so the 0.5 second fade-in restarts for every new prompt.
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [0]);

		timer = 0;

		yield return new WaitUntil (() => Globals.ball.touchEnd);

		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);

		text.text = (strings [0]);

		Globals.menu.TempUnPause ();

		yield return new WaitForSeconds(1.2f);

		// If the score is still under 3 after 1.2 seconds, the tutorial marks a fail and pauses
		// through the menu.
		if (Globals.score < 3)
		{
			Globals.fail = true;
			Globals.menu.Pause ();
		}

		text.CrossFadeAlpha (0, 0, true);
		text.text = (string.Empty);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [2]);

		HandSt (HandState.Hold);
		Globals.menu.TempPause ();
		// Down steering is unblocked only after a new touch starts.
		yield return new WaitUntil (() => Globals.ball.touchStart);
		BlockDown (false);
		text.CrossFadeAlpha (0, 0, true);
		text.text = (string.Empty);

		Globals.menu.TempUnPause ();

		StartCoroutine (TutorialStep2());
	}

	IEnumerator TutorialStep2()
	{
		float timer = 0;
		Globals.ball.tutorialJumpBlock = true;
		// tutState tells other code which tutorial segment is running.
		Globals.tutState = TutorialState.SecondRing;

		yield return null;

		yield return new WaitUntil (() => Globals.ball.IsLanded ());

		Globals.ball.JumpAlowed = false;
		BlockDown (true);
		Globals.ball.BlockInput (true);
		Globals.menu.TempPause ();

		HandSt (HandState.Left);
		
		Globals.ball.BlockInput (false);
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [4]);
		// Only left steering stays open, so the following wait can be satisfied only by steering
		// left.
		BlockRight (true);
		BlockLeft (false);

		yield return new WaitUntil (() => Globals.ball.steerLeft);

		Globals.menu.TempUnPause ();

		BlockLeft (true);
		HandSt (HandState.Idle);
		Globals.ball.tutorialJumpBlock = false;
		// Clears the steer flags so the next steerLeft or steerRight wait needs a fresh input, not
		// the earlier one.
		ResetBallSteer ();
		yield return null;

		// Distance checkpoints 235, 251 and 276 time the prompts for this segment.
		yield return new WaitUntil (()=> Globals.ringCtrl.GetTotalDistance () > 235f);

		Globals.ball.JumpAlowed = true;
		HandSt (HandState.Hold);
		Globals.ball.BlockInput (false);
		Globals.menu.TempPause ();
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [0]);

		timer = 0;

		yield return new WaitUntil(()=> Globals.ball.touchEnd);

		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [0]);
		Globals.menu.TempUnPause ();
		ResetBallSteer ();

		yield return new WaitUntil(()=> Globals.ringCtrl.GetTotalDistance () > 251);

		Globals.ball.JumpAlowed = false;
		HandSt (HandState.Right);
		Globals.ball.BlockInput (true);
		
		Globals.ball.BlockInput (false);
		Globals.menu.TempPause ();
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [3]);

		ResetBallSteer ();
		BlockRight (false);
		BlockLeft (true);
		yield return new WaitUntil (() => Globals.ball.steerRight);
		
		Globals.menu.TempUnPause ();
		HandSt (HandState.Idle);
		Globals.ball.BlockInput (true);
		Globals.ball.tutorialJumpBlock = true;

		yield return new WaitUntil (() => Globals.ringCtrl.GetTotalDistance () > 276f);

		ResetBallSteer ();
		HandSt (HandState.Left);
		Globals.ball.BlockInput (true);
		Globals.ball.BlockInput (false);
		Globals.menu.TempPause ();
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [5]);
		BlockRight (true);
		BlockLeft (false);

		yield return new WaitUntil (() => Globals.ball.steerLeft);
		
		Globals.menu.TempUnPause ();

		BlockLeft (true);
		BlockRight (false);
		HandSt (HandState.Idle);
		Globals.ball.tutorialJumpBlock = false;
		text.CrossFadeAlpha (0, 0, true);
		text.text = (string.Empty);
		Globals.ball.BlockInput (true);

		StartCoroutine (TutorialStep3());
	}

	IEnumerator TutorialStep3()
	{
		Globals.ball.tutorialJumpBlock = true;
		yield return null;

		Globals.tutState = TutorialState.Cutout;

		yield return new WaitUntil(() => Globals.ball.IsLanded());

		BlockDown (true);
		Globals.ball.BlockInput (true);
		// Waits briefly after landing before pausing, so the pause does not land mid-bounce.
		yield return new WaitForSeconds(0.3f);
		Globals.menu.TempPause ();
		HandSt (HandState.Right);
		Globals.ball.BlockInput (false);
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [7]);
		BlockRight (false);
		BlockLeft (true);

		yield return new WaitUntil (() => Globals.ball.steerRight);

		Globals.menu.TempUnPause ();

		BlockRight (true);
		HandSt (HandState.Idle);
		Globals.ball.tutorialJumpBlock = false;
		ResetBallSteer ();

		yield return null;

		Globals.ball.tutorialJumpBlock = true;

		yield return null;

		ResetBallSteer ();

		yield return new WaitUntil(() => Globals.ball.IsLanded());

		BlockDown (true);
		Globals.ball.BlockInput (true);
		yield return new WaitForSeconds(0.2f);
		Globals.menu.TempPause ();
		HandSt (HandState.Right);
		Globals.ball.BlockInput (false);
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [7]);
		BlockRight (false);
		BlockLeft (true);

		yield return new WaitUntil (() => Globals.ball.steerRight);

		Globals.menu.TempUnPause ();

		BlockRight (true);
		HandSt (HandState.Idle);
		Globals.ball.tutorialJumpBlock = false;
		ResetBallSteer ();
		yield return null;
		BlockRight (true);
		yield return new WaitForSeconds (0.2f);
		HandSt (HandState.Hold);
		Globals.menu.TempPause ();
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [6]);

		Globals.ball.BlockInput (true);

		// GetMouseButtonUp is true only in the frame of release. The yield before the next wait
		// keeps this same release from also passing it.
		yield return new WaitUntil (() => Input.GetMouseButtonUp (0));

		HandSt (HandState.Hold);
		Globals.menu.TempPause ();
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [8]);

		Globals.ball.BlockInput (true);
		bigArrow.CrossFadeAlpha (1, 0.2f, true);
		yield return null;
		yield return new WaitUntil (() => Input.GetMouseButtonUp (0));
		bigArrow.CrossFadeAlpha (0, 0.2f, true);

		Globals.menu.TempUnPause ();

		// At distance 395 the final jump prompt appears, and after it the tutorial completes.
		yield return new WaitUntil (() => Globals.ringCtrl.GetTotalDistance () > 395f);

		Globals.ball.JumpAlowed = true;
		HandSt (HandState.Hold);
		Globals.ball.BlockInput (false);

		Globals.menu.TempPause ();
		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [0]);

		yield return new WaitUntil(()=> Globals.ball.touchEnd);

		text.CrossFadeAlpha (0, 0, true);
		text.CrossFadeAlpha (1, 0.5f, true);
		text.text = (strings [0]);
		text.CrossFadeAlpha (0, 0, true);
		text.text = (string.Empty);
		Globals.menu.TempUnPause ();

		// Turns the tutorial off, lifts every steering block and stores "tutorial" as false so
		// later sessions skip it.
		Globals.tutorial = false;

		BlockDown (false);

		BlockRight (false);
		BlockLeft (false);

		PlayerPrefsX.SetBool ("tutorial", false);
		PlayerPrefs.Save ();
     
        Globals.tutState = TutorialState.Complete;

        Globals.menu.ReportTutorialState();
		StartCoroutine (ToFadeOut ());
	}

	void FadeOutHand()
	{
		handIMG.CrossFadeAlpha (0, 0.3f, true);
	}

	void FadeInHand()
	{
		handIMG.CrossFadeAlpha (1, 0.3f, true);
	}

	/// <summary>
	/// Idle clears all three animator bools and fades the hand out. Each other state sets just its
	/// own bool and fades the hand in.
	/// </summary>
	void HandSt(HandState hs)
	{
		switch (hs)
		{
		case HandState.Idle:
			handAnimator.SetBool ("hold",false);
			handAnimator.SetBool ("left", false);
			handAnimator.SetBool ("right",false);
				FadeOutHand();
			break;
		case HandState.Hold:
			handAnimator.SetBool ("hold",true);
			handAnimator.SetBool ("left", false);
			handAnimator.SetBool ("right",false);
			FadeInHand ();
			break;
		case HandState.Left:
			handAnimator.SetBool ("hold",false);
			handAnimator.SetBool ("left", true);
			handAnimator.SetBool ("right",false);
			FadeInHand ();
			break;
		case HandState.Right:
			handAnimator.SetBool ("hold",false);
			handAnimator.SetBool ("left", false);
			handAnimator.SetBool ("right",true);
			FadeInHand ();
			break;
		}
	}

	IEnumerator ToFadeIn()
	{
		yield return null;
	}

	/// <summary>
	/// Fades the vignette over 0.3 seconds, waits that long, then deactivates the whole overlay.
	/// </summary>
	IEnumerator ToFadeOut()
	{
		float timer = 0;
		vinj.CrossFadeAlpha (0, 0.3f, true);
		yield return new WaitForSeconds(0.3f);
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The Block methods set the ball's steering lock flags; true blocks that direction.
	/// </summary>
	void BlockDown(bool bl)
	{
		Globals.ball.steerDownBlock = bl;
	}

	void BlockLeft(bool bl)
	{
		Globals.ball.steerLeftBlock = bl;
	}

	void BlockRight(bool bl)
	{
		Globals.ball.steerRightBlock = bl;
	}

	void ResetBallSteer()
	{
		Globals.ball.steerRight = false;
		Globals.ball.steerLeft = false;
	}
}
