/*
 * Checks the main menu end to end: each test loads the game scene with the inherited Start, steps
 * frames with Wait or Engine.Step, presses buttons with Click and reads the UI through Find, Text
 * and Shown. The Play base constructor resets the engine before each test, so a PlayerPrefs value
 * set before Start is what the scene reads on load. The asserts cover the audio source, the mixer,
 * saved preferences, output lines and the event strings recorded by GameAnalytics.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Run
{
    [Fact]
    public void TheMusicFadesInKeepsOneCopyOverASceneLoadAndPlaysTheSongPickedInTheDropdown()
    {
        // Start loads scene 1 and waits 0.1 s, which is 6 frames, so the fade-in has only just
        // begun and the volume is still under 0.1.
        Start();
        AudioSource music = Find<AudioSource>("Music");
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0, 0.1f);
        // Wait(5) is 300 frames of 1/60 s, and by then the fade-in must have reached exactly 0.8.
        Wait(5);
        Assert.Equal(0.8f, music.volume);

        Click("Settings");
        // Setting the dropdown value must switch to the "music2" clip at once, with no frame
        // stepped, and keep it playing.
        Find<Dropdown>("Song").value = 1;
        Assert.Equal(("music2", true), (music.clip.name, music.isPlaying));

        Click("Close");
        // After the reload and 6 frames, only one BackgroundMusic may exist, and `music &&` uses
        // Unity's destroyed-object check to show that the original source survived.
        Globals.menu.Retry();
        Wait(0.1f);
        Assert.Single(Object.FindObjectsOfType<BackgroundMusic>());
        Assert.True(music && music.isPlaying);

        BackgroundMusic player = music.GetComponent<BackgroundMusic>();
        // Play comes straight after Stop, while the fade-out is still running, and must cancel it.
        player.Stop();
        player.Play();
        Wait(1);
        Assert.True(music.isPlaying, "a Play during the fade-out keeps the music on");
        // The Play above started a fade-in that is still running a second later, so this Stop has
        // to override it, and five seconds is long enough for the fade-out to finish.
        player.Stop();
        Wait(5);
        Assert.False(music.isPlaying, "a Stop during the fade-in ends the music");
    }

    [Fact]
    public void TheTogglesMuteAndSaveTheDebugToggleShowsItsTextResetZeroesTheBestAndDeleteWipesAll()
    {
        // This is set before Start so that the menu shows 120 in Best when it loads.
        PlayerPrefs.SetInt("bestScore", 120);
        Start();
        Assert.Equal("120", Text("Best"));
        Click("Settings");
        var mixer = GameScenes.Mixer;
        // The helper returns NaN when the mixer has no parameter of that name, so a misspelt name
        // fails the equality instead of looking like 0.
        float Volume(string name) => mixer.GetFloat(name, out float v) ? v : float.NaN;

        Find<Toggle>("Music").isOn = true;
        Find<Toggle>("Effects").isOn = true;
        // With both toggles on, both mixer values must be -80 and both saved ints 0; the default
        // of 1 in GetInt proves that a 0 was actually written.
        Assert.Equal((-80f, -80f, 0, 0), (Volume("musicVol"), Volume("fxVol"), PlayerPrefs.GetInt("music", 1), PlayerPrefs.GetInt("fx", 1)));
        Find<Toggle>("Music").isOn = false;
        // Turning Music off restores the value to 0 and saves 1; the default of 0 proves that the
        // 1 was written.
        Assert.Equal((0f, 1), (Volume("musicVol"), PlayerPrefs.GetInt("music", 0)));

        Find<Toggle>("Debug").isOn = true;
        Assert.True(Shown("DebugText") && Globals.debug);

        Click("ResetBest");
        // The default of -1 tells a written 0 apart from a deleted key.
        Assert.Equal((0, "0"), (PlayerPrefs.GetInt("bestScore", -1), Text("Best")));

        // The Delete key takes effect once a frame is stepped, after which the fx key written
        // earlier reads back as the default -1.
        Engine.Key(KeyCode.Delete);
        Engine.Step(Frame);
        Assert.Equal(-1, PlayerPrefs.GetInt("fx", -1));
    }

    [Fact]
    public void AStarSetsTheRatingWhichIsReportedAndKeptAndRateOnTheStoreOpensTheStore()
    {
        Start();
        Click("Rate");
        Assert.False(Find<Button>("RateOnStore").interactable);
        // Star4 fills 0.8 of the stars image, 0.2 for each of five stars.
        Click("Star4");
        Assert.Equal(0.8f, Find<Image>("RateStars").fillAmount);
        // The rating event must be absent after 1 s but present after 1.3 s, so it is reported
        // with a delay; the rated flag and the fill value are saved too.
        Wait(1);
        Assert.DoesNotContain(GameAnalytics.Events, e => e.StartsWith("design Rating"));
        Wait(0.3f);
        Assert.Contains("design Rating:fourStars 0", GameAnalytics.Events);
        Assert.Equal((1, 0.8f), (PlayerPrefs.GetInt("rated"), PlayerPrefs.GetFloat("rateVal")));
        Assert.Equal("Thank you for rating!", Text("RateText"));

        Click("RateOnStore");
        // Opening the store shows up as an "open:" line in Engine.Lines, and the popup closes
        // afterwards.
        Assert.Contains(Engine.Lines, l => l.StartsWith("open: market://details?id="));
        Assert.Contains("design RateGameOnStore", GameAnalytics.Events);
        Assert.False(Shown("RatePopUp"));
    }

    [Fact]
    public void ShareHandsTheTextToTheShareSheet()
    {
        Start();
        Click("Share");
        // Only the prefix is checked: the title, then the message, then the rest, joined with " |
        // ".
        Assert.StartsWith("Share | Check this out | ", NativeShare.LastShare);
        Assert.Equal("design GameShared", GameAnalytics.Events.Last());
    }

    [Fact]
    public void ANotYetAvailableButtonShowsItsTextInAPopUpThatRisesAndGoes()
    {
        Start();
        Click("Shop");
        Assert.Equal("The shop is coming soon", Text("ComingSoonText"));
        // After 0.4 s the popup has risen to (300, 700), and after one more second it is hidden.
        Wait(0.4f);
        Assert.Equal(new Vector2(300, 700), ((RectTransform)Find<Transform>("ComingSoon")).anchoredPosition);
        Wait(1);
        Assert.False(Shown("ComingSoon"));
    }

    [Fact]
    public void SixSlowSecondsSwitchTheResizerOffAndTheNextPauseShrinksTheScreen()
    {
        Start();
        // 6 * 30 + 5 = 185 frames of 1/30 s, about 6.2 s at 30 frames a second; the resizer flag
        // must be saved as 0 while the width stays 1080.
        for (int i = 0; i < 6 * 30 + 5; i++)
        {
            Engine.Step(1f / 30);
        }
        Assert.Equal(0, PlayerPrefs.GetInt("resizerActive", 1));
        Assert.Equal(1080, Screen.width);

        // The resize happens only at the next pause, which makes the screen 720 x 1280.
        Click("Play");
        Wait(0.1f);
        Click("Pause");
        Assert.Equal((720, 1280), (Screen.width, Screen.height));
    }
}
