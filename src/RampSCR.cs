/*
 * Drives an object that moves along z. On enable it places the sign child at one of three offsets
 * at random and picks a z at which the ramp may drop. Each frame it slides the object's x with its
 * distance and damps the rotated child's z angle toward targetRot. It also plays a sound once when
 * a lowered ramp passes z 0. OnDisable restores the starting rotation, velocity and flags so the
 * next enable starts fresh.
 */
using UnityEngine;

public class RampSCR : MonoBehaviour {

	float targetRot = -90f;

	float rotVel = 0;

	[SerializeField]
	[Range(0,1)]
	float dampPWR = 0.5f;

	[SerializeField]
	Transform objToMove;
	Vector3 tmp = Vector3.zero,tmp2 = Vector3.zero,tmpPos;

	[SerializeField]
	Transform objToRotate;

	[SerializeField]
	Transform parentTransform;

	Vector3 rotStore;

	float parentOffset,parentXScale;

	bool playAirplane = true;
	float downDistance;
	bool rollPending = true;
	// Use this for initialization
	void OnEnable () {
		rotStore = objToRotate.eulerAngles;
		// The int overload excludes the upper bound, so x is 0, 1 or 2, one third each.
		int x = Random.Range (0,3);
		if (x == 0) {
			SetSignCenter ();
		} else if (x == 1) {
			SetSignLeft ();
		} else if (x == 2) {
			SetSignRight ();
		}
		// The int overload gives 120 to 199.
		downDistance = Random.Range (120, 200);
	}
	
	// Update is called once per frame
	void Update () {
		if (rollPending){
			// The roll happens once per enable. y is 0 to 9, so the ramp lowers in 8 of 10 cases,
			// and rollPending clears either way.
			if (transform.position.z < downDistance){
				int y = Random.Range (0, 10);
				if (y < 8) {
					RampDown ();
				}
				rollPending = false;
			}
		}
		if (transform.position.z < 0 && playAirplane && targetRot == 0) {
			playAirplane = false;
			Globals.Sound.PlayAirPlane ();
		}
		tmpPos = transform.position;
		// InverseLerp clamps, so z of 400 or more gives x -8, z 250 gives -4 and z 100 or less
		// gives 0.
		tmpPos.x = Mathf.Lerp (0, -8, Mathf.InverseLerp (100, 400, transform.position.z));
		tmp2 = objToRotate.eulerAngles;
		// SmoothDampAngle takes the shorter way around and keeps its speed in rotVel between
		// frames; dampPWR is roughly the time to reach targetRot.
		tmp2.z = Mathf.SmoothDampAngle (tmp2.z, targetRot, ref rotVel, dampPWR);
		objToRotate.eulerAngles = tmp2;
		transform.position = tmpPos;
	}
	public void SetSignCenter(){
		// The parent's x is divided by its x scale. Setting the child's local x to this value
		// cancels the parent offset, which puts the child at x 0.
		parentOffset = parentTransform.localPosition.x / parentTransform.localScale.x;
		parentXScale = parentTransform.localScale.x;
		tmp = objToMove.localPosition;
		tmp.x = parentOffset ;
		objToMove.localPosition = tmp;
	}
	public void SetSignLeft(){
		parentOffset = parentTransform.localPosition.x / parentTransform.localScale.x;
		parentXScale = parentTransform.localScale.x;
		tmp = objToMove.localPosition;
		// The 4-unit shift is divided by the parent's x scale, so with scale 2 the local shift is
		// 2 and the world shift stays 4.
		tmp.x = parentOffset + 4/parentXScale ;
		objToMove.localPosition = tmp;
	}
	public void SetSignRight(){
		parentOffset = parentTransform.localPosition.x / parentTransform.localScale.x;
		parentXScale = parentTransform.localScale.x;
		tmp = objToMove.localPosition;
		tmp.x = parentOffset + (-4)/parentXScale ;
		objToMove.localPosition = tmp;
	}
	public void RampUp(){
		targetRot = -90;
	}
	public void RampDown(){
		targetRot = 0;
	}
	void OnDisable(){
		objToRotate.eulerAngles = rotStore;
		rotVel = 0;
		playAirplane = true;
		targetRot = -90f;
		rollPending = true;
	}
}
