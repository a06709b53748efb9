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
    protected static bool Logged(string line) => Engine.Lines.Contains(line);
}
