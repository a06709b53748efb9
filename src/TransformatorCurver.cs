/*
 * Each physics step bends x outward by depth: 0 at z 100 or less, up to 8 at z 400, with the sign
 * taken from the current x. Objects at x 0 stay put.
 */
using UnityEngine;

public class TransformatorCurver : MonoBehaviour {
    Vector3 tmpPos;


    void Start () {
		
	}

    private void FixedUpdate()
    {
        tmpPos = transform.position;

        if (transform.position.x < 0)
        {
            tmpPos.x = Mathf.Lerp(0.0f, -8.0f, Mathf.InverseLerp(100f, 400.0f, transform.position.z));
        }
        else if (transform.position.x > 0)
        {
            tmpPos.x = Mathf.Lerp(0.0f, 8.0f, Mathf.InverseLerp(100f, 400.0f, transform.position.z));
        }

        transform.position = tmpPos;

    }

}
