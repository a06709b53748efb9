/*
 * Turns a touch position into a one-to-five star rating on a filled Image and reports it once.
 * SetStarB rounds the fraction to a star value and restarts a 1.2 second timer. Update counts that
 * timer down in unscaled time, so it runs while the game is paused. When the timer expires,
 * ReportRating sends a design event, stores the rating in PlayerPrefs and blocks further input.
 * OnEnable restores the stored state, so a rated panel reopens with its saved fill and thanks
 * text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class StarRatingScr : MonoBehaviour {
    enum StarCount {
        oneStar, twoStars, threeStars, fourStars, fiveStars
    }
    [SerializeField] private TMPro.TextMeshProUGUI zahvalTXT;
    [Multiline]
    [SerializeField] private string zavalnica;
    [Multiline]
    [SerializeField] private string neZavalnica;

    [SerializeField]
    Button RateUsOnStoreBTN;
    Image img;
    /// <summary>
    /// Set by the first star touch; the countdown starts only after it.
    /// </summary>
    bool touched = false;
    bool blocked = false;
    bool rateAvailable = true;
    float timer = 1.2f;
    StarCount star = StarCount.fiveStars;

    private void Awake() {
        img = GetComponent<Image>();
    }

    void OnEnable () {
        blocked = PlayerPrefsX.GetBool("rated", false);
        img.fillAmount = PlayerPrefs.GetFloat("rateVal", 0.2f);
        if (blocked) {
            zahvalTXT.text = zavalnica;
            RateUsOnStoreBTN.interactable = true;
        } else {
            zahvalTXT.text = neZavalnica;
            RateUsOnStoreBTN.interactable = false;
        }
    }

    private void Update() {
        if (touched) {
            if (!blocked) {
                timer -= Time.unscaledDeltaTime;
                if (timer <= 0) {
                    blocked = true;
                    ReportRating();
                }
            } 
        }
    }

    void ReportRating() {
        Debug.Log(star.ToString());
        GameAnalytics.NewDesignEvent("Rating:" + star.ToString(), PlayerPrefs.GetInt("bestScore", 0));
        PlayerPrefsX.SetBool("rated", true);
        PlayerPrefs.SetFloat("rateVal", img.fillAmount);
        PlayerPrefs.Save();
        zahvalTXT.text = zavalnica;
        RateUsOnStoreBTN.interactable = true;
        zahvalTXT.CrossFadeAlpha(0, 0, true);
        // Hides the text at once, then fades it in over 0.3 s.
        zahvalTXT.CrossFadeAlpha(1, .3f, true);
    }

    public void SetStarB(float f) {
        if (!blocked) {
            touched = true;
            img.fillAmount = GetVal(f);
            Debug.Log(img.fillAmount);
        }
    }

    float GetVal(float f) {
        timer = 1.2f;
        float stars = 0.2f;
        // Bounds are strict, so f = 0.8 gives four stars (0.8 fill) and f = 0.81 gives five; any f
        // at or below 0.2, negatives included, gives one star.
        if (f > 0.8f) {
            stars = 1;
            star = StarCount.fiveStars;
        } else
     if (f > 0.6f) {
            stars = 0.8f;
            star = StarCount.fourStars;
        } else if (f > 0.4f) {
            stars = 0.6f;
            star = StarCount.threeStars;
        } else if (f > 0.2f) {
            stars = 0.4f;
            star = StarCount.twoStars;
        } else {
            stars = 0.2f;
            star = StarCount.oneStar;
        }
        return stars;
    }
}
