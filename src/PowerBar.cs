/*
 * Shows a 0 to 1 value as a bar made of this object's child Images. Start gathers each child's
 * Image, tints it by index and hides it. SetPowerLerp then fades in the segments below the scaled
 * value and fades out the rest. The turnedOn flags make sure a fade only starts when a segment
 * changes state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBar : MonoBehaviour {

	int count;
	bool[] turnedOn;
	Transform[] segments;
	Image[] segmentImg;

	// Use this for initialization
	void Start () {
		count = transform.childCount;
		turnedOn = new bool[count];
		segments = new Transform[count];
		segmentImg = new Image[count];

		for (int i = 0; i < count; i++) {
			segments [i] = transform.GetChild (i);
			segmentImg [i] = segments [i].GetComponent<Image> ();

			// Child i is tinted i/count of the way from green to red, so with 10 children child 5
			// is halfway and the last child never reaches pure red.
			segmentImg [i].color = Color.Lerp (Color.green, Color.red, ((float)i / count));

			turnedOn [i] = false;
			segmentImg [i].CrossFadeAlpha (0, 0, false);

		}
	}
	public void SetPowerLerp(float lrp){
		int intLrp;

		// Mathf.Lerp clamps lrp to 0..1 and the cast truncates, so with 10 segments 0.57 gives 5.7
		// and lights segments 0 to 4.
		intLrp = (int)Mathf.Lerp (0, count, lrp);


		for (int i = 0; i < count; i++) {
			if (i < intLrp) {
				if (turnedOn [i] == false) {
					segmentImg [i].CrossFadeAlpha (1, 0.15f, false);
					turnedOn [i] = true;
				}
			} else {
				if (turnedOn [i] == true) {
					segmentImg [i].CrossFadeAlpha (0, 0.05f, false);
					turnedOn [i] = false;
				}
			}
		}
	}

}
