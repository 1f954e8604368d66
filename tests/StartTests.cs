/*
 * Checks the launch sequence: the splash logo stays for about two seconds before the menu's play
 * button appears, and a first run passes through the map intro before Day 1 and its task.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashShowsForTwoSecondsThenTheMenu()
    {
        Game.Start();
        Assert.Contains("logo", Game.Look());
        // The logo is still shown at 1.8 seconds and gone by 2.1 seconds.
        Game.Wait(1.8f);
        Assert.Contains("logo", Game.Look());
        Game.Wait(0.3f);
        Assert.DoesNotContain("logo", Game.Look());
        Assert.Contains("play (0.0, -1.0) sprite play_on", Game.Look());
    }

    [Fact]
    public void PlayLeadsToTheMapIntroOnAFirstRunThenToTheCafe()
    {
        Game.Start();
        Game.Wait(2.1f);
        Game.Tap("play");
        Game.Wait(5);
        Assert.Contains("\"Hello! I have just bought a small cafe.", Game.Look());
        Game.Tap("map_touch");
        Game.Wait(3);
        Game.Tap("map_touch");
        Game.Wait(0.5f);
        Assert.Contains("start_day_text (0.0, 1.0) \"Day 1\"", Game.Look());
        Assert.Contains("\"Task: $35\"", Game.Look());
    }
}
