/*
 * Once enabled, moves this particle object back under disabler after one second of scaled time.
 */
using UnityEngine;
public class EachParticleCtrl : MonoBehaviour
{

    [HideInInspector]
    public Transform disabler;


    private void OnEnable()
    {
        Invoke("DisableParticle", 1);
    }
    void DisableParticle()
    {
        transform.SetParent(disabler);
    }
}
