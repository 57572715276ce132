// The host: plays the Unity player's part. It loads level Main, runs frames and prints the shown
// controls (an open dialog first), then takes one command a line from standard input:
// click NAME, back, hold, release, wait SECONDS.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    private const string Commands = "commands: click NAME (a control's name or text), back, hold, release, wait SECONDS";

    public static int Main()
    {
        Application.LoadLevel("Main");
        // One second of frames. The level queued by LoadLevel is built at the end of the first
        // frame and its behaviours start in the next, so the first screen printed is the built
        // level.
        Player.Run(1);
        Show();
        string line;
        // hasQuit is tested before reading, so a Quit during the last frames ends the program
        // without waiting for another line.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps the spaces inside the argument, so "click
            // Play Again" gives the name "Play Again".
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "click":
                    dfControl control = Gui().Pick(arg);
                    if (control == null)
                    {
                        Console.WriteLine("nothing shown is named " + arg);
                        // Skips the frame run and the reprint, as the default case does, since
                        // nothing changed.
                        continue;
                    }
                    control.DoClick();
                    break;
                case "back": Input.PressKey(KeyCode.Escape); break;
                case "hold": Input.mouseHeld = true; break;
                case "release": Input.mouseHeld = false; break;
                // Frames run even while the time scale is 0, so a paused game still gets its
                // Update calls. The invariant culture makes "0.5" parse the same under any locale.
                case "wait": Player.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                default: Console.WriteLine(Commands); continue;
            }
            // A short run lets a click's results, its deferred Destroys and any level load land
            // before the screen is printed.
            Player.Run(0.1f);
            if (!Application.hasQuit)
                Show();
        }
        return 0;
    }

    /// <summary>
    /// Looked up again on every call, because a level load replaces the objects that carry this
    /// name.
    /// </summary>
    private static dfGUIManager Gui() { return GameObject.Find("UI Root").GetComponent<dfGUIManager>(); }

    private static void Show()
    {
        Console.WriteLine("---- screen");
        foreach (dfControl layer in Gui().Layers())
            Print(layer, 0);
    }

    private static void Print(dfControl c, int depth)
    {
        if (!c.Shown)
            return;
        string line = new string(' ', depth * 2) + c.name + " [" + c.GetType().Name + "]";
        if (c is dfTextControl) line += " \"" + ((dfTextControl)c).Text + "\"";
        if (c is dfPanel && ((dfPanel)c).BackgroundSprite != null) line += " sprite=" + ((dfPanel)c).BackgroundSprite;
        if (c is dfSprite) line += " sprite=" + ((dfSprite)c).SpriteName;
        if (c is dfSprite && ((dfSprite)c).FillAmount < 1) line += " fill=" + ((dfSprite)c).FillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        if (c.Opacity < 1) line += " (dimmed)";
        Console.WriteLine(line);
        // Children without a dfControl are skipped together with everything under them.
        for (int i = 0; i < c.transform.childCount; i++)
        {
            dfControl child = c.transform.GetChild(i).GetComponent<dfControl>();
            if (child != null)
                Print(child, depth + 1);
        }
    }
}
