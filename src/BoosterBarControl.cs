using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar of the running booster: its icon (0 double speed, 1 dumbbell, 2 jump rope) and a fill that
/// counts down from 1 to 0.
/// </summary>
public class BoosterBarControl : MonoBehaviour
{
    [SerializeField]
    private Image bar;

    [SerializeField]
    private Image[] boosterIcons;

    [SerializeField]
    private float fadeTime = 0.2f;

    public void SetOpaque(int booster)
    {
        for (int i = 0; i < boosterIcons.Length; i++)
        {
            boosterIcons[i].CrossFadeAlpha(i == booster ? 1 : 0, fadeTime, true);
        }

        bar.CrossFadeAlpha(1, fadeTime, true);
    }

    public void SetValue(float f)
    {
        bar.fillAmount = f;
    }

    public void SetTransparent()
    {
        for (int i = 0; i < boosterIcons.Length; i++)
        {
            boosterIcons[i].CrossFadeAlpha(0, fadeTime, true);
        }

        bar.CrossFadeAlpha(0, fadeTime, true);
    }
}
