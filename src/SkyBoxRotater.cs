/*
 * Copies the Inspector value into the current skybox material's _Rotation, in edit mode too,
 * writing only when it changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyBoxRotater : MonoBehaviour
{
    [Range(0f, 360f)]
    public float skyboxMultiplier;
    private const string rot = "_Rotation";
    private float appliedMultiplier;
    
    void Update()
    {
        if (skyboxMultiplier != appliedMultiplier)
        {
            RenderSettings.skybox.SetFloat(rot, skyboxMultiplier);
            appliedMultiplier = skyboxMultiplier;
        }
    }
}
