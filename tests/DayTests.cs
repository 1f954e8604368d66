/*
 * These tests check how a cafe day ends and how pausing works. The results screen compares
 * earnings with the day's task and adds earnings to the bank. A success advances the saved level
 * and raises the task; a failure keeps the level and gives a longer retry. Pausing freezes
 * customers and the entertainment animations until the player resumes or leaves to the menu.
 */
using UnityEngine;
using Xunit;

public class DayTests
{
    [Fact]
    public void ASuccessfulDayRaisesTheLevelAndTheBank()
    {
        // The bank starts at $20 so the results can show the earnings added to it.
        Game.StartDay(("BANK_MONEY", 20));
        // Earning $36 is just over the first day's $35 task.
        PlaygroundController.Instance.AddMoney(36);
        Game.EndDay();
        string screen = Game.Look();
        Assert.Contains("\"Day succeeded!\"", screen);
        Assert.Contains("needed_sum (2.0, 2.0) \"$35\"", screen);
        Assert.Contains("earned_sum (2.0, 1.0) \"$36\"", screen);
        // The bank is 20 + 36 = 56, while the total counts only the $36 earned.
        Assert.Contains("bank_sum (2.0, 0.0) \"$56\"", screen);
        Assert.Contains("total_sum (2.0, -1.0) \"$36\"", screen);
        Assert.Contains("next_day", screen);
        Assert.DoesNotContain("restart", screen);
        // CURRENT_LEVEL goes from 0 to 1 as soon as the results show.
        Assert.Equal(1, PlayerPrefs.GetInt("CURRENT_LEVEL"));

        // The rate dialog appears over a successful day's results and is dismissed first.
        Game.Tap("rate_later");
        Game.Tap("next_day");
        Game.Wait(0.5f);
        Assert.Contains("\"Day 2\"", Game.Look());
        // Day 2's task is $45, up from $35.
        Assert.Contains("\"Task: $45\"", Game.Look());
        Assert.Equal(56, PlayerPrefs.GetInt("BANK_MONEY"));
    }

    [Fact]
    public void EarningExactlyTheTaskFailsAndTheNextTryIsLonger()
    {
        Game.StartDay();
        PlaygroundController.Instance.AddMoney(35);
        // The first day's clock closes within 121 seconds.
        Game.WaitUntil(() => TimeController.Instance.IsDayOver, 121, "the clock never closed");
        // Earning exactly the $35 task counts as a failure, so success needs strictly more.
        Game.EndDay();
        Assert.Contains("\"Day failed\"", Game.Look());
        Assert.DoesNotContain("next_day", Game.Look());
        Game.Tap("catalog");
        // With nothing in the bank, the catalog button shows its off sprite.
        Assert.Contains("catalog (-2.0, -3.0) sprite catalog_off", Game.Look());
        Assert.Equal(0, PlayerPrefs.GetInt("CURRENT_LEVEL"));

        Game.Tap("restart");
        Game.Wait(3.6f);
        // On the retry, the day is still running 3.6 + 134 seconds after the restart, which is
        // longer than the first day took.
        Game.Wait(134);
        Assert.False(TimeController.Instance.IsDayOver);
        Game.Wait(1.1f);
        // The retry's clock closes within the next 1.1 seconds.
        Assert.True(TimeController.Instance.IsDayOver);
    }

    [Fact]
    public void PauseStopsTheCafeUntilResumedAndItsMenuButtonLeaves()
    {
        Game.StartDay(("ENTERTAINMENT_LEVEL", 2));
        Game.WaitUntil(() => Game.Customers().Length > 0, 20, "nobody came");
        Customer customer = Game.Customers()[0];
        Game.Tap("pause");
        Game.Wait(0.6f);
        Vector3 position = customer.transform.position;
        Game.Wait(20);
        // Twenty paused seconds leave the customer at the same x position and still coming in, and
        // no other customer arrives.
        Assert.Equal(position.x, customer.transform.position.x);
        Assert.Equal(CustomerState.COMMING_IN, customer.State);
        Assert.False(Game.Customers().Length > 1);

        Game.Tap("resume");
        Game.Wait(2);
        Assert.NotEqual(position.x, customer.transform.position.x);

        Game.Tap("pause");
        Game.Wait(0.6f);
        Game.Tap("menu");
        Assert.Contains("play (0.0, -1.0) sprite play_on", Game.Look());
        // Leaving to the menu from pause removes every active customer.
        Assert.Empty(Game.Customers());
        Game.Tap("play");
        Game.Wait(2.5f);
        // After playing again, the TV and waiter animations run at time scale 1, so the pause does
        // not carry into the next day.
        Assert.Equal(1, PlaygroundController.Instance.tv_animation.state.TimeScale);
        Assert.Equal(1, Waiter.Instance.waiter_animation.head_animation.state.TimeScale);
    }

    [Fact]
    public void PauseStopsTheRadioAndTheTelevision()
    {
        Game.StartDay(("ENTERTAINMENT_LEVEL", 1));
        Game.Tap("pause");
        // At entertainment level 1, pausing stops the radio's particles right away.
        Assert.True(PlaygroundController.Instance.radio_particles.isPaused);
        Game.Wait(0.6f);
        Game.Tap("resume");
        Game.Wait(0.6f);
        Assert.False(PlaygroundController.Instance.radio_particles.isPaused);

        Game.StartDay(("ENTERTAINMENT_LEVEL", 2));
        Game.Tap("pause");
        // At level 2, pausing sets the TV animation's time scale to 0, while the radio particles
        // stay unpaused.
        Assert.Equal(0, PlaygroundController.Instance.tv_animation.state.TimeScale);
        Assert.False(PlaygroundController.Instance.radio_particles.isPaused);
        Game.Wait(0.6f);
        Game.Tap("resume");
        Game.Wait(0.6f);
        Assert.Equal(1, PlaygroundController.Instance.tv_animation.state.TimeScale);
    }
}
