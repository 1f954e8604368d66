/*
 * Builds the game's scene, steps it once, then reads commands from standard input until it ends
 * and calls Host.Quit. Every command that changes the game advances it by whole fixed frames of
 * FrameTime. A tap either aims at a named object's collider centre or at a given point. Look
 * prints each active object that shows text, a sprite or an animation, with its world position and
 * its effective alpha.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game from the example's scene and runs it on commands read from standard input, one a line:
/// wait SECONDS, tap NAME, tap X Y, look. End of input quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed step of one thirtieth of a second; Wait turns seconds into a count of these, so wait 1
    /// runs 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30;

    public static void Main()
    {
        Scene.Build();
        // One frame runs before the first command is read, so the first look or tap already sees a
        // scene that has been stepped once.
        Host.Frame(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits into at most two parts, so everything after the command word stays together;
            // a blank line trims to "" and falls into the empty case.
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    string[] xy = words[1].Split(' ');
                    float x, y;
                    // The rest counts as a point only when it is exactly two invariant-culture
                    // numbers, so "tap 1.5 -2" taps at (1.5, -2) while "tap play" looks for an
                    // object named play.
                    if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) TapAt(new Vector2(x, y));
                    else if (!Tap(words[1])) Console.WriteLine("no " + words[1]);
                    break;
                case "look":
                    Console.Write(Look());
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("commands: wait SECONDS, tap NAME, tap X Y, look");
                    break;
            }
        }
        Host.Quit();
    }

    public static void Wait(float seconds)
    {
        // Frame count is Math.Round(seconds / FrameTime), using .NET's default round-half-to-even,
        // so 0.5 s gives 15 frames and 0.05 s (1.5 frames) gives 2.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Host.Frame(FrameTime);
        }
    }

    /// <summary>One tap at the first active object of that name, then one frame.</summary>
    public static bool Tap(string name)
    {
        // Takes the first match in Host.Objects order, skipping objects that are inactive
        // themselves or sit under an inactive parent.
        GameObject target = Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        if (target == null) return false;
        BoxCollider2D box = target.GetComponent<BoxCollider2D>();
        // Aims at the collider's centre: world position plus the box offset scaled by lossyScale.
        // For example, position (1, 2), scale 2 and offset (0.5, 0) give (2, 2); without a
        // BoxCollider2D the position itself is used.
        TapAt(target.transform.position + (box == null ? Vector3.zero : Vector3.Scale(target.transform.lossyScale, box.offset)));
        return true;
    }

    /// <summary>One tap at a point of the screen, in the coordinates that look prints, then one frame.</summary>
    public static void TapAt(Vector2 point)
    {
        Host.Tap(point);
        Host.Frame(FrameTime);
    }

    /// <summary>The screen as text: one line an active object that shows something.</summary>
    public static string Look()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject obj in Host.Objects.Where(o => o.activeInHierarchy))
        {
            StringBuilder shows = new StringBuilder();
            float alpha = 1;
            // Alpha is the product of every CanvasGroup on the object and its ancestors, so a 0.5
            // group inside another 0.5 group gives 0.25.
            for (Transform t = obj.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null) alpha *= group.alpha;
            }
            // TextMesh text wins over UI Text; line breaks are escaped so each object stays on one
            // printed line.
            string text = obj.GetComponent<TextMesh>() != null ? obj.GetComponent<TextMesh>().text : obj.GetComponent<Text>() != null ? obj.GetComponent<Text>().text : null;
            if (!string.IsNullOrEmpty(text)) shows.Append(" \"" + text.Replace("\n", "\\n") + "\"");
            // A UI Text's colour alpha counts even when its text is empty, though such an object
            // only prints if it shows something else.
            if (obj.GetComponent<Text>() != null) alpha *= obj.GetComponent<Text>().color.a;
            SpriteRenderer render = obj.GetComponent<SpriteRenderer>();
            if (render != null && render.sprite != null)
            {
                shows.Append(" sprite " + render.sprite.name);
                alpha *= render.color.a;
            }
            SkeletonAnimation anim = obj.GetComponent<SkeletonAnimation>();
            if (anim != null && anim.state.ToString() != "") shows.Append(" anim " + anim.state);
            // Objects showing no text, sprite or animation are left out, so bare containers never
            // appear.
            if (shows.Length == 0) continue;
            // Alpha is printed only below 1, with up to two decimals, so 0.333 prints as 0.33 and
            // 0 as 0.
            if (alpha < 1) shows.Append(" alpha " + alpha.ToString("0.##", CultureInfo.InvariantCulture));
            // The printed position is the world position cast to Vector2, the same coordinates
            // that tap X Y takes.
            screen.AppendLine(obj.name + " " + (Vector2)obj.transform.position + shows);
        }
        return screen.ToString();
    }
}
