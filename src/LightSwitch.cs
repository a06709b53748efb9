using UnityEngine;

public class LightSwitch : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // On Tier1 graphics hardware this object is switched off once at start.
        if (Graphics.activeTier == UnityEngine.Rendering.GraphicsTier.Tier1)
        {
            gameObject.SetActive(false);
            Debug.Log("if you ever read this, itis time to upgrade your device to newer one,there is no reason to play games on your potato");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
