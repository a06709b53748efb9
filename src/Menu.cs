/*
 * Drives the pause and fail menus, the settings toggles and the analytics events, and registers
 * itself as Globals.menu in Awake so other objects can call it. Start loads saved preferences,
 * resets the Globals pause and fail flags and hides the ToTurnOff objects; Resume starts or
 * continues play, and Pause either shows the pause GUI or, while Globals.fail is set, reports the
 * failure and shows MenuGui. Update samples the frame rate for six seconds and, if it is low,
 * schedules a one-time resolution drop on the next Pause and for later launches. Music and effects
 * volumes are set through audio mixer parameters and saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections;
using GameAnalyticsSDK;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private RectTransform scoreRect;

    [SerializeField]
    private GameObject PauseGui, MenuGui,
        ResumeButton, SettingsPanelGO;

    [SerializeField]
    private Toggle debugtogg;

    [SerializeField]
    private TopBoosterBar Bar;

   
    [Space(10)]
    [SerializeField]
    private AudioMixerGroup MusicMX;
    [SerializeField]
    private Toggle musicTog;

    [SerializeField]
    private AudioMixerGroup FXMX;
    [SerializeField]
    private Toggle fxTog;

    [SerializeField]
    private Text debugText;

    [SerializeField]
    private Transform commingTrans;

    private TMPro.TextMeshProUGUI commingTxt;

    RectTransform commingRect;

  

    [SerializeField]
    private GameObject[] ToTurnOff;

    [SerializeField]
    private Image PauseVinj, menuGUIVinj;

    [SerializeField]
    private GameObject tutorialGO, rateGO;

    /// <summary>
    /// One-shot triggers checked in Update: setting either to true runs TempPause or TempUnPause
    /// once and clears it.
    /// </summary>
    [SerializeField]
    private bool tutPause, tutUnpause;

    


    

    private bool tutorial = false;

  

    /// <summary>
    /// Frame-rate sampler: fps counts frames in the current second, timer measures that second in
    /// unscaled time, and fpsAcum sums the per-second counts.
    /// </summary>
    private float fps, timer, fpsAcum;
    /// <summary>
    /// Number of completed one-second samples; sampling stops at six.
    /// </summary>
    private int fpsResizeCount;
    /// <summary>
    /// resizerActive mirrors the saved "resizerActive" preference read in Start; nextStepResize is
    /// set once a low average is measured and is consumed by Pause.
    /// </summary>
    private bool resizerActive, nextStepResize;

	/// <summary>
	/// While false, SoundToggle and FXToggle return without doing anything; Start keeps it false
	/// while it sets the toggles.
	/// </summary>
	private bool ChangeSoundSets;
	/// <summary>
	/// Static, so it survives scene reloads and GameAnalytics.Initialize runs only once per
	/// application run.
	/// </summary>
	private static bool GAInit = false;

    /// <summary>
    /// Guards DisabledButtonClick so only one coming-soon animation runs at a time.
    /// </summary>
    bool commingRunning = false;

    private string subject = "Above The Clouds";
    private string androidBody = "this is aboves the cloudes";
    private string iOSBody = "this is aboves the cloudes";

    private void Awake()
    {
        Globals.menu = this;
        // Hides the pause vignette instantly (zero duration) so it can later fade in from
        // transparent.
        PauseVinj.CrossFadeAlpha(0, 0, true);
    }

    void Start ()
    {
        if(!GAInit)
        {
            GAInit = true;
            GameAnalytics.Initialize();
        }

        // Defaults to true, so a fresh install starts in tutorial mode.
        Globals.tutorial = PlayerPrefsX.GetBool("tutorial", true);
        
        commingTxt = commingTrans.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
        commingRect = commingTrans.GetComponent<RectTransform>();

        Globals.isPause = false;
        // Starting with fail set makes the first Resume call ResetScores and clear the flag.
        Globals.fail = true;
        Globals.forcePause = false;

        Globals.starScore = PlayerPrefs.GetInt("star", 0);

        Notch();

        debugtogg.isOn = Globals.debug;
        Globals.ringCtrl.PauseViaSpeed(false);
        Globals.isPause = true;

        // The toggles show "on" as muted, the inverse of the saved preference; any SoundToggle or
        // FXToggle call these assignments trigger returns early.
        ChangeSoundSets = false;
        fxTog.isOn = !PlayerPrefsX.GetBool("fx", true) ;
        musicTog.isOn = !PlayerPrefsX.GetBool("music", true);
        ChangeSoundSets = true;

        // Applies the saved states to the mixer directly now that ChangeSoundSets is true; the
        // argument is true when the preference says muted.
        SoundToggle(!PlayerPrefsX.GetBool("music", true));
        FXToggle(!PlayerPrefsX.GetBool("fx", true));

        Globals.ringCtrl.SetStarScore();

        TurnOffThings();

        debugText.gameObject.SetActive(false);
        commingTrans.gameObject.SetActive(false);

        // Read once per scene load; after the sampler saves false, later loads skip sampling
        // entirely.
        resizerActive = PlayerPrefsX.GetBool("resizerActive", true);


    }

    private void Update()
    {
        // The Delete key wipes every saved preference, including best score, tutorial and sound
        // settings.
        if(Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }


        ////FPS REDUCER EVERY TIME APP IS INTALLED
        if (fpsResizeCount < 6 && resizerActive == true)
        {
            // Counts frames per second of unscaled time, so a pause with timeScale 0 does not stop
            // the measurement.
            timer += Time.unscaledDeltaTime;
            fps++;
            if (timer >= 1)
            {
                fpsAcum += fps;
                fps = 0;
                timer = 0;
                fpsResizeCount++;
            }

            // Checked only in the frame the sixth sample completes, because the outer condition
            // fails afterwards. Example: samples summing to 300 average 50, below 51, so the
            // resize is scheduled and saved; a sum of 306 averages 51 and nothing happens.
            if (fpsResizeCount >= 6)
            {
                if (((fpsAcum) / 6) < 51)
                {
                    nextStepResize = true;
                    PlayerPrefsX.SetBool("resizerActive", false);
                    PlayerPrefs.Save();
                }
            }
        }

        if (tutPause == true)
        {
            tutPause = false;

            TempPause();
        }

        if (tutUnpause == true)
        {
            tutUnpause = false;

            TempUnPause();
        }
        
    }

    /// <summary>
    /// Handles both a player pause and the end of a run; which one depends on Globals.fail.
    /// </summary>
    public void Pause()
	{
        Globals.starScore = PlayerPrefs.GetInt("star", 0);

        ///OLD AF RESIZER
        if (nextStepResize == true)
        {
            // Cleared before TryResize so each scheduled resize is applied only once.
            nextStepResize = false;
            TryResize();
        }

        if (Globals.fail == true)
        {
            // In tutorial mode the scene is reloaded at once; LoadScene completes after this
            // frame, so the rest of the method still runs.
            if(Globals.tutorial == true)
            {
                Globals.ringNum = 0;
                Time.timeScale = 1;
                SceneManager.LoadScene((int)Scenes.PUZZLE00);
            }

            Bar.HideBar();

            // Score events are skipped in debug mode; the time-played events below are sent either
            // way.
            if (Globals.debug == false)
            {
				GameAnalytics.NewDesignEvent("Fail:AtScore", Globals.score);
                GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, "EndlesLevelScore", Globals.score);
            }

            TurnOffThings();

            if (Globals.tutorial == true)
            {
                ReportTutorialState();
            }

            Globals.failSlow = false;

            MenuGui.SetActive(true);
            Globals.ringNum = 0;

            // Sends one design event matching Globals.failCode.
            ReportFailReason();
            

            // Seconds since LogAnalStart stored Globals.timePlayed; e.g. 12.5 and 100.2 give 87
            // after truncation.
            int TimePlayed = (int)(Time.unscaledTime - Globals.timePlayed);

			GameAnalytics.NewDesignEvent ("Fail:TimePlayed", (int)(Time.unscaledTime - Globals.timePlayed));
			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "EndlesLevelTime", TimePlayed);

            if(Globals.debug == false)
            {
                // Resets the code for the next run, so a run that fails without setting a new code
                // reports TimeIsUp; debug mode keeps the last code.
                Globals.failCode = Globals.FailCode.TimeIsUp;
            }
        }


        // Skipped while the pause GUI is open, the game is already paused or the tutorial is
        // active.
        if (!PauseGui.activeInHierarchy && !Globals.isPause && Globals.tutorial == false)
        {
            Bar.HideBar();

            // After a failure the run is reset instead of paused: score cleared, rings stopped
            // through PauseViaSpeed(true) and the ball reset.
            if (Globals.fail == true)
            {
                Globals.score = 0;

                Globals.ringCtrl.PauseViaSpeed(true);
                Globals.ball.ResetBall();
            }
            else
            {
                Globals.Sound.ButtonClick2Sound();

                PauseGui.SetActive(true);
                PauseVinj.CrossFadeAlpha(1, 0.3f, true);
                
                // timeScale 0 freezes scaled time; forcePause marks this as a player pause rather
                // than a failure.
                Time.timeScale = 0;
                Globals.forcePause = true;
                Globals.ringCtrl.PauseViaSpeed(false);
            }

            // Set on both branches.
            Globals.isPause = true;
        }
	}

    /// <summary>
    /// Freezes scaled time and stops the rings without showing any GUI; Update calls it when
    /// tutPause is set.
    /// </summary>
    public void TempPause()
    {
        Globals.ringCtrl.PauseViaSpeed(false);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Does not touch Time.timeScale; resuming is left to the rings' TutUnPause.
    /// </summary>
    public void TempUnPause()
    {
        Globals.ringCtrl.PauseViaSpeed(false);
        Globals.ringCtrl.TutUnPause();
    }

    /// <summary>
    /// Sends one tutorial event for the four listed states; any other state sends nothing.
    /// </summary>
    public void ReportTutorialState()
    {
        switch(Globals.tutState)
        {
            case TutorialCTRL.TutorialState.FirstRing:
                GameAnalytics.NewDesignEvent("Tutorial:State:FirstRingFail");
                break;
            case TutorialCTRL.TutorialState.SecondRing:
                GameAnalytics.NewDesignEvent("Tutorial:State:SecondRingFail");
                break;
            case TutorialCTRL.TutorialState.Cutout:
                GameAnalytics.NewDesignEvent("Tutorial:State:CutoutFail");
                break;
            case TutorialCTRL.TutorialState.Complete:
                GameAnalytics.NewDesignEvent("Tutorial:Complete");
                break;
        }
    }

    private void ReportFailReason()
    {
        switch (Globals.failCode)
        {
            case Globals.FailCode.TimeIsUp:
                GameAnalytics.NewDesignEvent("Fail:Reason:TimeIsUp");
                break;
            case Globals.FailCode.RingHit:
                GameAnalytics.NewDesignEvent("Fail:Reason:Ring");
                break;
            case Globals.FailCode.RampHit:
                GameAnalytics.NewDesignEvent("Fail:Reason:Ramp");
                break;
            case Globals.FailCode.CutOutHit:
                GameAnalytics.NewDesignEvent("Fail:Reason:Cutout");
                break;
            case Globals.FailCode.StopHit:
                GameAnalytics.NewDesignEvent("Fail:Reason:Stop");
                break;
            case Globals.FailCode.DragonMiss:
                GameAnalytics.NewDesignEvent("Fail:Reason:DragonMiss");
                break;
        }
    }

    public void PauseSpeed()
    {
        Globals.failSlow = true;

        Debug.Log("1");
        Globals.ringCtrl.PauseViaSpeed(false);
    }

    public void UnPauseSpeed()
    {
        Globals.failSlow = false;

        Debug.Log("2");
    }


    /// <summary>
    /// timeScale is reset before loading because it is global and carries over into the reloaded
    /// scene.
    /// </summary>
    public void Retry()
    {
        Globals.ringNum = 0;
        Time.timeScale = 1;
        SceneManager.LoadScene((int)Scenes.PUZZLE00);
        //Load Game Scene
    }

    /// <summary>
    /// Starts a run or continues a paused one; does nothing while the private tutorial flag is set.
    /// </summary>
    public void Resume()
    {
        if(tutorial == false)
        {
            Globals.starScore = PlayerPrefs.GetInt("star", 0);
            Bar.ShowBar();

            TurnOnThings();

            // The tutorial controller and rings are restarted before the fail check resets scores.
            Globals.tutCTRL.Starter();
            Globals.ringCtrl.UnPause();

            // A fresh run (fail set) resets scores and clears fail; resuming a pause only plays
            // the click.
            if (Globals.fail == true)
            {
                Globals.ringCtrl.ResetScores();
                Globals.fail = false;
            }
            else
            {
                Globals.Sound.ButtonClick2Sound();
            }

            PauseGui.SetActive(false);
            PauseVinj.CrossFadeAlpha(0, 0.3f, true);
            MenuGui.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the run's start in unscaled time, which Pause subtracts to report seconds played.
    /// </summary>
    public void LogAnalStart()
    {
        GameAnalytics.NewDesignEvent("GamesPlayed");
        Globals.timePlayed = Time.unscaledTime;
    }

    public void SettingsPanel()
    {
        Globals.Sound.ButtonClick2Sound();
        SettingsPanelGO.SetActive(true);
    }

    public void SettingsPanelOff()
    {
        Globals.Sound.ButtonClick2Sound();

        SettingsPanelGO.SetActive(false);
    }

    /// <summary>
    /// Zeroes both the best score and the star count, then refreshes the BestScore display.
    /// </summary>
    public void ResetBestScore ()
	{
        Globals.Sound.ButtonClickSound();
        PlayerPrefs.SetInt("bestScore", 0);
        PlayerPrefs.SetInt("star", 0);
        PlayerPrefs.Save();
        Object.FindObjectOfType<BestScore>().UpdateScore();
    }

    /// <summary>
    /// bl true mutes music: 20·log10(1) = 0 dB leaves the mixer at full level, while log10(0) is
    /// negative infinity and is replaced with -80 dB. The saved "music" preference is the inverse
    /// of bl.
    /// </summary>
    public void SoundToggle(bool bl)
    {
		if(ChangeSoundSets == false)
		{
			return;
		}

        float volumeDb;
        if (bl == false)                   //Music ON
        {
            volumeDb = Mathf.Log10(1) * 20;
            if (float.IsInfinity(volumeDb))
            {
                volumeDb = -80;
            }
        }
        else                               //Music Off
        {
            volumeDb = Mathf.Log10(0) * 20;
            if (float.IsInfinity(volumeDb))
            {
                volumeDb = -80;
            }
        }

        MusicMX.audioMixer.SetFloat("musicVol", volumeDb);
        PlayerPrefsX.SetBool("music", !bl);
        PlayerPrefs.Save();

        // Unity null check, so no click plays before an AudioEffects instance is registered in
        // Globals.Sound.
        if (Globals.Sound)
        {
            Globals.Sound.ButtonClickSound();
        }
    }

    /// <summary>
    /// Same conversion as SoundToggle, but for the "fxVol" mixer parameter and the "fx" preference.
    /// </summary>
    public void FXToggle(bool bl)
    {
		if(ChangeSoundSets == false)
		{
			return;
		}

        float volumeDb;
        if (bl == false)            //FX ON
        {
            volumeDb = Mathf.Log10(1) * 20;
            if (float.IsInfinity(volumeDb))
            {
                volumeDb = -80;
            }
        }
        else                        //FX Off
        {
            volumeDb = Mathf.Log10(0) * 20;
            if (float.IsInfinity(volumeDb))
            {
                volumeDb = -80;
            }
        }

        FXMX.audioMixer.SetFloat("fxVol", volumeDb);
        PlayerPrefsX.SetBool("fx", !bl);
        PlayerPrefs.Save();


        if (Globals.Sound)
        {
            Globals.Sound.ButtonClickSound();
        }
    }

    /// <summary>
    /// Enlarges the score area to 500×330 only for a 1125×2436 screen, as tested by IsIphoneX.
    /// </summary>
    void Notch()
    {
        if(IsIphoneX() == true)
        {
            scoreRect.sizeDelta = new Vector2(500, 330);
        }
    }

    bool IsIphoneX()
    {
        if (Screen.height == 2436 && Screen.width == 1125)
        {
            return true;
        }

        return false;
    }




    /// <summary>
    /// Also saves "tutorial" as true, so the next scene load starts in tutorial mode whatever the
    /// toggle's value.
    /// </summary>
    public void DebugToggle(bool tgl)
    {
        Globals.debug = tgl;
        debugText.gameObject.SetActive(tgl);
        PlayerPrefsX.SetBool("tutorial", true);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ToTurnOff objects are activated by Resume and deactivated in Start and on failure.
    /// </summary>
    void TurnOnThings()
    {
        for (int i = 0; i < ToTurnOff.Length; i++)
        {
            ToTurnOff[i].SetActive(true);
        }
    }

    void TurnOffThings()
    {
        for (int i = 0; i < ToTurnOff.Length; i++)
        {
            ToTurnOff[i].SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while an animation runs; the text alpha is zeroed at once so it can fade in.
    /// </summary>
    public void DisabledButtonClick(ButtonID btn)
    {
        if (commingRunning == false)
        {
            commingTxt.text = btn.txt;
            commingTxt.CrossFadeAlpha(0, 0, true);

            StartCoroutine(CommingSoonAnim(btn));
        }
    }

    /// <summary>
    /// Pops the label up: a 0.3 s grow and rise of 200 units above btn.butPos, a 0.7 s hold, then a
    /// 0.2 s shrink back down. It uses scaled time, so it advances only while Time.timeScale is
    /// above zero.
    /// </summary>
    IEnumerator CommingSoonAnim(ButtonID btn)
    {
        commingRunning = true;

        commingTrans.localScale = Vector3.zero;
        commingTrans.gameObject.SetActive(true);

        float counter = 0;

        commingTxt.CrossFadeAlpha(1, 0.3f, true);

        // counter can pass 0.3 on the last frame; Lerp clamps t to 1, so the label ends at full
        // size and the raised position.
        while (counter < 0.3f)
        {
            counter += Time.deltaTime;
           
            commingTrans.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, counter / 0.3f);
            commingRect.anchoredPosition = Vector2.Lerp(btn.butPos, btn.butPos + (Vector2.up * 200), counter / 0.3f);

            yield return null;
        }

        counter = 0;

        yield return new WaitForSeconds(0.7f);


        commingTxt.CrossFadeAlpha(0, 0.2f, true);

        while (counter < 0.2f)
        {
            counter += Time.deltaTime;

            commingTrans.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, counter / 0.2f);
            commingRect.anchoredPosition = Vector2.Lerp(btn.butPos + (Vector2.up * 200), btn.butPos, counter / 0.2f);

            yield return null;
        }

        commingTrans.gameObject.SetActive(false);

        // Waits one more frame before clearing the guard.
        yield return null;

        commingRunning = false;
    }

    /// <summary>
    /// Disables MenuGui once the 0.3 s fade has finished; the Invoke uses scaled time.
    /// </summary>
    public void MenuGuiBGToTransparent()
    {
        menuGUIVinj.CrossFadeAlpha(0, 0.3f, true);
        Invoke("MenuBGOff", 0.3f);
    }

    void MenuBGOff()
    {
        MenuGui.gameObject.SetActive(false);
    }

    public void MenuGuiBGToOpaque()
    {
        // Cancels a pending MenuBGOff so a menu reopened within 0.3 s of fading out is not
        // switched off.
        CancelInvoke("MenuBGOff");
        MenuGui.gameObject.SetActive(true);
        menuGUIVinj.CrossFadeAlpha(1, 0.3f, true);
    }


    public void RatePopUpOn()
    {
        rateGO.SetActive(true);
    }

    public void RatePopUpOff()
    {
        rateGO.SetActive(false);
    }


    /// <summary>
    /// Logs the rating event before opening the store page and closing the popup.
    /// </summary>
    public void RateApp()
    {
        GameAnalytics.NewDesignEvent("RateGameOnStore");
        Application.OpenURL("market://details?id=com.VelriVan.AboveTheClouds");
        rateGO.SetActive(false);
    }

    /// <summary>
    /// Opens the platform share sheet with fixed text through NativeShare and logs a share event.
    /// </summary>
    public void shareText()
    {
        NativeShare nShare = new NativeShare();
        nShare.SetSubject("Check this out");
        nShare.SetText("Above The Clouds lies a dreamy and yummy adventure filled with candy and cakes!  http://share.example/AboveTheCloudsGame");
        nShare.SetTitle("Share");
        nShare.Share();
        GameAnalytics.NewDesignEvent("GameShared");
    }

    /// <summary>
    /// Same rule as LoadingScreen.Start but with an 800 threshold: width 1532 halves both
    /// dimensions; a width above 800 is scaled to 720 keeping the aspect ratio, e.g. 1440×2560
    /// becomes 720×1280; anything else is left unchanged.
    /// </summary>
    void TryResize()
    {
        if (Screen.currentResolution.width == 1532)
        {
            Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
        }
        else if (Screen.currentResolution.width > 800)
        {
            float newRes = Screen.currentResolution.width; //1280
            float perc = newRes / 720; // => 1.7
            int TempCalc = (int)((Screen.currentResolution.height) / perc); //720/ 1.7=> 424.307...

            Screen.SetResolution(720, TempCalc, true);
        }
    }
}
