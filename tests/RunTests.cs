/*
 * Plays whole runs through the Run helpers. StartRun fixes the ring-type shares and presses Play,
 * Swipe and ToLane steer, JumpThrough and JumpTo time a hold so the jump peaks at a target, and
 * WaitUntil steps frames of 1/60 s until a condition holds. The tests check pooled spawning, jump
 * heights, ring and candy scoring, the booster, crashes and the fail menu after them, and pause,
 * resume and retry.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : Run
{
    /// <summary>
    /// Gives only CandyBelowRing a share, so every spawned ring is type 0.
    /// </summary>
    static readonly int[] CandyBelow = { 1, 0, 0, 0, 0, 0, 0 };

    [Fact]
    public void PlayPrewarmsSixRingsThenSpawnsByDistanceFromThePoolAndTakesThemBack()
    {
        StartRun(1, 1, 1, 0, 0, 0, 0);
        // 19 objects carry a Ring component, active or pooled, while Rings counts only the active
        // ones.
        Assert.Equal(19, Engine.Objects.Count(g => g.GetComponent<Ring>() != null));
        Ring[] first = Rings;
        // The Select index pairs ring i + 1 with ring i, so the five gaps between the six active
        // rings must each round to 150.
        Assert.Equal(new[] { 150f, 150, 150, 150, 150 }, first.Skip(1).Select((r, i) => (float)System.Math.Round(r.transform.position.z - first[i].transform.position.z)));
        Assert.InRange(first[0].transform.position.z, 90, 95);
        Assert.All(first.Skip(1).Take(4), r => Assert.True(Carries(r, "Star")));

        // One second after the nearest ring sits 90 to 95 ahead, it must have moved 14 to 17
        // closer.
        float z = first[0].transform.position.z;
        Wait(1);
        Assert.InRange(z - first[0].transform.position.z, 14, 17);

        // The nearest ring is deactivated at about -45 and goes back to the pool, and another ring
        // then restores six active rings, the farthest beyond 800.
        WaitUntil(() => !first[0].gameObject.activeSelf, 12);
        Assert.InRange(first[0].transform.position.z, -46, -45);
        WaitUntil(() => Rings.Length == 6 && Rings.Last().transform.position.z > 800, 3);
    }

    [Fact]
    public void AHoldJumpsHigherTheLongerItIsAndASwipeChangesLaneUnlessThatSideIsBlocked()
    {
        StartRun(CandyBelow);
        // Holds for the given frames, then steps up to 200 frames until the rider lands, keeping
        // the highest y reached.
        float Jump(int frames)
        {
            Hold(frames);
            float top = 0;
            for (int i = 0; i < 200 && !Rider.IsLanded(); i++)
            {
                Engine.Step(Frame);
                top = System.Math.Max(top, Rider.transform.position.y);
            }
            Assert.True(Rider.IsLanded());
            return top;
        }
        // A 2-frame tap should peak near 5, while a 70-frame hold should peak near 11.
        Assert.InRange(Jump(2), 4.5f, 5.5f);
        Assert.InRange(Jump(70), 10.5f, 11.5f);
        Assert.Equal(0, Rider.transform.position.y);

        // A swipe down in the middle of a high jump must have the rider landed within 0.3 s.
        Hold(70);
        Wait(0.3f);
        Swipe(0);
        Wait(0.3f);
        Assert.True(Rider.IsLanded(), "a swipe down dives");

        // Lanes are 2 apart, so one left swipe moves the rider from 0 to -2 within 0.05 s.
        Swipe(-1);
        Wait(0.05f);
        Assert.Equal(-2, Rider.transform.position.x);
        // With steerRightBlock set, a right swipe leaves x at -2 and must not make the rider jump
        // either.
        Rider.steerRightBlock = true;
        Swipe(1);
        Wait(0.05f);
        Assert.Equal(-2, Rider.transform.position.x);
        Assert.Equal(0, Rider.transform.position.y);
    }

    [Fact]
    public void ThroughTheCentreARingScoresItsValueAndComboOnceOffCentreResetsTheComboAndAFullBarAdds30()
    {
        StartRun(CandyBelow);
        Ring ring = Next;
        ToLane(ring.transform.position.x);
        // A dy of 0 puts the top of the jump at the target's centre, which is expected to score 21
        // with a combo of 1.
        JumpThrough(ring, 0);
        WaitUntil(() => Globals.score > 0, 5);
        Assert.Equal((21, 1), (Globals.score, Globals.combo));
        Wait(0.2f);
        Assert.Equal("73%", Text("Percent"));
        Assert.Single(Engine.Objects, g => g.GetComponent<EachParticleCtrl>() != null && g.transform.parent.name == "Target");

        // 1.1 s later the score is unchanged, every particle effect is back under ParticleHolder,
        // and 21 is saved as the best score.
        Wait(1.1f);
        Assert.Equal(21, Globals.score);
        Assert.Empty(Engine.Objects.Where(g => g.GetComponent<EachParticleCtrl>() != null && g.transform.parent.name != "ParticleHolder"));
        Assert.Equal(21, PlayerPrefs.GetInt("bestScore"));

        ring = Next;
        ToLane(ring.transform.position.x);
        // A dy of 1 passes off centre: the ring scores 20, the combo drops to 0, and the full bar
        // adds 30, so 21 + 20 + 30 = 71.
        JumpThrough(ring, 1);
        WaitUntil(() => Globals.score > 21, 15);
        Assert.Equal((21 + 20 + 30, 0), (Globals.score, Globals.combo));

        Wait(1);
        Click("Pause");
        // After Retry the menu's Best shows the 71 that was saved.
        Click("Retry");
        Assert.Equal("71", Text("Best"));
    }

    [Fact]
    public void ACandyCaughtJustBeforeItsRingCountsOnceBesideTheRing()
    {
        StartRun(0, 1, 0, 0, 0, 0, 0);
        // Rings[1] is a type-1 ring whose candy is caught just before the ring itself: 20 for the
        // candy plus 21 for the ring makes 41, and half a second later nothing more may be added.
        Ring ring = Rings[1];
        ToLane(ring.transform.position.x);
        JumpThrough(ring, 0);
        WaitUntil(() => Globals.starScore == 1 && Globals.score > 20, 15);
        Wait(0.5f);
        Assert.Equal(20 + 21, Globals.score);
    }

    [Fact]
    public void ACaughtCandyAddsToTheCountTheRecordAndTheScoreAndFliesToTheCupForTheWholeShrink()
    {
        StartRun(CandyBelow);
        // Staying in this ring's lane without jumping catches the type-0 candy below it.
        Ring ring = Rings[1];
        Transform star = Part(ring, "Star");
        ToLane(ring.transform.position.x);
        WaitUntil(() => Globals.starScore == 1, 15);

        // The candy count, the saved star total and the score must read 1, 1 and 20, while the
        // displayed Score is still counting up.
        Assert.Equal(("1", 1, 20), (Text("CandyCount"), PlayerPrefs.GetInt("star"), Globals.score));
        Assert.True(int.Parse(Text("Score")) < 20, "the score counts up");
        Assert.Contains(Rider.anim.Triggers, t => t == "candy1" || t == "candy3");
        // candyUIPos is a screen point; setting z to 10 makes ScreenToWorldPoint return the point
        // 10 units in front of the camera.
        Vector3 from = star.position, cup = Globals.candyUIPos.position;
        cup.z = 10;
        cup = Camera.main.ScreenToWorldPoint(cup);
        Wait(0.25f);
        // After 0.25 s the star has covered 20 to 30% of its distance to the cup, leaving a ratio
        // of 0.7 to 0.8.
        Assert.InRange((star.position - cup).magnitude / (from - cup).magnitude, 0.7f, 0.8f);
    }

    [Fact]
    public void TheSpeedBoosterDoublesSpeedAndCandyForItsTimeWithTheBarCountingDown()
    {
        StartRun(CandyBelow);
        WaitUntil(() => Rings.Any(r => Carries(r, "SpeedBoost")), 15);
        Ring boosted = Rings.First(r => Carries(r, "SpeedBoost"));
        ToLane(boosted.transform.position.x);
        WaitUntil(() => boosted.transform.position.z < 20, 60);
        // The speed is read before the booster takes hold, so it serves as the baseline for both
        // ratios.
        float speed = Globals.ringCtrl.ringSpeed;
        WaitUntil(() => Globals.ringCtrl.IsAnyBoosterActive(), 2);
        Assert.Equal("<size=60%>double booster</size>", Text("Info2"));

        Wait(2);
        Image bar = Find<Image>("BoosterFill");
        // Two seconds into the boost the bar is visible and 85 to 95% full, and the speed is about
        // double.
        Assert.Equal(1, bar.alpha);
        Assert.InRange(bar.fillAmount, 0.85f, 0.95f);
        Assert.InRange(Globals.ringCtrl.ringSpeed / speed, 1.9f, 2.1f);

        Ring next = Next;
        (int candy, int score) = (Globals.starScore, Globals.score);
        ToLane(next.transform.position.x);
        WaitUntil(() => Globals.starScore > candy, 8);
        // A boosted candy gives 2 candies and 40 points, twice the 1 and 20 of an unboosted one.
        Assert.Equal((candy + 2, score + 40), (Globals.starScore, Globals.score));

        // The booster must end within 12 s; half a second later the bar is hidden and the speed is
        // back at about 1x.
        WaitUntil(() => !Globals.ringCtrl.IsAnyBoosterActive(), 12);
        Wait(0.5f);
        Assert.Equal(0, bar.alpha);
        Assert.InRange(Globals.ringCtrl.ringSpeed / speed, 0.95f, 1.05f);
    }

    [Theory]
    [InlineData(6, "Stops", "Stop")]
    [InlineData(5, "CutOut", "Cutout")]
    [InlineData(4, "Ramp", "Ramp")]
    public void ACrashRecordsItsReasonAndTheFailMenuReportsItThenPlayStartsAFreshRun(int type, string part, string reason)
    {
        // Each case adds one share of its obstacle type to CandyBelow; type 6, for example, gives
        // 1, 0, 0, 0, 0, 0, 1.
        int[] counts = { 1, 0, 0, 0, 0, 0, 0 };
        counts[type] = 1;
        StartRun(counts);
        WaitUntil(() => Rings.Any(r => Carries(r, part)), 40);
        Transform obstacle = Part(Rings.First(r => Carries(r, part)), part);
        // For Stops the rider steers into the obstacle's lane, and for the cut-out and the ramp
        // into lane 0; the ramp also needs a jump to height 6.
        ToLane(part == "Stops" ? obstacle.position.x : 0);
        if (part == "Ramp")
        {
            JumpTo(obstacle, 6);
        }
        WaitUntil(() => Globals.failSlow, 40);
        // The crash must set failSlow and play the stopCrash one-shot.
        Assert.Contains(Find<AudioSource>("Sound").OneShots, c => c.name == "stopCrash");
        int score = Globals.score;
        float crash = Time.time;

        WaitUntil(() => Shown("Menu"), 3);
        // The fail menu must appear 2.05 to 2.2 s after the crash and report the reason, the score
        // at the crash and the time played.
        Assert.InRange(Time.time - crash, 2.05f, 2.2f);
        Assert.Contains("design Fail:Reason:" + reason, GameAnalytics.Events);
        Assert.Contains("design Fail:AtScore " + score, GameAnalytics.Events);
        Assert.Contains(GameAnalytics.Events, e => e.StartsWith("design Fail:TimePlayed "));
        // The menu background fades in, from under 0.2 when the menu appears to fully opaque 0.4 s
        // later.
        Assert.InRange(Find<Image>("MenuBackground").alpha, 0, 0.2f);
        Wait(0.4f);
        Assert.Equal(1, Find<Image>("MenuBackground").alpha);

        // A fresh run has score 0, six rings and the rider at the origin, and a right swipe
        // reaches lane 2.
        Click("Play");
        Wait(0.1f);
        Assert.Equal((0, 6), (Globals.score, Rings.Length));
        Assert.Equal(Vector3.zero, Rider.transform.position);
        Swipe(1);
        Wait(0.05f);
        Assert.Equal(2, Rider.transform.position.x);
    }

    [Fact]
    public void PauseFreezesTheRunAndResumeCountsThreeTwoOneGo()
    {
        StartRun(CandyBelow);
        Click("Pause");
        Assert.True(Shown("PauseScreen"));
        Assert.False(Shown("Settings"), "reset best score needs the best score shown, which the pause screen hides");
        float z = Next.transform.position.z;
        Wait(1);
        // With a time scale of 0 the ring does not move, although Wait still steps frames.
        Assert.Equal((0f, z), (Time.timeScale, Next.transform.position.z));

        Click("Resume");
        var shown = new System.Collections.Generic.List<string> { Text("Info") };
        // Records each new Info text while stepping until "GO!", which must give 3, 2, 1, GO!.
        while (Text("Info") != "GO!")
        {
            Engine.Step(Frame);
            if (shown.Last() != Text("Info"))
            {
                shown.Add(Text("Info"));
            }
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, shown);
        Assert.False(Shown("PauseScreen"));
        Wait(0.5f);
        // After resuming, the ring must come more than 5 closer within half a second.
        Assert.True(Next.transform.position.z < z - 5);
    }

    [Fact]
    public void RetryLoadsTheGameSceneAgain()
    {
        StartRun(CandyBelow);
        Menu before = Globals.menu;
        Click("Pause");
        Click("Retry");
        // Unity's == compares a destroyed object equal to null, so this shows that the old Menu
        // was destroyed and replaced.
        Assert.True(before == null);
        Assert.NotNull(Globals.menu);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("Menu"));
    }
}
