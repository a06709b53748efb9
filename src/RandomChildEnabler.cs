/*
 * Shows one child at a time. Awake hides every child. OnEnable activates the child indexed by
 * Globals.candyChild, or a random one when that index is count or more. OnDisable hides whichever
 * children it had activated.
 */
using UnityEngine;

public class RandomChildEnabler : MonoBehaviour {

	// Use this for initialization
	Transform[] trans;
	bool[] isActive;
	int count;
	void Awake () {
		count = transform.childCount;
		trans = new Transform[count];
		isActive = new bool[count];
		for (int i = 0; i < count; i++) {
			trans [i] = transform.GetChild (i);
			isActive [i] = false;
			trans [i].gameObject.SetActive (false);
		}
	}
	void OnEnable(){
		int randomNum = 0;

		if (Globals.candyChild >= count ){
			randomNum = Random.Range (0, count);
		} else {
			randomNum = Globals.candyChild;
		}
		trans [randomNum].gameObject.SetActive (true);
		isActive [randomNum] = true;
	}
	void OnDisable(){
		for (int i = 0; i < count; i++) {
			if (isActive [i]) {
				trans [i].gameObject.SetActive (false);
				isActive [i] = false;

			}
		}
	}
}
