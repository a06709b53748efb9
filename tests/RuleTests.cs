/*
 * Checks the rules for ring types, boosters, heights and the two bars by reading private fields
 * through reflection, or writing them with GameScenes.Set before Play, and by stepping the engine
 * in 0.05 s frames. Ghost turns off the rider's and the dragon's colliders so that no crash ends
 * the run. EachNewRing then passes to its check only the rings that became active in each frame,
 * and it stops when the check returns true or fails once the time limit is spent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : Run
{
    /// <summary>
    /// Looks up a non-public instance or static field by name on the object's runtime type and
    /// returns its boxed value, which callers cast to the type they expect.
    /// </summary>
    static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);

    /// <summary>The rider passes through everything, so a run goes on as long as it takes.</summary>
    static void Ghost()
    {
        Rider.GetComponent<Collider>().enabled = false;
        Rider.dragonTrans.GetComponent<Collider>().enabled = false;
    }

    /// <summary>Runs in frames of 0.05 s and hands each ring that a frame turns on to check.</summary>
    static void EachNewRing(System.Func<Ring, bool> check, float seconds)
    {
        // Rings that are already active count as seen, so check only receives rings that turn on
        // later.
        var seen = new HashSet<Ring>(Rings);
        // Runs seconds * 20 frames of 0.05 s; for example, 300 s gives 6000 frames.
        for (int i = (int)(seconds * 20); i > 0; i--)
        {
            Engine.Step(0.05f);
            Ring[] now = Rings;
            // Except drops the rings that were active in the previous frame, and Any stops at the
            // first check that returns true.
            if (now.Except(seen).Any(r => check(r)))
            {
                return;
            }
            // seen is replaced rather than extended, so a ring that goes back to the pool and is
            // reactivated counts as new again.
            seen = new HashSet<Ring>(now);
        }
        Assert.Fail("ran " + seconds + " s in vain");
    }

    [Fact]
    public void TheRingTypeQueueHoldsEachTypeAsOftenAsItsCount()
    {
        // With counts 2, 1, 0, 0, 0, 0, 1 the queue must hold type 0 twice and types 1 and 6 once
        // each; sorting removes the shuffle.
        StartRun(2, 1, 0, 0, 0, 0, 1);
        int[] queue = (int[])typeof(Ring).GetField("typeQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal(new[] { 0, 0, 1, 6 }, queue.OrderBy(t => t));
    }

    [Fact]
    public void EachRingTypePlacesItsCandyOrObstacleAndPrewarmedRingsCarryNoObstacle()
    {
        StartRun(1, 1, 1, 1, 1, 1, 1);
        Ghost();
        // The prewarmed rings may only be candy types 0 to 2, even when every obstacle type has a
        // share.
        Assert.All(Rings, r => Assert.True((int)Field(r, "thisIsType") < 3));
        var types = new HashSet<int>();
        EachNewRing(ring =>
        {
            int type = (int)Field(ring, "thisIsType");
            Vector3 at = ring.transform.position;
            Transform star = Part(ring, "Star"), stops = Part(ring, "Stops");
            (string parent, float dz, float y) = type switch
            {
                0 => (star.parent.name, star.position.z - at.z, star.position.y),
                1 => (star.parent.name, star.position.z - at.z, star.position.y - at.y),
                2 => (star.parent.name, star.position.z - at.z + 75, star.position.y),
                3 => (stops.parent.name, stops.position.z - at.z + 62.5f, stops.position.y),
                4 => ("Ramp", Part(ring, "Ramp").position.z - at.z + 150, Part(ring, "Ramp").position.y - 6),
                5 => (Part(ring, "CutOut").parent.name, Part(ring, "CutOut").position.z - at.z, Part(ring, "CutOut").position.x),
                _ => (stops.parent.name, stops.position.z - at.z, stops.position.y),
            };
            // Each type has an expected parent, and dz adds back that type's expected z offset, 75
            // for type 2, 62.5 for type 3 and 150 for the ramp, so every case should come out near
            // 0.
            string[] parents = { "Movable", "Movable", "NonMovable", "NonMovable", "Ramp", "NonMovable", "Movable" };
            Assert.Equal(parents[type], parent);
            // Types 0 and 6 allow z tolerances of ±10 and ±5; every other type must be within
            // ±0.01.
            Assert.InRange(dz, type == 0 ? -10 : type == 6 ? -5 : -0.01f, type == 0 ? 10 : type == 6 ? 5 : 0.01f);
            Assert.Equal(0, y, 3);
            // The ring must carry the part that belongs to its type, and every type except the
            // cut-out (5) also carries the Torus.
            Assert.True(Carries(ring, parent == "Ramp" ? "Ramp" : type == 5 ? "CutOut" : type < 3 ? "Star" : "Stops"));
            Assert.Equal(type != 5, Carries(ring, "Torus"));
            types.Add(type);
            // The loop stops once all seven types have been seen, with up to 300 s allowed.
            return types.Count == 7;
        }, 300);
    }

    [Fact]
    public void AStarCarriesTheBoosterOncePastTheThresholdWhichThenMoves800On()
    {
        StartRun(1, 0, 0, 0, 0, 0, 0);
        Ghost();
        var boosters = new List<float>();
        var stars = new List<float>();
        EachNewRing(ring =>
        {
            stars.Add(Globals.ringCtrl.GetTotalDistance());
            if (Carries(ring, "SpeedBoost"))
            {
                boosters.Add(Globals.ringCtrl.GetTotalDistance());
            }
            // The run ends past a total distance of 1200, by which point exactly two boosters are
            // expected.
            return Globals.ringCtrl.GetTotalDistance() > 1200;
        }, 120);
        Assert.Equal(2, boosters.Count);
        // Both lists are filled at the same moment, so equality means that the very first new star
        // carried the booster.
        Assert.Equal(stars.First(), boosters[0]);
        // The second booster must come after distance 801, because the threshold moves 800 further
        // on.
        Assert.True(boosters[1] > 801, "the next booster waits for the next threshold");
    }

    [Fact]
    public void TheRingsLowestHeightRisesOnceTheScorePassesLowerMinTreshold()
    {
        PlayerPrefsX.SetBool("tutorial", false);
        Start();
        foreach (Ring ring in Engine.Objects.Select(g => g.GetComponent<Ring>()).Where(r => r != null))
        {
            // Every Ring object, active or pooled, is changed before Play; a threshold of -1 is
            // already passed at score 0, so every ring spawns with ringY between 9 and 10.
            GameScenes.Set(ring, "minHeightAfterTreshold", 9f);
            GameScenes.Set(ring, "lowerMinTreshold", -1f);
        }
        Click("Play");
        Wait(0.1f);
        Assert.All(Rings, r => Assert.InRange((float)Field(r, "ringY"), 9, 10));
    }

    [Fact]
    public void InBarModeTheBarFillsWithMissedRingsAndAFullBarFailsTheRun()
    {
        PlayerPrefsX.SetBool("tutorial", false);
        Start();
        // Setting useTimeBar to false selects bar mode, and with Ghost every ring is missed, so
        // the bar fills.
        GameScenes.Set(Globals.ringCtrl, "useTimeBar", false);
        Click("Play");
        Ghost();
        // Allows up to 1200 steps of 0.05 s, 60 s in all.
        for (int i = 0; i < 60 * 20 && !Globals.failSlow; i++)
        {
            Engine.Step(0.05f);
        }
        Assert.True(Globals.failSlow, "a full bar slows the run");
        // A calBarPerc of 1 means the bar is full.
        Assert.Equal(1, Globals.ringCtrl.calBarPerc);
        // 1.1 s after the slow fail, the menu shows and TimeIsUp is reported as the reason.
        Wait(1.1f);
        Assert.True(Shown("Menu"));
        Assert.Contains("design Fail:Reason:TimeIsUp", GameAnalyticsSDK.GameAnalytics.Events);
    }

    [Fact]
    public void TheBonusBarsBandsSetItsColourAndStage()
    {
        Start();
        TopBoosterBar bar = Find<TopBoosterBar>("TopBar");
        // Sets the bar to a fraction and returns the text of the Level label.
        string Stage(float f)
        {
            bar.SetBar(f);
            return Text("Level");
        }
        // Fractions from 0.95 down to 0.1 must map to the five stage labels in order.
        Assert.Equal(new[] { "Good boy", "neutral", "slow down", "sugar rush!", "critical!" }, new[] { 0.95f, 0.8f, 0.6f, 0.3f, 0.1f }.Select(Stage));
        Stage(0.95f);
        // 0.95 colours the fill red, while 0.625 gives orange (1, 0.75, 0).
        Assert.Equal(Color.red, Find<UnityEngine.UI.Image>("TopBarFill").color);
        Stage(0.625f);
        Assert.Equal(new Color(1, 0.75f, 0), Find<UnityEngine.UI.Image>("TopBarFill").color);
    }
}
