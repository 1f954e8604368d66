/*
 * Checks rules that need no played day: shortest paths over waypoint graphs, level parameters, the
 * cutscene check, and reading the sheet with localization. Points and Edges build graphs from flat
 * number lists. Ways and CustomerWays get the same lists and are re-Init after each change before
 * FindPath is asked. The level, cutscene and text tests start the game with saved settings and
 * read the singletons directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>Waypoints from x, y pairs; the third one belongs to the blocked object.</summary>
    private static List<Point> Points(GameObject blocked, params float[] xy)
    {
        // Each (x, y) pair becomes one point with z at zero; a trailing odd number is dropped by
        // the integer division.
        return Enumerable.Range(0, xy.Length / 2).Select(i => new Point { point = new Vector3(xy[2 * i], xy[2 * i + 1]), referenced_object = i == 2 ? blocked : null }).ToList();
    }

    private static List<Edge> Edges(params int[] ends)
    {
        // Pairs the numbers into edges by waypoint index, so Edges(0, 2, 2, 3) links point 0 to 2
        // and point 2 to 3. An odd last number is ignored.
        return Enumerable.Range(0, ends.Length / 2).Select(i => new Edge { point_a = ends[2 * i], point_b = ends[2 * i + 1] }).ToList();
    }

    [Fact]
    public void PathsAreShortestOverAvailablePoints()
    {
        Host.Reset();
        GameObject parent = new GameObject("parent"), blocked = new GameObject("blocked");
        blocked.transform.SetParent(parent.transform);
        Ways ways = new GameObject("ways").AddComponent<Ways>();
        CustomerWays customer_ways = new GameObject("customer_ways").AddComponent<CustomerWays>();
        // From 0 to 3: through 2 about 4.1 long, through 1 and 4 it is 8.
        ways.waypoints = customer_ways.waypoints = Points(blocked, 1, 1, 1, 3, 3, 1.5f, 5, 1, 5, 3);
        ways.edges = customer_ways.edges = Edges(0, 2, 2, 3, 0, 1, 1, 4, 4, 3);
        ways.Init();
        customer_ways.Init();
        Vector3 start = ways.waypoints[0].point, end = ways.waypoints[3].point;
        // Each segment through point 2 is sqrt(2² + 0.5²) ≈ 2.06 long, while 0-1-4-3 is 2 + 4 + 2,
        // so point 2 wins while it is available.
        Assert.Equal(new[] { 0, 2, 3 }.Select(i => ways.waypoints[i].point), ways.FindPath(start, end));

        // Waiter points drop out with their own object, customer points with any inactive parent.
        parent.SetActive(false);
        Assert.Equal(new[] { 0, 2, 3 }.Select(i => ways.waypoints[i].point), ways.FindPath(start, end));
        Assert.Equal(new[] { 0, 1, 4, 3 }.Select(i => ways.waypoints[i].point), customer_ways.FindPath(start, end));
        blocked.SetActive(false);
        Assert.Equal(new[] { 0, 1, 4, 3 }.Select(i => ways.waypoints[i].point), ways.FindPath(start, end));
        // Once the object itself is off, both kinds of ways take the long route, and a path ending
        // at the blocked point is empty.
        Assert.Empty(ways.FindPath(start, ways.waypoints[2].point));

        // A point at the origin is searched on like any other.
        ways.waypoints = customer_ways.waypoints = Points(null, 1, 1, 0, 0, -1, 1);
        ways.edges = customer_ways.edges = Edges(0, 1, 1, 2);
        ways.Init();
        customer_ways.Init();
        Vector3[] through_origin = { ways.waypoints[0].point, Vector3.zero, ways.waypoints[2].point };
        // Both kinds of ways must return all three points, with the middle one exactly at
        // Vector3.zero.
        Assert.Equal(through_origin, ways.FindPath(through_origin[0], through_origin[2]));
        Assert.Equal(through_origin, customer_ways.FindPath(through_origin[0], through_origin[2]));
    }

    [Fact]
    public void LevelsShortenTheSpawnTimesAndRaiseTheTask()
    {
        Game.Start(("CURRENT_LEVEL", 10));
        // Level 10 gives spawn times of 6, 12 and 20 and a task of 145. Level 40 gives 4, 10 and
        // 15 and a task of 35 + 40 * 14 = 595.
        Level level = LevelsController.Instance.GetCurrentLevelParams();
        Assert.Equal(new[] { 6f, 12f, 20f }, new[] { level.min_customer_spawn_time, level.max_customer_spawn_time, level.extra_cutomer_spawn_time }, new Close());
        Assert.Equal(145, level.target_sum);

        Game.Start(("CURRENT_LEVEL", 40));
        level = LevelsController.Instance.GetCurrentLevelParams();
        Assert.Equal(new[] { 4f, 10f, 15f }, new[] { level.min_customer_spawn_time, level.max_customer_spawn_time, level.extra_cutomer_spawn_time }, new Close());
        Assert.Equal(35 + 40 * 14, level.target_sum);
    }

    /// <summary>
    /// Compares floats within 0.001. GetHashCode returns the same value for all floats, so hashing
    /// never keeps two close values apart and Equals alone decides.
    /// </summary>
    private class Close : IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.001f; }
        public int GetHashCode(float value) { return 0; }
    }

    [Fact]
    public void TheCutsceneIsNotDueBetweenMultiplesOfTheLevelsPerLocation()
    {
        // Level 15 is not a multiple of the levels per location, so no cutscene is due.
        Game.Start(("CURRENT_LEVEL", 15));
        Assert.False(MapController.Instance.NeedShowCutscene);
    }

    [Fact]
    public void TheSheetIsReadWithQuotedCellsAndLanguageFallbacks()
    {
        // The sample has a quoted comma, doubled quotes inside quotes, a line break inside a
        // quoted cell, an empty last cell and a final row with no line ending. The header row
        // names the columns and is not returned as a row.
        List<Dictionary<string, object>> rows = CSVReader.Read(new TextAsset("Keys,English,Russian\r\na,\"one, two\",\"say \"\"hi\"\"\"\r\nb,\"line\nbreak\",\nc,last"));
        Assert.Equal(3, rows.Count);
        Assert.Equal("one, two", rows[0]["English"]);
        Assert.Equal("say \"hi\"", rows[0]["Russian"]);
        Assert.Equal("line\nbreak", rows[1]["English"]);
        Assert.Equal("", rows[2]["Russian"]);

        Game.Start();
        Assert.Equal("Day", LocalizationManager.Instance.GetString("day"));
        // A bracketed key and a missing key both give the placeholder ####.
        Assert.Equal("####", LocalizationManager.Instance.GetString("[Map]"));
        Assert.Equal("####", LocalizationManager.Instance.GetString("no such key"));
        // A language with no column of its own falls back to English.
        Languages.Instance.SetLanguage("French");
        Assert.Equal("Day", LocalizationManager.Instance.GetString("day"));
        Languages.Instance.SetLanguage("Russian");
        Assert.Equal("День", LocalizationManager.Instance.GetString("day"));
    }
}
