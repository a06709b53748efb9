/*
 * Moves a ring toward z -55 on a curved path and sets up what it carries each time it is enabled.
 * The first Awake of any Ring builds a static queue of type codes 0 to 6 from RingController's
 * counts and shuffles it. On each OnEnable the ring reports its pool id, picks a lane and height
 * and is placed ahead by a controller distance. Prepare then draws the next type code and arranges
 * the candy, wall, ramp or cutout. FixedUpdate moves the ring, bends its height and animates the
 * torus, and the ring disables itself past z -45.
 */
using UnityEngine;

public class Ring : MonoBehaviour {
	Vector3 direction;
	int poolId;
	[SerializeField]
	public float speed=1;

	public bool isHit=true;

	/// <summary>
	/// These static fields are shared by every Ring: the first Awake fills the queue, and all rings
	/// advance the one cursor nextInQueue.
	/// </summary>
	static bool queueSet = false;

	static int nextInQueue = 0;
	int queueMaxVal = 4;
	static int queueLength;
	static int[] typeQueue = null;

	[SerializeField]
	float minHeight = 5;
	[SerializeField]
	float minHeightAfterTreshold = 5;
	[SerializeField]
	float lowerMinTreshold = 50;
	[SerializeField]
	float maxHeight = 10;

	[SerializeField]
	int laneMultiplyer = 2;

	[SerializeField]
	Transform matLeft,matCenter,matRight;

	[SerializeField]
	float scaleUpFactor = 1.5f;
	[SerializeField]
	[Range(0,1)]
	float underScalePowerPerc = 0.8f;
	[SerializeField]
	float ringUpscale = 1.2f;

	Vector3 candyScale;
	Transform starTrans;
	Transform sumholder;
	Transform wall;



	[HideInInspector]
	public RingController ringCtrl;

	[SerializeField]
	Transform movableHolder;
	[SerializeField]
	Transform nonMovableHolder;

	[SerializeField]
	Transform thorusForScale;

	Vector3 tmpv3 = Vector3.zero;

	[SerializeField]
	Transform rampHolder;
	[SerializeField]
	Transform cutOut;

	bool scaleThorus = false;
	Vector3 thorusSavedScale;

	bool radialMove = false;
	bool UpDownMove = false;
	Vector3 posCurve;
	float ringY=0;

	[SerializeField]
	int thisIsType;

	[SerializeField]
	Vector3 storedThorusScale;

	public int ringCode = 0;

