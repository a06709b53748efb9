/*
 * Hands out pooled particle objects: Awake gives each one the shared disabled holder, and
 * GetParticleAtPos moves one under a target at its origin, from where EachParticleCtrl later
 * returns it to the holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticleControll : MonoBehaviour
{
    [SerializeField]
    private GameObject[] partices;

    int count;

    [SerializeField]
    private GameObject disaabledHolder;

    private void Awake()
    {
        count = partices.Length;

        for (int i = 0; i < count; i++)
        {
            partices[i].GetComponent<EachParticleCtrl>().disabler = disaabledHolder.transform; 
        }
    }

    // Use this for initialization
    void Start ()
    {
        Globals.effect = this;
	}

    public void GetParticleAtPos(Transform pos, int combonum)
    {
        // Below count, the combo number only selects a random particle; e.g. with 4 particles
        // combo 2 picks any of 0–3, while combo 5 always gets the last.
        if (combonum < count)
        {
            combonum = Random.Range(0, count);

            partices[combonum].transform.parent = pos;
            partices[combonum].transform.localPosition = Vector3.zero;
        }
        else
    	{
            partices[count - 1].transform.parent = pos;
            partices[count -1].transform.localPosition = Vector3.zero;
        }
    }	
}
