using System.Reflection;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class TutorialTests : Run
{
    static string[] Strings => (string[])typeof(TutorialCTRL).GetField("strings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.tutCTRL);

    /// <summary>Waits for the tutorial to stop time and show prompt i.</summary>
    static void Prompt(int i)
    {
        WaitUntil(() => Time.timeScale == 0 && Text("TutorialText") == Strings[i], 30);
    }

    /// <summary>
    /// The jump that the prompt asks for, with time stopped: the ring comes on at 15 a second once
    /// the touch ends, and the hold sets the height the rider has when it gets there.
    /// </summary>
    static void JumpFromPause(Transform target)
    {
        float t = (target.position.z - 3) / 15;
        float v = (target.position.y + 13 * t * t + 0.26f * t) / t;
        Hold(System.Math.Min(60, System.Math.Max(2, (int)System.Math.Round((v - 16.1f) / 7.8f * 60))));
    }

    [Fact]
    public void AFirstRunWalksThePromptsWithTheTaughtMovesAndEndsSavedAndReported()
    {
        Start();
        Click("Play");
        Prompt(0);
        JumpFromPause(Part(Next, "Target"));
        Prompt(2);
        Assert.True(Globals.score >= 20);
        Swipe(0);
        Prompt(4);
        Swipe(-1);
        Prompt(0);
        JumpFromPause(Part(Next, "Target"));
        Prompt(3);
        Swipe(1);
        Prompt(5);
        Swipe(-1);
        Prompt(7);
        Swipe(1);
        Prompt(7);
        Swipe(1);
        Prompt(6);
        Hold(2);
        Prompt(8);
        Hold(2);
        Assert.True(Carries(Next, "Variant3"), "the tutorial's cut-out leaves the right lane free");
        Prompt(0);
        Hold(2);
        Wait(1);

        Assert.False(Globals.tutorial);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        Assert.Contains("design Tutorial:Complete", GameAnalytics.Events);
        Assert.False(Globals.fail);
        Assert.False(Shown("Tutorial"));
    }

    [Fact]
    public void AMissedFirstRingFailsTheTutorialAndLoadsTheGameAgain()
    {
        Start();
        Menu menu = Globals.menu;
        Click("Play");
        Prompt(0);
        Hold(2);
        Wait(1.3f);
        Assert.Contains("design Tutorial:State:FirstRingFail", GameAnalytics.Events);
        Assert.True(menu == null && Shown("Menu"));
        Assert.True(Globals.tutorial);
    }
}