	void Awake() {
		if (!queueSet) {
			ringCtrl = GetComponentInParent<RingController> ();
			// Each count adds that many slots of its type code in order, so counts 2, 3, 0...
			// begin the queue as 0, 0, 1, 1, 1.
			queueLength = ringCtrl.CandyBelowRing + ringCtrl.CandyInRing + ringCtrl.CandyAwayFromRing + ringCtrl.ObstacleAwayFromRing + ringCtrl.RampObstacle + ringCtrl.CutoutObstacle + ringCtrl.StopUnderRing;
			typeQueue = new int[queueLength];
			for (int i = 0; i < queueLength; i++) {
				if (i < ringCtrl.CandyBelowRing) {
					typeQueue [i] = 0;
				} else if (i < ringCtrl.CandyBelowRing + ringCtrl.CandyInRing) {
					typeQueue [i] = 1;
				} else if (i < ringCtrl.CandyBelowRing + ringCtrl.CandyInRing + ringCtrl.CandyAwayFromRing) {
					typeQueue [i] = 2;
				} else if (i < ringCtrl.CandyBelowRing + ringCtrl.CandyInRing + ringCtrl.CandyAwayFromRing + ringCtrl.ObstacleAwayFromRing) {
					typeQueue [i] = 3;
				} else if (i < ringCtrl.CandyBelowRing + ringCtrl.CandyInRing + ringCtrl.CandyAwayFromRing + ringCtrl.ObstacleAwayFromRing + ringCtrl.RampObstacle) {
					typeQueue [i] = 4;
				} else if (i < ringCtrl.CandyBelowRing + ringCtrl.CandyInRing + ringCtrl.CandyAwayFromRing + ringCtrl.ObstacleAwayFromRing + ringCtrl.RampObstacle + ringCtrl.CutoutObstacle) {
					typeQueue [i] = 5;
				} else if (i < ringCtrl.CandyBelowRing + ringCtrl.CandyInRing + ringCtrl.CandyAwayFromRing + ringCtrl.ObstacleAwayFromRing + ringCtrl.RampObstacle + ringCtrl.CutoutObstacle + ringCtrl.StopUnderRing) {
					typeQueue [i] = 6;
				}
			}
			// The shuffle is done once, so the same type order repeats each time nextInQueue wraps.
			typeQueue = ShuffleArray (typeQueue);
			queueSet = true;
		}
		// Saved so Prepare can restore the torus scale on each enable.
		thorusSavedScale = thorusForScale.localScale;

		// The int range gives -1, 0 or 1, and multiplying by laneMultiplyer (default 2) gives lane
		// x of -2, 0 or 2; only the matching marker stays active.
		int startingTransform = Random.Range (-1, 2);
		startingTransform *= laneMultiplyer;

		if (startingTransform == (-1 * laneMultiplyer)) {
			matLeft.gameObject.SetActive (true);
			matRight.gameObject.SetActive (false);
			matCenter.gameObject.SetActive (false);
		} else if (startingTransform == 0) {
			matCenter.gameObject.SetActive (true);
			matLeft.gameObject.SetActive (false);
			matRight.gameObject.SetActive (false);
		} else if (startingTransform == (1 * laneMultiplyer)) {
			matRight.gameObject.SetActive (true);
			matLeft.gameObject.SetActive (false);
			matCenter.gameObject.SetActive (false);
		}

		// These child paths assume the first child holds the candy three levels down and the wall
		// as its second child.
		starTrans = transform.GetChild (0).GetChild (0).GetChild (0);
		sumholder = transform.GetChild (0);
		candyScale = Vector3.one * 50;
		wall = transform.GetChild (0).GetChild (1);
		ringCtrl = FindObjectOfType<RingController> ();
		// direction is the point MoveTowards heads for; z -55 lies beyond the -45 cutoff, so the
		// ring disables itself before arriving.
		direction = new Vector3(startingTransform,Random.Range(minHeight,maxHeight),-55);
		ringY = direction.y;
		// speed is the largest step per fixed update.
		speed = ringCtrl.ringSpeed;
	}
	int[] ShuffleArray(int[] array){
		System.Random rnd = new System.Random ();
		// Swaps each slot from the end with an index at or below it, so each order is as likely.
		for (var i = array.Length; i > 0; i--) {
			int j = rnd.Next (i);
			var temp = array [j];
			array [j] = array [i-1];
			array [i-1] = temp;
		}
		return array;
	}

	void FixedUpdate(){

		if (Time.timeScale == 0) {
			return;
		}
			transform.position = Vector3.MoveTowards (transform.position, direction, speed);



			posCurve = transform.position;
			// Height drops by the cube of z: at z 500 the ring is 5 below ringY, at z 0 it is at
			// ringY, and at z -45 it is about 0.004 above.
			posCurve.y = ringY - posCurve.z * posCurve.z * posCurve.z * 0.00000004f;

			transform.position = posCurve;

			// Setting the ring inactive runs OnDisable first, which returns its id to the
			// controller.
			if (transform.position.z < -45) {
				gameObject.SetActive (false);
				isHit = false;
			}
			if (transform.position.x > 0f) {
				// The holder slides sideways on the ring's side: z of 20 or less gives 0, z 210
				// gives 400 and z 400 or more gives 800. A centre ring keeps the zero set in
				// OnEnable.
				sumholder.localPosition = Vector3.Lerp (Vector3.zero, Vector3.right * 800, Mathf.InverseLerp (20, 400, transform.position.z));
			} else if (transform.position.x < 0f) {
				sumholder.localPosition = Vector3.Lerp (Vector3.zero, Vector3.left * 800, Mathf.InverseLerp (20, 400, transform.position.z));
			}

			if (radialMove) {
				// PingPong of fixedTime/2 goes 0 to 1 and back every 4 seconds, so the torus
				// swings 200 units either way along its forward axis.
				thorusForScale.localPosition = Vector3.Lerp (-(thorusForScale.forward * 200), thorusForScale.forward * 200, Mathf.PingPong ((Time.fixedTime) / 2, 1));

			}
			if (UpDownMove) {
				tmpv3 = thorusForScale.localPosition;
				// With the default heights 5 and 10, the torus y swings between -200 and 150.
				tmpv3.y = Mathf.Lerp (-(minHeight * 40), maxHeight * 15, Mathf.PingPong ((Time.fixedTime) / 2, 1));
				thorusForScale.localPosition = tmpv3;
			}

	}
	/// <summary>
	/// Scores only while isHit is false. Setting it true blocks further hits until TurnHitOn clears
	/// it 0.5 seconds later, after which the same ring can score again.
	/// </summary>
	public void Hit(bool boolsEye,bool customScore = false){
		if (!isHit) {
			if (boolsEye) {
				
				Globals.Sound.PlayHitBoolsEye ();
			} else {
				Globals.Sound.PlayHit ();
			}
			isHit = true;
			ringCtrl.Score (boolsEye,customScore);
			Invoke ("TurnHitOn", 0.5f);
			
		}
	}
	void TurnHitOn(){
		isHit = false;
	}



