/*
 * Checks the no-ads purchase, the timing of interstitials and the rate dialog. Printed output is
 * read with Game.Printed and the scene text with Game.Look. Game.Restart checks what survives a
 * relaunch, and the 2.1-second waits let the splash pass before menu buttons are tapped.
 */
using OnePF;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void TheNoAdsPurchaseTurnsAdsOffOnlyWhenPaid()
    {
        Game.Start();
        Game.Wait(2.1f);
        // Unpaid, the tap prints a failure event and both the ads and the button stay. Once
        // SetPaidForTest marks the SKU as paid, the same tap turns ads off and hides the button,
        // and both still hold after Restart.
        Assert.Contains("purchaseFailedEvent", Game.Printed(() => Game.Tap("no_ads")));
        Assert.False(ManagerGoogle.Instance.IsAdmobDisabled());
        Assert.Contains("no_ads", Game.Look());

        OpenIAB.SetPaidForTest(BillingManager.SKU_ADMOB);
        Game.Tap("no_ads");
        Assert.True(ManagerGoogle.Instance.IsAdmobDisabled());
        Assert.DoesNotContain("no_ads", Game.Look());

        Game.Restart();
        Game.Wait(2.1f);
        Assert.DoesNotContain("no_ads", Game.Look());
        Assert.True(ManagerGoogle.Instance.IsAdmobDisabled());
    }

    [Fact]
    public void AnInterstitialShowsAtADaysStartAtMostOnceIn90Seconds()
    {
        Game.Start(("Intro", 0));
        Game.Wait(2.1f);
        // The first play of a session shows no interstitial.
        Assert.DoesNotContain("Ad: interstitial", Game.Printed(() => { Game.Tap("play"); Game.Wait(2.5f); }));
        Game.Tap("pause");
        Game.Wait(0.6f);
        Game.Tap("menu");
        // From start to this play is 2.1 + 2.5 + 0.6 + 86 = 91.2 seconds, past 90, so an ad shows.
        // Playing again straight away does not show one.
        Game.Wait(86);
        Assert.Contains("Ad: interstitial shown", Game.Printed(() => { Game.Tap("play"); Game.Wait(2.5f); }));
        Game.Tap("pause");
        Game.Wait(0.6f);
        Game.Tap("menu");
        Assert.DoesNotContain("Ad: interstitial", Game.Printed(() => { Game.Tap("play"); Game.Wait(2.5f); }));

        // With adverts_disabled set, no ad shows even after 95 seconds.
        Game.Start(("Intro", 0), ("adverts_disabled", 1));
        Game.Wait(95);
        Assert.DoesNotContain("Ad: interstitial", Game.Printed(() => { Game.Tap("play"); Game.Wait(2.5f); }));
    }

    [Fact]
    public void TheRateDialogAsksAfterASuccessfulDayUntilRatedNow()
    {
        Game.StartDay(("catalog_tutorial", 0));
        // Forty in money makes the day succeed and brings up the rate dialog. Later hides it, but
        // it returns after the next successful day.
        PlaygroundController.Instance.AddMoney(40);
        Game.EndDay();
        Assert.Contains("rate_later", Game.Look());
        Game.Tap("next_day");
        Game.Tap("catalog");
        Game.Wait(0.5f);
        Assert.Contains("\"Day succeeded!\"", Game.Look());
        Game.Tap("rate_later");
        Assert.DoesNotContain("rate_later", Game.Look());

        Game.Tap("next_day");
        Game.Wait(3.6f);
        PlaygroundController.Instance.AddMoney(50);
        Game.EndDay();
        Assert.Contains("rate_now", Game.Look());
        // Rate now opens the store page and the dialog closes. After a restart, a successful day
        // ends without asking again.
        Assert.Contains("Application.OpenURL: market://details?id=com.example.cafe", Game.Printed(() => Game.Tap("rate_now")));
        Assert.DoesNotContain("rate_now", Game.Look());

        Game.Restart();
        Game.Wait(2.1f);
        Game.Tap("play");
        Game.Wait(3.6f);
        PlaygroundController.Instance.AddMoney(60);
        Game.EndDay();
        Assert.Contains("next_day", Game.Look());
        Assert.DoesNotContain("rate_now", Game.Look());
    }
}
