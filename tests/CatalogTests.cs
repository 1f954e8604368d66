/*
 * These tests check the catalog that opens from a failed day's results screen. They cover buying
 * upgrades with bank money, the warning shown when the bank is short, and how saved upgrade levels
 * change what the cafe shows. They also cover the one-time tutorial and whether progress survives
 * a rebuilt scene. Each test starts from cleared PlayerPrefs holding only the keys it passes, and
 * checks the screen through the text that Game.Look returns.
 */
using UnityEngine;
using Xunit;

public class CatalogTests
{
    /// <summary>Ends a first day with nothing earned, so its results screen shows.</summary>
    private static void FailADay(params (string key, int value)[] saved)
    {
        // No money is added between the start and the end of the day, so the day fails and the
        // results screen offers restart and catalog.
        Game.StartDay(saved);
        Game.EndDay();
    }

    [Fact]
    public void BuyingWithEnoughMoneyUpgradesTheNextDayAndWithoutShowsTheWarning()
    {
        // Saving catalog_tutorial as 0 keeps the guided texts out of this test; the tutorial test
        // leaves the key unset and does get them.
        FailADay(("BANK_MONEY", 100), ("catalog_tutorial", 0));
        Game.Tap("catalog");
        Game.Wait(1);
        // One second after opening, the catalog is on the rollers page, not the tables page.
        Assert.Contains("buy_rollers_1", Game.Look());
        Assert.DoesNotContain("buy_tables_0", Game.Look());
        Game.Tap("bookmark_1");
        // The 0.6 second wait lets the page turn finish before the next checks.
        Game.Wait(0.6f);
        Assert.DoesNotContain("buy_rollers_1", Game.Look());
        // The icon still shows level 0, so the upgrade is not previewed before it is bought.
        Assert.DoesNotContain("icon (-4.0, 2.5) sprite tables_1\n", Game.Look());

        Game.Tap("buy_tables_0");
        // The purchase costs $50 here: the bank goes from $100 to $50.
        Assert.Contains("bank_money_text (-6.0, 4.0) \"$ 50\"", Game.Look());
        // Removing carriage returns lets the trailing newline match on any platform, so the line
        // must end right after tables_1.
        Assert.Contains("icon (-4.0, 2.5) sprite tables_1\n", Game.Look().Replace("\r", ""));
        Assert.DoesNotContain("buy_tables_0", Game.Look());
        // The new level is written to PlayerPrefs at once, without waiting for the catalog to
        // close.
        Assert.Equal(1, PlayerPrefs.GetInt("TABLE_LEVEL"));

        Game.Tap("buy_tables_1");
        Game.Wait(0.3f);
        // With $50 left, the next table upgrade is refused, and after 0.3 s the warning is still
        // fully visible.
        Assert.Contains("\"Not enough money!\"", Game.Look());
        Assert.DoesNotContain("Not enough money!\" alpha", Game.Look());
        Game.Wait(1.5f);
        // About 1.8 s after the tap, the warning has faded to alpha 0 and the level has not
        // changed.
        Assert.Contains("\"Not enough money!\" alpha 0", Game.Look());
        Assert.Equal(1, PlayerPrefs.GetInt("TABLE_LEVEL"));

        Game.Tap("catalog_back");
        Assert.Contains("bank_sum (2.0, 0.0) \"$50\"", Game.Look());
        Game.Tap("restart");
        Game.Wait(0.5f);
        // The next day uses the bought level: the table now shows the table_1 sprite.
        Assert.Contains("table_render (-3.0, 0.0) sprite table_1", Game.Look());
        Assert.Equal(50, PlayerPrefs.GetInt("BANK_MONEY"));
    }

