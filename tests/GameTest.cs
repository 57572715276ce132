using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from no saved progress and drives the game as the host does: level Main,
/// frames, clicks on the shown controls and Escape through Input.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        File.Delete("PlayerPrefs.json");
        File.Delete(Batch.BatchPlugin.OffersFile);
        IAP.answerPaidForTests(false);
        Player.Reset();
    }

    protected static void Start()
    {
        Application.LoadLevel("Main");
        Player.Run(1);
    }

    protected static void Restart()
    {
        Player.Reset();
        Start();
    }

    protected static dfControl Shown(string name)
    {
        return GameObject.Find("UI Root").GetComponent<dfGUIManager>().Pick(name);
    }

    protected static string Text(string name) { return ((dfTextControl)Shown(name)).Text; }

    protected static void Click(string name)
    {
        Assert.NotNull(Shown(name));
        Shown(name).DoClick();
        Player.Run(0.1f);
    }

    protected static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Player.Run(0.1f);
    }

    /// <summary>What the game prints while act runs.</summary>
    protected static string Printed(System.Action act)
    {
        var log = new StringWriter();
        System.Console.SetOut(log);
        act();
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        return log.ToString();
    }

    protected static int Saved(string key) { return PlayerPrefs.GetInt(key, 0); }

    protected static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
