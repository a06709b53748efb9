/*
 * Drives a UI booster bar from a 0 to 1 level. SetBar turns the level into targets for fill,
 * needle angle and seconds left, and sets the percent text, band color and stage label. Update
 * eases fill and angle toward those targets, places the percent label on an ellipse, and sends a
 * countdown to the ring controller while fewer than 6 seconds remain. ShowBar and HideBar slide
 * the bar between its authored position and zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class TopBoosterBar : MonoBehaviour
{
    [SerializeField] Color color1;
    [SerializeField, Range(0f, 1f)] float at1;
    [SerializeField] Color color2;
    [SerializeField, Range(0f, 1f)] float at2 = 0.25f;
    [SerializeField] Color color3;
    [SerializeField, Range(0f, 1f)] float at3 = 0.5f;
    [SerializeField] Color color4;
    [SerializeField, Range(0f, 1f)] float at4 = 0.75f;
    [SerializeField] Color color5;
    [SerializeField, Range(0f, 1f)] float at5 = 0.9f;
    [SerializeField] Image barToFill;
    [SerializeField] RectTransform percentRect;
    [SerializeField] TextMeshProUGUI percentText;
    [SerializeField] float barMin = 0.07f;
    [SerializeField] float barMax = 0.9f;
    float barDesired;
    float barDampVel;

    readonly string[] sugarStage = new string[] { "Good boy", "neutral", "slow down", "sugar rush!", "critical!" };
    /// <summary>
    /// Starts out of range so the first SetSugarText call always writes the label.
    /// </summary>
    int activeText = 99;
    [SerializeField, Range(0f, 360f)] float angle;
    float angleVel;
    float desiredAngle;
    [SerializeField] TextMeshProUGUI levelText;
    [SerializeField] float h = 10f;
    [SerializeField] float w = 10f;
    [SerializeField] float ofSetY = 10f;
    [SerializeField] float size = 10f;
    [SerializeField] float sizeMul = 1f;
    RectTransform rect;
    [SerializeField] Vector3 off = Vector3.one;

    Vector2 shownPos;

    WaitForSeconds timeCount = new WaitForSeconds(0.016f);

    int fullSec;
    int secondsLeft;
    int shownSecond;
    float timeAdd = 0.016f;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        // Captures the authored position as the shown spot before parking the bar at zero, the
        // hidden spot.
        shownPos = rect.anchoredPosition;
        SetSugarText(0);
        rect.anchoredPosition = Vector2.zero;
        fullSec = Globals.ringCtrl.fullTimeBar;
        levelText.text = "bonus bar";
    }

    void Update()
    {
        angle = Mathf.SmoothDamp(angle, desiredAngle, ref angleVel, 0.5f);
        // Places the label on an ellipse with x radius h * sizeMul and y radius w * sizeMul,
        // raised by ofSetY. At angle 270 it sits at (0, ofSetY - w * sizeMul).
        percentRect.anchoredPosition = new Vector2(h * sizeMul * Mathf.Cos(Mathf.Deg2Rad * angle), w * sizeMul * Mathf.Sin(Mathf.Deg2Rad * angle) + ofSetY);
        barToFill.fillAmount = Mathf.SmoothDamp(barToFill.fillAmount, barDesired, ref barDampVel, 0.5f);

        // shownSecond makes each second send once. It resets above 6 so a later countdown reports
        // again; exactly 6 changes nothing.
        if (secondsLeft < 6 && secondsLeft != shownSecond)
        {
            Globals.ringCtrl.InfoText2(secondsLeft.ToString(), false);
            shownSecond = secondsLeft;
        }
        else if (secondsLeft > 6)
        {
            shownSecond = 0;
        }
    }

    public void SetBar(float f)
    {
        // Example f 0.5: fill target 0.07 + 0.5 * 0.83 = 0.485, angle 269, and seconds half of
        // fullSec, truncated. Seconds use an unclamped lerp, so f above 1 exceeds fullSec.
        barDesired = Mathf.Lerp(barMin, barMax, f);
        desiredAngle = Mathf.Lerp(246, 292, f);
        secondsLeft = (int)Mathf.LerpUnclamped(0, fullSec, f);
        percentText.text = (f * 100).ToString("F0") + "%";

        // Bands are tested from the top, and within a band the color blends between neighbours.
        // With defaults, f 0.4 lies between at2 and at3, blending color2 toward color3 at 0.6 and
        // showing stage 3. The stage index falls as f rises.
        if (f > at5)
        {
            barToFill.color = color5;
            SetSugarText(0);
        }
        else if (f > at4)
        {
            barToFill.color = Color.Lerp(color4, color5, Mathf.InverseLerp(at4, at5, f));
            SetSugarText(1);
        }
        else if (f > at3)
        {
            barToFill.color = Color.Lerp(color3, color4, Mathf.InverseLerp(at3, at4, f));
            SetSugarText(2);
        }
        else if (f > at2)
        {
            barToFill.color = Color.Lerp(color2, color3, Mathf.InverseLerp(at2, at3, f));
            SetSugarText(3);
        }
        else if (f > at1)
        {
            barToFill.color = Color.Lerp(color1, color2, Mathf.InverseLerp(at1, at2, f));
            SetSugarText(4);
        }
        else
        {
            barToFill.color = color1;
            SetSugarText(4);
        }
    }

    /// <summary>
    /// Rewrites the text only when the stage changes.
    /// </summary>
    public void SetSugarText(int stg)
    {
        if (stg != activeText)
        {
            activeText = stg;
            levelText.text = sugarStage[stg];
        }
    }

    public void ShowBar()
    {
        // Started by name so the opposite coroutine can stop it with StopCoroutine(string).
        StartCoroutine("ShowBoosterBar");
    }

    public void HideBar()
    {
        StartCoroutine("HideBoosterBar");
    }

    IEnumerator HideBoosterBar()
    {
        float timer = 0;
        StopCoroutine("ShowBoosterBar");
        
        while (timer < 1)
        {
            // Advances a fixed 0.016 per frame, about 63 frames. Each frame lerps from the current
            // position, so the motion eases out and lands exactly on the target when timer reaches
            // 1.
            timer += timeAdd;
            rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, Vector2.zero, timer);
            
            yield return null;
        }
    }

    IEnumerator ShowBoosterBar()
    {
        StopCoroutine("HideBoosterBar");
        float timer = 0;
        
        while (timer < 1)
        {
            timer += timeAdd;
            rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, shownPos, timer);
            
            yield return null;
        }
    }
}