    [Fact]
    public void BoughtUpgradesShowInTheCafe()
    {
        // Upgrade levels are saved directly, without any purchase, to check only how the cafe
        // shows them.
        Game.StartDay(("TABLE_LEVEL", 3), ("CHAIR_LEVEL", 2), ("DECORATIONS_LEVEL", 6), ("ENTERTAINMENT_LEVEL", 2), ("CHEFS_LEVEL", 3), ("ROLLERS_LEVEL", 4));
        string screen = Game.Look();
        Assert.Contains("table_render (-3.0, 0.0) sprite table_3", screen);
        Assert.Contains("chair_left (-4.0, 0.0) sprite chair_2", screen);
        Assert.Contains("tablecloth (-3.0, 0.1) sprite tablecloth_3", screen);
        foreach (string shown in new[] { "plants", "picture", "curtains", "carpet", "sprite new_lamp_sprite", "tv (-7.0, 0.0)" })
        {
            Assert.Contains(shown, screen);
        }
        Assert.DoesNotContain("radio", screen);
        // The chef's skin name is the CHEFS_LEVEL value as text, and the waiter's legs skin is the
        // ROLLERS_LEVEL value.
        Assert.Equal("3", PlaygroundController.Instance.chef_animation.initialSkinName);
        Assert.Equal("4", Waiter.Instance.waiter_animation.legs_animation.initialSkinName);

        // With no keys saved, every level is at its default, so the decorations, tablecloth and TV
        // disappear.
        Game.StartDay();
        screen = Game.Look();
        Assert.Contains("sprite table_0", screen);
        Assert.Contains("sprite simple_lamp_sprite", screen);
        foreach (string hidden in new[] { "tablecloth", "plants", "picture", "curtains", "carpet", "tv" })
        {
            Assert.DoesNotContain(hidden, screen);
        }
        // With rollers unset, the legs skin is "1", not "0".
        Assert.Equal("1", Waiter.Instance.waiter_animation.legs_animation.initialSkinName);
    }

    [Fact]
    public void TheTutorialGuidesTheFirstVisitOnceAndLeavesInputFree()
    {
        // Leaving catalog_tutorial unset lets the tutorial run on this first visit.
        FailADay(("BANK_MONEY", 150));
        Game.Wait(0.5f);
        Assert.Contains("\"You have money in the bank, open the catalog\"", Game.Look());
        Game.Tap("restart");
        // While the tutorial points at the catalog, tapping restart leaves the failed results
        // screen in place.
        Assert.Contains("\"Day failed\"", Game.Look());

        Game.Tap("catalog");
        Game.Wait(1.5f);
        Assert.Contains("\"Open the tables page\"", Game.Look());
        Game.Tap("bookmark_2");
        Game.Tap("bookmark_1");
        Game.Wait(1.5f);
        Game.Tap("buy_tables_0");
        Game.Wait(1.5f);
        Assert.Contains("\"Go back to your cafe\"", Game.Look());
        Game.Tap("catalog_back");
        Game.Wait(1);
        Assert.DoesNotContain("tutorial_text", Game.Look());
        // Going back to the cafe ends the tutorial, and the tables purchase made during it is
        // kept.
        Assert.False(CatalogTutorial.Instance.IsTutorialActive);
        Assert.Equal(1, PlayerPrefs.GetInt("TABLE_LEVEL"));

        Game.Tap("restart");
        Game.Wait(0.5f);
        Assert.Contains("\"Day 1\"", Game.Look());
        Game.EndDay();
        // A second failed day shows no tutorial text, so it runs only once.
        Assert.DoesNotContain("tutorial_text", Game.Look());
    }

    [Fact]
    public void ProgressIsKeptBetweenRuns()
    {
        // No Intro key is saved here, so after play the run passes through screens that are
        // advanced with map_touch taps.
        Game.Start(("BANK_MONEY", 100));
        Game.Wait(2.1f);
        Game.Tap("play");
        Game.Wait(5);
        Game.Tap("map_touch");
        Game.Wait(3);
        Game.Tap("map_touch");
        Game.Wait(4);
        // Earning $40 beats the first day's $35 task, so the bank goes from 100 to 140.
        PlaygroundController.Instance.AddMoney(40);
        Game.EndDay();
        Assert.Equal(140, PlayerPrefs.GetInt("BANK_MONEY"));

        // The rate dialog answers over the tutorial that opened with it.
        Game.Tap("rate_later");
        Game.Tap("catalog");
        Game.Wait(1.5f);
        Game.Tap("bookmark_1");
        Game.Wait(1.5f);
        Game.Tap("buy_tables_0");
        // The first tables upgrade costs $50: 140 − 50 = 90.
        Assert.Equal(90, PlayerPrefs.GetInt("BANK_MONEY"));
        Game.Wait(1.5f);
        Game.Tap("catalog_back");

        // Restart keeps PlayerPrefs, so level, bank, total earnings, table level and tutorial
        // state are all read back from the save.
        Game.Restart();
        Assert.Equal(1, LevelsController.Instance.CurrentLevel);
        Assert.Equal(90, MoneyController.Instance.BankMoney);
        Assert.Equal(40, MoneyController.Instance.TotalMoney);
        Assert.Equal(1, CatalogContrloller.Instance.GetUpgradeGroupLevel(CatalogUpgradeType.TABLE));
        Assert.True(CatalogTutorial.Instance.IsTutorialFinished);
        Game.Wait(2.1f);
        Game.Tap("play");
        Game.Wait(2.5f);
        Assert.Contains("\"Day 2\"", Game.Look());
    }
}
