/*
 * Reports one ring pass per enable to the parent Ring. A ring collider counts a pass whose
 * vertical distance is under centerOffset as a hit and raises the global combo; any other pass
 * resets the combo. A non-ring collider always reports a miss.
 */
using UnityEngine;

public class TargetHit : MonoBehaviour
{
	[SerializeField] Ring ring;
	bool boolsEye;
	bool hit;
	[SerializeField] bool ringCollider = true;
	float centerOffset = 0.35f;

	void Awake()
		{
			ring = GetComponentInParent<Ring> ();
		}

	void OnTriggerEnter(Collider other)
	{
		if (ringCollider)
		{
			if (!hit)
			{
				hit = true;

			if (Mathf.Abs (other.transform.position.y - transform.position.y) < centerOffset)
			{
				Globals.combo++;
				ring.Hit (true,false);
			}
			else
			{
				Globals.combo = 0;
				ring.Hit (false,false);
			}

			}
		}
		else
		{
		if (!hit)
		{
				hit = true;
				ring.Hit (false,false);
		}
		}
	}

	void OnEnable()
	{
		hit = false;
	}

	private void OnDrawGizmos()
	{
		if (Globals.debug)
		{
			if (ringCollider)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(transform.position, centerOffset*2);
			}
		}

	}
}
