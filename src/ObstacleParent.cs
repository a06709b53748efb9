/*
 * Manages a pool of child obstacles, of which one random child is shown each time this object is
 * enabled. Awake caches and hides all children. OnEnable waits a frame, then activates the chosen
 * child and, under a parent tagged "nonMovable", starts bending the object's x outward with
 * distance along z. OnDisable hides the chosen child again.
 */
using UnityEngine;
using System.Collections;

public class ObstacleParent : MonoBehaviour
{
    [SerializeField]
    private bool stopOnly = true;

    Transform[] obstacles;
    bool[] activeObs;
    int count;

    //Curve
    Vector3 tmpPos;
    float tmpXPos;
    bool shouldUpdate;
    float hack;

    private void Awake()
    {
        count = transform.childCount;

        obstacles = new Transform[count];
        activeObs = new bool[count];

        for (int i = 0; i < count; i++)
        {
            obstacles[i] = transform.GetChild(i);
            obstacles[i].gameObject.SetActive(false);
            activeObs[i] = false;
        }
    }

    private void Update()
    {
        if (shouldUpdate)
        {
            tmpPos = transform.position;

            if (transform.position.x < 0)
            {
                // The offset grows from 0 at z 20 to 8 at z 400, away from x = 0, and is added to
                // the x recorded at start; at z 210 it is 4. An x of exactly 0 is left alone.
                tmpPos.x = Mathf.Lerp(0, -8, Mathf.InverseLerp(20, 400, transform.position.z)) + tmpXPos;
            }
            else if (transform.position.x > 0)
            {
                tmpPos.x = Mathf.Lerp(0, 8, Mathf.InverseLerp(20, 400, transform.position.z)) + tmpXPos;
            }

            transform.position = tmpPos;
        }
    }

    private void OnEnable()
    {
        shouldUpdate = false;
        hack = transform.position.x;
        StartCoroutine(SetActiveDelay());
        StartCoroutine(GetCurvatureStart());
    }

    private void OnDisable()
    {
        for (int i = 0; i < count; i++)
        {
            if (activeObs[i] == true)
            {
                obstacles[i].gameObject.SetActive(false);
                activeObs[i] = false;
            }
        }
    }

    IEnumerator SetActiveDelay()
    {
        yield return null;

        int rand = Random.Range(0, obstacles.Length);

        if (Globals.tutorial == true && stopOnly == false)
        {
            // The tutorial forces index 3, so the object needs at least four children in that
            // case.
            rand = 3;
        }

        obstacles[rand].gameObject.SetActive(true);
        activeObs[rand] = true;
    }

    IEnumerator GetCurvatureStart()
    {
        // Waiting one frame lets a parent and position assigned in the enabling frame be in place
        // before they are read.
        yield return null;

        if (transform.parent.CompareTag("nonMovable"))
        {
            tmpXPos = transform.position.x;
            shouldUpdate = true;
        }
    }


}