	//Pozvati Enablovanje Prstena
	void OnEnable () {
		// isHit starts true, so clearing it here lets a fresh ring be hit.
		if (isHit) {
			isHit = false;
		}
		ringCtrl.EnableRing (poolId);
		RingPosSetup ();
		transform.position = direction;
		sumholder.localPosition = Vector3.zero;

		rampHolder.gameObject.SetActive (false);
		rampHolder.localPosition = Vector3.zero;
		// The ring is first placed at direction, at z -55, and then pushed forward by the
		// controller's warm-up or normal distance; Prepare may push it further.
		if (ringCtrl.preWarmActive) {
			transform.position = direction + Vector3.forward * ringCtrl.GetPrewarmDist ();

		} else {
			transform.position = direction + Vector3.forward * ringCtrl.GetNonPreWarmDistance ();

		}
		Prepare ();


		// This sets the same sideways offset as FixedUpdate so the first frame already matches.
		if (transform.position.x > 0f) {
			sumholder.localPosition = Vector3.Lerp (Vector3.zero, Vector3.right * 800, Mathf.InverseLerp (20, 400, transform.position.z));
		} else if (transform.position.x < 0f) {
			sumholder.localPosition = Vector3.Lerp (Vector3.zero, Vector3.left * 800, Mathf.InverseLerp (20, 400, transform.position.z));
		}
		// Prepare has already counted this ring in ringNum. While the best score is under 300,
		// ring 6 or earlier gets ringUpscale times the stored scale, ring 8 gets 1.1 times it at
		// the default 1.2, and ring 10 onward gets the stored scale.
		if (Globals.bestScScr.intBestScore < 300) {
			thorusForScale.localScale = Vector3.Lerp (storedThorusScale * ringUpscale, storedThorusScale, Mathf.InverseLerp (6, 10, Globals.ringNum));
		}

	}
	void RingPosSetup(){
		UpDownMove = false;
		radialMove = false;


		int startingTransform = GetTutX ();

		if (startingTransform == (-1 * laneMultiplyer)) {
			matLeft.gameObject.SetActive (true);
			matRight.gameObject.SetActive (false);
			matCenter.gameObject.SetActive (false);

		} else if (startingTransform == 0) {
			matCenter.gameObject.SetActive (true);
			matLeft.gameObject.SetActive (false);
			matRight.gameObject.SetActive (false);

		} else if (startingTransform == (1 * laneMultiplyer)) {
			matRight.gameObject.SetActive (true);
			matLeft.gameObject.SetActive (false);
			matCenter.gameObject.SetActive (false);

		}
		UpDownMove = false;
		radialMove = false;

		cutOut.gameObject.SetActive (false);


		starTrans.gameObject.SetActive (false);
		wall.gameObject.SetActive (false);


		direction = new Vector3(startingTransform,Random.Range(minHeight,maxHeight),-55);
		// When the score passes lowerMinTreshold, minHeightAfterTreshold replaces minHeight as the
		// lower bound for the height.
		direction = new Vector3(startingTransform,Random.Range((Globals.score > lowerMinTreshold? minHeightAfterTreshold : minHeight),maxHeight),-55);
		// ringY is the base height that FixedUpdate bends by z.
		ringY = direction.y;
	}
	/// <summary>
	/// In the tutorial, ringCode 1 takes the centre lane and 2 the left lane. Other codes, and all
	/// rings outside the tutorial, get a random lane.
	/// </summary>
	int GetTutX(){
		if (Globals.tutorial) {
			switch (ringCode) {
			case 1: {
					return 0;
				}
			case 2: {
					return -1 * laneMultiplyer;
				}
			default: {
					return Random.Range (-1, 2) * laneMultiplyer;
				}

			}
		} else {
			return Random.Range (-1, 2) * laneMultiplyer;
		}
	}
	/// <summary>
	/// Codes 1 and 2 give a wall that moves with the ring and code 3 gives a cutout; Prepare calls
	/// this only for codes below 4, so any other code gets candy inside the ring.
	/// </summary>
	int TutorialRingType (){
		switch (ringCode) {
		case 1: {
				
				return 6;
			}
		case 2: {
				return 6;
			}
		case 3: {
				return 5;
			}
		default: {
				return 1;
			}
		}
	}
	/// <summary>
	/// During warm-up, the ring whose pool id is the last warm-up slot still uses up one queue
	/// entry but then returns, leaving its carried objects switched off.
	/// </summary>
	void Prepare(){
		int prewarmCodeSet = 0;
		Globals.ringNum += 1;
		if (ringCtrl.preWarmActive) {
			radialMove = false;
			UpDownMove = false;
			thorusForScale.eulerAngles = Vector3.zero;
			if (poolId == (Globals.ringCtrl.preWarmCount - 1)) {
				prewarmCodeSet = -1;
			} else {
				prewarmCodeSet = 0 ;
			}

		}


		// Every enabled ring advances the shared cursor, and it wraps to 0 at the end of the
		// queue.
		int ringType = typeQueue [nextInQueue++];


		if (nextInQueue >= queueLength) {
			nextInQueue = 0;
		}
		if (prewarmCodeSet < 0) {
			return;
		}
		if (prewarmCodeSet > 0) {
			ringType = prewarmCodeSet;
		}
		// PRE WARM SET
		if (ringCtrl.preWarmActive) {
			int inc = 0;
			// During warm-up, obstacle types 3 to 6 are skipped by drawing more entries; if 52
			// draws in a row are all obstacles, it throws.
			while ((ringType == 3) || (ringType == 4) || (ringType == 5) || (ringType == 6)) {
				ringType = typeQueue [nextInQueue++];
				if (nextInQueue >= queueLength) {
					nextInQueue = 0;
				}
				if (inc++ > 50) {
					throw new System.Exception ("Ne mos logikom da samo stopove stavljas pre 90score");
				}
			}
		}
		if (Globals.tutorial && ringCode < 4) {
			ringType = TutorialRingType ();
		}


		// RingController sets ringCode to the spawn order just before the enable, so the tutorial
		// checks above read this ring's order; it is then replaced by the pool id.
		ringCode = poolId;

		thisIsType = ringType;
		// Height is normalised between minHeight and maxHeight: with 5 and 10, y 7 gives 0.4,
		// inside the bands that turn on vertical swinging.
		float yHeight = Mathf.InverseLerp (minHeight, maxHeight, transform.position.y);
		UpDownMove = false;
		radialMove = false;
		// Above a score of 10 the torus swings and is tilted on x by -40 to -1 or 0 to 39 degrees.
		if (Globals.score > 10) {
			radialMove = true;
		}
		thorusForScale.localPosition = Vector3.zero;
		thorusForScale.localScale = thorusSavedScale;
		if (Globals.score > 10) {
			int tiltSide = Random.Range (0, 2);

			if (tiltSide == 0) {
				thorusForScale.eulerAngles = new Vector3 (Random.Range (-40, 0), 0, 0);
			} else {
				thorusForScale.eulerAngles = new Vector3 (Random.Range (0, 40), 0, 0);
			}
		} else {
			thorusForScale.eulerAngles = Vector3.zero;
		}
		thorusForScale.gameObject.SetActive (true);
		// Type 0 puts an enlarged candy on the ground under the ring, -10 to 9 units along z,
		// moving with the ring.
		if (ringType == 0) {
			if ((yHeight > 0.35f) && (yHeight < 0.45f)) {
				UpDownMove = true;
			}
			starTrans.gameObject.SetActive (true);
			starTrans.SetParent (movableHolder);
			starTrans.localScale = candyScale * scaleUpFactor;
			starTrans.position = new Vector3 (transform.position.x, 0, transform.position.z + Random.Range (-10, 10));
			wall.gameObject.SetActive (false);
		} else if (ringType == 1) {
			starTrans.gameObject.SetActive (true);
			starTrans.SetParent (movableHolder);
			wall.gameObject.SetActive (false);
			starTrans.localScale = candyScale;
			starTrans.position = transform.position;

		} else if (ringType == 2) {
			if ((yHeight > 0.35f) && (yHeight < 0.45f)) {
				UpDownMove = true;
			}
			starTrans.SetParent (nonMovableHolder);
			wall.gameObject.SetActive (false);
			int lane = Random.Range (-1, 2) * laneMultiplyer;

			starTrans.gameObject.SetActive (true);
			starTrans.localScale = candyScale * scaleUpFactor;
			starTrans.position = new Vector3 (lane, 0, transform.position.z - (ringCtrl.GetRingSpawnOnDistance () / 2));
		} else if (ringType == 3) {
			if ((yHeight > 0.34f) && (yHeight < 0.45f)) {
				UpDownMove = true;
			}
			transform.position = transform.position + Vector3.forward * ringCtrl.GetAdditiveDist ();
			ringCtrl.ActivateDistDelay ();
			wall.SetParent (nonMovableHolder);
			starTrans.gameObject.SetActive (false);
			int lane = Random.Range (-1, 2) * laneMultiplyer;

			wall.gameObject.SetActive (true);
			wall.position = new Vector3 (lane, 0, transform.position.z - (ringCtrl.GetObstacleSpawn () + ringCtrl.GetAdditiveDist ()) / 2);
		} else if (ringType == 4) {
			transform.position = transform.position + Vector3.forward * ringCtrl.GetRingSpawnOnDistance ();
			ringCtrl.ActivateOneRingDelay ();
			rampHolder.gameObject.SetActive (true);
			starTrans.gameObject.SetActive (false);
			wall.gameObject.SetActive (false);
			rampHolder.position = new Vector3 (0, 6, transform.position.z - ringCtrl.GetRingSpawnOnDistance ());
		} else if (ringType == 5) {
			if ((yHeight > 0.34f) && (yHeight < 0.45f)) {
				UpDownMove = true;
			}
			if (Globals.score > 2) {
				transform.position = transform.position + Vector3.forward * ringCtrl.GetRingSpawnOnDistance ();
			}
			ringCtrl.ActivateOneRingDelay ();
			cutOut.SetParent (nonMovableHolder);
			starTrans.gameObject.SetActive (false);
			int lane = 0;

			cutOut.gameObject.SetActive (true);
			if (Globals.score > 2) {
				cutOut.position = new Vector3 (lane, 0, transform.position.z - (ringCtrl.GetRingSpawnOnDistance ()));
			} else {
				cutOut.position = new Vector3 (lane, 0, transform.position.z);
				thorusForScale.gameObject.SetActive (false);
			}
		} else if (ringType == 6) {
			if ((yHeight > 0.4f) && (yHeight < 0.45f)) {
				UpDownMove = true;
			}
			wall.position = new Vector3 (transform.position.x, 0, transform.position.z + Random.Range (-5, 5));
			wall.gameObject.SetActive (true);
			wall.SetParent (movableHolder);
			starTrans.gameObject.SetActive (false);
		}
	}
	//Pozvati Disablovanje prstena
	void OnDisable(){
		ringCtrl.DisableRing (poolId);
	}
	/// <summary>
	/// Forwards a fixed value of 20 to the controller.
	/// </summary>
	public void StarScore(bool playAnim = false ){
		ringCtrl.StarScore (playAnim,20);


	}
	/// <summary>
	/// poolId identifies this ring to EnableRing and DisableRing and is copied into ringCode by
	/// every Prepare.
	/// </summary>
	public void SetID(int id){
		poolId = id;
	}

	public int GetID(){
		return poolId;
	}
}
