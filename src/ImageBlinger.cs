/*
 * Pulses a UI Image every frame, blending its colour between fromCol and toCol and shrinking it
 * toward underScaleFactor; a disabled pulse resets the colour to white or the scale to one each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageBlinger : MonoBehaviour {

    [SerializeField]
    private Color fromCol, toCol;
    private Image img;
    private float perc;

    [SerializeField, Range(0.1f, 10)]
    private float speed = 3f;

    [SerializeField]
    private bool scalePulse = true;
    [SerializeField, Range(0, 1)]
    private float underScaleFactor = 0.8f;

    [Space(20)]
    [SerializeField]
    private bool colorPulse = true;

	// Use this for initialization
	void Start () {
        img = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update () {
        // Maps the sine to 0..1; with speed 3 a full cycle takes about 2.1 s, and at perc 1 the
        // scale reaches underScaleFactor (0.8 by default).
        perc = ((Mathf.Sin(Time.time * speed) / 2) + 0.5f);
        
        if (colorPulse)
        {
            img.color = Color.Lerp(fromCol, toCol, perc);
        }
        else
        {
            img.color = Color.white;
        }

        if(scalePulse)
        {
            img.transform.localScale = Vector3.Lerp(Vector3.one, (Vector3.one * underScaleFactor), perc);
        }
        else
        {
            img.transform.localScale = Vector3.one;
        }

    }
}
