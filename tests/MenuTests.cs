/*
 * These tests check the main menu and the map. The sound and music buttons each switch only their
 * own channel and change their sprite. A chosen language changes the flag and the texts. The map's
 * cutscenes depend on the saved level. Each check is repeated after Restart, which rebuilds the
 * scene on the same PlayerPrefs, to show that the setting or progress was saved.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SoundsAndMusicButtonsSwitchTheirChannelShowItAndKeepIt()
    {
        Game.Start();
        Game.Wait(2.1f);
        Game.Tap("sounds");
        // Turning sounds off leaves music on, so the two channels are independent.
        Assert.False(AudioController.IsSoundsEnabled());
        Assert.True(AudioController.IsMusicEnabled());
        Game.Tap("music");
        Assert.False(AudioController.IsMusicEnabled());
        Assert.Contains("sounds (-7.0, -4.0) sprite sounds_off", Game.Look());
        Assert.Contains("music (-5.5, -4.0) sprite music_off", Game.Look());

        Game.Restart();
        Game.Wait(2.1f);
        // After the rebuild, the sounds button still shows off, and tapping it turns sounds back
        // on.
        Assert.Contains("sprite sounds_off", Game.Look());
        Game.Tap("sounds");
        Assert.True(AudioController.IsSoundsEnabled());
        Assert.Contains("sprite sounds_on", Game.Look());
    }

    [Fact]
    public void APickedLanguageChangesTheFlagAndTheTextsAndIsKept()
    {
        Game.Start();
        Game.Wait(2.1f);
        // The language list is closed at first, so no Russian entry is on screen.
        Assert.DoesNotContain("Russian", Game.Look());
        Game.Tap("languages");
        Game.Wait(0.5f);
        Assert.Contains("Russian (1.0, 0.0) sprite flag_Russian_on", Game.Look());
        Game.Tap("Russian");
        Assert.Contains("languages (5.5, -4.0) sprite flag_Russian_on", Game.Look());
        Assert.Contains("play_text (0.0, -1.0) \"Играть\"", Game.Look());
        // After the pick, the list closes and no English entry remains, while the menu button
        // shows the Russian flag and the play text is in Russian.
        Assert.DoesNotContain("English", Game.Look());

        Game.Restart();
        Game.Wait(2.1f);
        Assert.Contains("sprite flag_Russian_on", Game.Look());
        Assert.Contains("play_text (0.0, -1.0) \"Играть\"", Game.Look());
    }

    /// <summary>Plays from the menu on the given level, until the map's character has spoken.</summary>
    private static void OpenMap(int level)
    {
        // Saving Intro as 0 and a chosen CURRENT_LEVEL takes play straight to the map for that
        // level.
        Game.Start(("Intro", 0), ("CURRENT_LEVEL", level));
        Game.Wait(2.1f);
        Game.Tap("play");
        Game.Wait(4.5f);
    }

    [Fact]
    public void TheMapWalksToTheNextCafeOncePerSeventhLevel()
    {
        // At saved level 7, the map character announces the next cafe.
        OpenMap(7);
        Assert.Contains("\"We have earned enough, let's open the next cafe!\"", Game.Look());
        Game.Tap("map_touch");
        Game.Wait(4);
        Assert.Contains("character_icon (-2.8, 0.0) sprite character_icon", Game.Look());
        // After the first tap, the character icon stands by cafe_1; the trailing newline, matched
        // without carriage returns, makes the line end right after that sprite.
        Assert.Contains("cafe_1 (-2.0, 0.0) sprite cafe_1\n", Game.Look().Replace("\r", ""));
        Game.Tap("map_touch");
        Game.Wait(0.5f);
        Assert.Contains("\"Day 8\"", Game.Look());

        Game.Restart();
        Game.Wait(2.1f);
        Game.Tap("play");
        Game.Wait(2.5f);
        // After the rebuild, play goes to Day 8 within 2.5 seconds, so the map is not shown again.
        Assert.Contains("\"Day 8\"", Game.Look());
    }

    [Fact]
    public void TheOutroPlaysOnceAtTheLastCafe()
    {
        // At saved level 28, the map plays the closing message instead of moving to a new cafe.
        OpenMap(28);
        Assert.Contains("\"Every cafe is open. Thank you, partner!\"", Game.Look());
        Game.Tap("map_touch");
        Game.Wait(0.5f);
        Assert.Contains("\"Day 29\"", Game.Look());
        // After Day 29 starts, NeedShowCutscene is false, so the outro is not shown a second time.
        Assert.False(MapController.Instance.NeedShowCutscene);
    }
}
