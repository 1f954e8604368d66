/*
 * Drives whole cafe days through the Game helpers: each test starts a day with optional saved
 * settings, taps named scene objects, lets time pass with waits and reads the scene back as text
 * from Game.Look(). Assertions mix that text with direct state on PlaygroundController,
 * MoneyController, tables and customers. The text formats matched here (name, position, anim,
 * sprite, quoted strings) must therefore stay in step with what Look prints. Every test calls
 * Game.StartDay or Game.Start before it touches the singletons.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlaygroundTests
{
    /// <summary>
    /// Looked up through the singleton on every access, so no table is held over between the two
    /// days one test starts.
    /// </summary>
    private static Table Table0 { get { return PlaygroundController.Instance.tables[0]; } }

    [Fact]
    public void AWholeServiceEarnsThePricePlusTipsWithAHintAtEachStep()
    {
        Game.StartDay();
        Game.WaitFor("anim standIdle1smile");
        // The first hint is already shown once a guest stands idle, before any tap.
        Assert.Contains("\"Tap a guest to select them\"", Game.Look());
        Customer customer = Game.Customers()[0];

        // Selecting the guest and tapping the first table seats them. The table turns BUSY at
        // once, while the choosing hint and the order pose follow within the wait limits.
        Game.Tap("Customer(Clone)");
        Game.Tap("table_0");
        Assert.Equal(TableState.BUSY, Table0.State);
        Game.WaitFor("\"The guest is choosing a dish\"");
        Game.WaitFor("anim seatOrder1smile", 10);
        Assert.Contains("\"Tap the table to take the order\"", Game.Look());

        Game.Tap("table_0");
        // Taking the order shows the ordered dish. The cooked dish then appears at the bar spot
        // (4.5, 3.0) within nine seconds.
        Game.WaitFor("ordered_dish", 5);
        Assert.Equal(CustomerState.WAITING_ORDER, customer.State);
        Game.WaitFor("dish_render (4.5, 3.0)", 9);
        Assert.Contains("\"The dish is ready, tap it on the bar\"", Game.Look());

        // Picking up the dish must free its bar place before the waiter carries it to the table.
        Game.Tap("bar_place_0");
        Game.WaitFor("anim holdingItem", 5);
        Assert.True(PlaygroundController.Instance.bar_places[0].IsPlaceFree);
        Game.Tap("table_0");
        Game.WaitFor("anim eating", 5);
        // Ten seconds after eating starts, the guest is leaving and the table is waiting to be
        // cleaned.
        Game.Wait(10);
        Assert.Equal(CustomerState.GOING_AWAY, customer.State);
        Assert.Contains("\"Tap the table to clean it, and collect the money\"", Game.Look());
        Assert.Equal(TableState.CLEANING, Table0.State);

        Game.Tap("table_0");
        // Cleaning collects the money. The bounds 14 to 21 are written as a price part plus a tip
        // part. The same sum must show both in the dollar counter at (-3.0, 0.7) and in the plain
        // text at the origin.
        Game.WaitUntil(() => Table0.State == TableState.FREE, 5, "table not cleaned");
        int earned = MoneyController.Instance.DayMoney;
        Assert.InRange(earned, 10 + 4, 13 + 8);
        Assert.Contains("money_text (-3.0, 0.7) \"$ " + earned + "\"", Game.Look());
        Assert.Contains("money_text (0.0, 0.0) \"" + earned + "\"", Game.Look());
    }

    [Fact]
    public void ATapAtAWaitingGuestSelectsThemUnderTheArrowWhileAnotherIsSeated()
    {
        Game.StartDay();
        Game.WaitFor("anim standIdle1smile");
        Game.Tap("Customer(Clone)");
        // The arrow hangs over the selected guest and is gone once they are seated.
        Assert.Contains("arrow_group (-6.0, 2.5) sprite arrow", Game.Look());
        Game.Tap("table_0");
        Assert.DoesNotContain("arrow_group", Game.Look());
        // Waits up to 30 seconds until exactly one guest is waiting for a table.
        Game.WaitUntil(() => Game.Customers().Count(c => c.State == CustomerState.WAITING_TABLE) == 1, 30, "no second guest");

        // The waiting guest's position is cut out of the scene text and parsed with the invariant
        // culture, because the regex expects dots. The arrow must then sit 3.5 units above that
        // point.
        Match waiting = Regex.Match(Game.Look(), @"body_animation \((-?[\d.]+), (-?[\d.]+)\) anim standIdle");
        Vector2 at = new Vector2(float.Parse(waiting.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(waiting.Groups[2].Value, CultureInfo.InvariantCulture));
        Program.TapAt(at);
        Assert.Contains("arrow_group " + new Vector2(at.x, at.y + 3.5f) + " sprite arrow", Game.Look());
        Game.Tap("table_1");
        Assert.Equal(TableState.BUSY, PlaygroundController.Instance.tables[1].State);
    }

    [Fact]
    public void AtClosingTheSignDropsAndTheCollectPromptFadesInAndOutWhileATableHoldsMoney()
    {
        Game.StartDay();
        // Forces the first table into cleaning without serving anyone, so a table holds money when
        // the day closes.
        Table0.StateCleaning();
        Text prompt = PlaygroundController.Instance.collect_all_money_text;
        // Waits up to 200 seconds for closing: the prompt is fully shown, the hall is empty and
        // the closed sign is down. One second later its alpha is below 0.2, so it fades rather
        // than staying.
        Game.WaitUntil(() => prompt.color.a > 0.9f, 200, "no prompt");
        Assert.Empty(Game.Customers());
        Assert.Contains("closed_table (7.0, 0.3) sprite closed", Game.Look());
        Game.Wait(1);
        Assert.True(prompt.color.a < 0.2f);
        // Collecting the money ends the day. With no sale made, the day is reported as failed.
        Game.Tap("table_0");
        Game.Wait(3);
        Assert.Contains("\"Day failed\"", Game.Look());
    }

    [Fact]
    public void HintsRunOnlyOnTheFirstDay()
    {
        // Level 1 is past the first day, so selecting a guest brings up no hint text.
        Game.StartDay(("CURRENT_LEVEL", 1));
        Game.WaitFor("anim standIdle1smile");
        Game.Tap("Customer(Clone)");
        Game.Wait(1);
        Assert.DoesNotContain("hint_text", Game.Look());
    }

    [Fact]
    public void TipsGrowWithPatienceChairsAndDecorations()
    {
        Game.Start(("CHAIR_LEVEL", 1), ("DECORATIONS_LEVEL", 2));
        // With chair level 1 and decoration level 2, a price of 10 and a patience of 0.8 give a
        // tip of exactly 10.
        Assert.Equal(10, PlaygroundController.Instance.CalculateTips(10, 0.8f));
    }

    [Fact]
    public void ACustomerLeavesUnservedWhenPatienceRunsOut()
    {
        Game.StartDay(("ENTERTAINMENT_LEVEL", 2));
        Game.WaitFor("anim standIdle1smile");
        Customer customer = Game.Customers()[0];
        // At entertainment level 2, a guest left standing is still waiting after 20 seconds, is
        // leaving by 25.5 seconds and is gone 5 seconds later.
        Game.Wait(20);
        Assert.Equal(CustomerState.WAITING_TABLE, customer.State);
        Game.Wait(5.5f);
        Assert.Equal(CustomerState.GOING_AWAY, customer.State);
        Game.Wait(5);
        Assert.DoesNotContain(customer, Game.Customers());

        // A second day in the same test: a seated guest whose order is never taken leaves within
        // 15 seconds, which frees the table and earns nothing.
        Game.StartDay();
        Game.WaitFor("anim standIdle1smile");
        Game.Tap("Customer(Clone)");
        Game.Tap("table_0");
        Game.WaitFor("anim seatOrder1smile", 10);
        Game.Wait(15);
        Assert.Equal(TableState.FREE, Table0.State);
        Assert.Equal(0, MoneyController.Instance.DayMoney);
    }

    [Fact]
    public void APairSharesATableAndLeavesTogether()
    {
        Game.StartDay(("CURRENT_LEVEL", 1));
        // Spawns guests until one has a pair. The loop has no cap, so it relies on pairs being
        // possible at this level.
        while (!Game.Customers().Any(c => c.HasPair))
        {
            PlaygroundController.Instance.SpawnCustomer();
        }
        Customer first = Game.Customers().First(c => c.HasPair), second = first.GetPair;
        Game.WaitUntil(() => first.State == CustomerState.WAITING_TABLE, 10, "pair not queued");
        // Touches go straight to OnTouchDown on this guest and the table, so the pair is seated
        // rather than another clone.
        first.OnTouchDown(first.transform.position);
        Table0.OnTouchDown(Table0.transform.position);
        Game.WaitUntil(() => second.State == CustomerState.WAITING_WAITER, 15, "pair not seated");
        // The second guest of the pair takes the chair from GetChairPosition(true) and the first
        // takes the other one, each within 0.01.
        Assert.True(Vector3.Distance(Table0.GetChairPosition(true), second.transform.position) < 0.01f);
        Assert.True(Vector3.Distance(Table0.GetChairPosition(false), first.transform.position) < 0.01f);

        Game.Tap("table_0");
        Game.WaitUntil(() => first.State == CustomerState.WAITING_ORDER && second.State == CustomerState.WAITING_ORDER, 5, "no order");
        // Both guests order together. Within 20 seconds they are both leaving and the table is
        // already free.
        Game.WaitUntil(() => first.State == CustomerState.GOING_AWAY, 20, "pair never left");
        Assert.Equal(CustomerState.GOING_AWAY, second.State);
        Assert.Equal(TableState.FREE, Table0.State);
    }

    [Fact]
    public void NoCustomerArrivesWhileEveryFreeTableHasAQueuedParty()
    {
        Game.StartDay(("ENTERTAINMENT_LEVEL", 3));
        // Marking tables 1 and 2 busy leaves only the first table free. Once one guest has come
        // for it, no other guest may arrive in the next 25 seconds, checked every second.
        PlaygroundController.Instance.tables[1].SetState(TableState.BUSY);
        PlaygroundController.Instance.tables[2].SetState(TableState.BUSY);
        Game.WaitUntil(() => Game.Customers().Length == 1, 20, "nobody came");
        for (int i = 0; i < 25; i++)
        {
            Game.Wait(1);
            Assert.Single(Game.Customers());
        }
    }

    [Fact]
    public void TheWastebasketEmptiesTheWaitersHands()
    {
        Game.StartDay();
        // A second point at the wastebasket that no way reaches is passed over.
        Ways.Instance.waypoints.Add(new Point { point = new Vector3(9, 3), referenced_object = Host.Objects.First(o => o.name == "wastebasket") });
        // Init is rerun so that the added point becomes part of the ways the waiter searches.
        Ways.Instance.Init();
        for (int round = 0; round < 2; round++)
        {
            PlaygroundController.Instance.CreateDish(PlaygroundController.Instance.food[0]);
            PlaygroundController.Instance.CreateDish(PlaygroundController.Instance.food[1]);
            Game.Tap("bar_place_0");
            Game.Wait(1);
            Game.Tap("bar_place_1");
            // Two held dishes show as two holdingItem animations, so splitting the scene text
            // gives three parts. With both hands full, no further dish can be taken.
            Game.WaitUntil(() => Game.Look().Split("anim holdingItem").Length == 3, 5, "both hands not full");
            Assert.False(Waiter.Instance.CanTakeDish());
            // The wastebasket must clear both hands and remove both dishes. The second round
            // checks that it works again after the first.
            Game.Tap("wastebasket");
            Game.WaitUntil(() => !Game.Look().Contains("holdingItem"), 5, "hands still full");
            Assert.DoesNotContain("dish_render", Game.Look());
        }
    }
}
