/*
 * Checks the loading scene: with the resizer flag off, a 1920 x 1080 screen shrinks on load, and
 * scene 1 takes over after two seconds.
 */
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void LoadingShowsTwoSecondsThenLoadsTheGameAndShrinksASlowDevice()
    {
        Screen.SetResolution(1920, 1080, true);
        PlayerPrefsX.SetBool("resizerActive", false);
        Start(0);
        // A width of 720 keeps 16:9, so the height is 1080 x 720 / 1920 = 405.
        Assert.Equal((720, 405), (Screen.width, Screen.height));

        Wait(1.8f);
        Assert.Equal(0, Engine.CurrentScene);
        Wait(0.2f);
        Assert.Equal(1, Engine.CurrentScene);
        Assert.NotNull(Find<Menu>("MenuController"));
    }
}
