using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and plays it: frames at 60 a second, touches, clicks.
/// </summary>
public abstract class Play : System.IDisposable
{
    protected const float Frame = 1f / 60;

    protected Play()
    {
        Engine.Reset();
        Engine.Output = null;
        GameScenes.Register();
    }

    /// <summary>A script that threw fails the test.</summary>
    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    protected static float Sqrt(float f) => (float)System.Math.Sqrt(f);

    protected static void Start(int scene = 1)
    {
        Engine.LoadScene(scene);
        Wait(0.1f);
    }

    protected static void Wait(float seconds)
    {
        for (int i = (int)System.Math.Round(seconds * 60); i > 0; i--)
        {
            Engine.Step(Frame);
        }
    }

    protected static void WaitUntil(System.Func<bool> condition, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0 && !condition(); i--)
        {
            Engine.Step(Frame);
        }
        Assert.True(condition(), "waited " + seconds + " s in vain");
    }

    protected static void Click(string name)
    {
        Button button = GameScenes.Find<Button>(name);
        Assert.True(button != null && button.interactable, name + " is not shown");
        button.onClick.Invoke();
        Engine.Step(Frame);
    }

    protected static void Touch(float x, float y, bool held)
    {
        Engine.Touch(x, y, held);
        Engine.Step(Frame);
    }

    protected static T Find<T>(string name) where T : Component => GameScenes.Find<T>(name);
    protected static string Text(string name) => Find<TMPro.TextMeshProUGUI>(name).text;
    protected static bool Shown(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);
}

/// <summary>A run as a player plays it: the rings ahead, lane changes and jumps.</summary>
public abstract class Run : Play
{
    /// <summary>
    /// Starts a run with the tutorial done. counts, when given, are the ring types' shares in the
    /// order CandyBelowRing, CandyInRing, CandyAwayFromRing, ObstacleAwayFromRing, RampObstacle,
    /// CutoutObstacle, StopUnderRing.
    /// </summary>
    protected static void StartRun(params int[] counts)
    {
        PlayerPrefsX.SetBool("tutorial", false);
        Start();
        if (counts.Length == 7)
        {
            RingController r = Globals.ringCtrl;
            (r.CandyBelowRing, r.CandyInRing, r.CandyAwayFromRing, r.ObstacleAwayFromRing, r.RampObstacle, r.CutoutObstacle, r.StopUnderRing) =
                (counts[0], counts[1], counts[2], counts[3], counts[4], counts[5], counts[6]);
        }
        Click("Play");
        Wait(0.1f);
    }

    protected static BallScr Rider => Globals.ball;

    /// <summary>The active rings, nearest first.</summary>
    protected static Ring[] Rings => Engine.Objects.Select(g => g.GetComponent<Ring>())
        .Where(r => r != null && r.gameObject.activeInHierarchy).OrderBy(r => r.transform.position.z).ToArray();

    /// <summary>The nearest active ring that is still ahead of the rider.</summary>
    protected static Ring Next => Rings.First(r => r.transform.position.z > 10);

    protected static Transform Part(Ring ring, string name) => Parts(ring.transform).First(t => t.name == name);

    static System.Collections.Generic.IEnumerable<Transform> Parts(Transform t) =>
        new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Parts(t.GetChild(i))));

    protected static bool Carries(Ring ring, string name) => Parts(ring.transform).Any(t => t.name == name && t.gameObject.activeInHierarchy);

    /// <summary>One swipe of 100 pixels: -1 left, 1 right, 0 down.</summary>
    protected static void Swipe(int side)
    {
        Touch(540, 900, true);
        Touch(540 + side * 100, side == 0 ? 800 : 900, true);
        Touch(540 + side * 100, side == 0 ? 800 : 900, false);
    }

    protected static void ToLane(float x)
    {
        while (Mathf.Abs(Rider.transform.position.x - x) > 0.1f)
        {
            Swipe(x < Rider.transform.position.x ? -1 : 1);
            Wait(0.05f);
        }
    }

    /// <summary>
    /// A jump whose top is at the ring's target plus dy as the ring reaches the rider; a far ring
    /// is drawn lower by z cubed times 0.00000004, which is gone by then.
    /// </summary>
    protected static void JumpThrough(Ring ring, float dy)
    {
        Transform target = Part(ring, "Target");
        float z = target.position.z;
        JumpTo(target, target.position.y + z * z * z * 0.00000004f + dy);
    }

    /// <summary>
    /// A jump whose top is at height as the obstacle reaches the rider: the hold sets the height,
    /// the press waits for the obstacle to come close enough. 0.25 is what the fixed steps lose.
    /// </summary>
    protected static void JumpTo(Transform at, float height)
    {
        float v = Sqrt(2 * 26 * (height + 0.25f));
        int frames = System.Math.Max(2, (int)System.Math.Round((v - 16.1f) / 7.8f * 60));
        float hold = frames / 60f, top = v / 26;
        WaitUntil(() => at.position.z - 3 <= Globals.ringCtrl.ringSpeed * 50 * (top + hold * (1 + 0.15f * hold)), 60);
        Hold(frames);
    }

    /// <summary>Press, hold and release: frames is the number of frames with the touch down.</summary>
    protected static void Hold(int frames)
    {
        Touch(540, 900, true);
        Wait((frames - 2) / 60f);
        Touch(540, 900, false);
    }
}
