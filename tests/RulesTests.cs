/*
 * Checks the game rules directly on their objects: Stats' prices and derived values by level,
 * PatternManager's placement of obstacles and coins, and how the StartScreen dialog answers. The
 * Stats test reads saved progress right after the GameTest constructor has deleted it, so every
 * level starts at 0. The other tests call Start first, because the pattern prefabs and Main.root
 * exist only once level Main has loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void StatsPricesAndUpgradeValuesFollowTheLevel()
    {
        var stats = new Stats();
        stats.LoadState();
        Assert.Equal(10, stats.GetPrice(Stats.HEALTH));
        stats.SetLevel(Stats.HEALTH, 5);
        // At level 5 the price is −1, which the menus show as Full.
        Assert.Equal(-1, stats.GetPrice(Stats.HEALTH));
        Assert.Equal(20000, stats.GetMaxHp());
        stats.charId = 3;
        // With the same HEALTH level, character 3 gets half the maximum HP.
        Assert.Equal(10000, stats.GetMaxHp());

        // At REWARD 0 the coin chance is about 0.4 and the double-coin chance is 0. At level 5 the
        // coin chance passes 1 and the double-coin chance becomes 0.3.
        Assert.Equal(0.40001f, stats.GetCoinProb(), 4);
        Assert.Equal(0, stats.GetDoubleCoinProb());
        stats.SetLevel(Stats.REWARD, 5);
        Assert.True(stats.GetCoinProb() > 1);
        Assert.Equal(0.3f, stats.GetDoubleCoinProb());

        stats.SetLevel(Stats.COOLDOWN, 5);
        Assert.Equal(10, stats.GetSpecialCooldownInCoins());
        stats.SetLevel(Stats.MAGNET, 1);
        // With MAGNET at 1, spawn index 0 gives −1 and index 1 gives 0.2.
        Assert.Equal(-1f, stats.GetSpawnProb(0));
        Assert.Equal(0.2f, stats.GetSpawnProb(1));
        stats.SetLevel(Stats.PROTECTION, 5);
        // PROTECTION 5 gives a damage multiplier of 45, which RunTests applies as a percentage.
        Assert.Equal(45, stats.GetDamageMult());
    }

    /// <summary>
    /// Builds a manager that adds what it places to the returned list, then loads the named child
    /// of Patterns with its start at x = 100.
    /// </summary>
    private static List<GameObject> Place(float coinProb, float doubleCoinProb, string pattern, out PatternManager manager)
    {
        var placed = new List<GameObject>();
        manager = new PatternManager(placed, coinProb, doubleCoinProb);
        Difficulty diff = GameObject.Find("Patterns").transform.Find(pattern).GetComponent<Difficulty>();
        manager.LoadPattern(diff, 100);
        return placed;
    }

    [Fact]
    public void PatternsArePlacedFromLeftFlippedAndSkipCoins()
    {
        Start();
        PatternManager manager;
        List<GameObject> placed = Place(1, 0, "Middle Wall", out manager);
        // Loaded at 100, Middle Wall ends at 110, and its four pieces land at 102, 105, 105 and
        // 108.
        Assert.Equal(110, manager.lastPatternEnd);
        Assert.Equal(new[] { 102f, 105, 105, 108 }, placed.Select(o => o.transform.position.x));
        Assert.Equal(0.9f, placed[0].transform.localScale.x);

        var ys = new HashSet<float>();
        // Floor Coins is flipped vertically at random, so twenty placements are expected to show
        // both the −3.5 and the 3.5 row.
        for (int i = 0; i < 20; i++)
            ys.Add(Place(1, 0, "Floor Coins", out manager)[0].transform.position.y);
        Assert.Equal(new HashSet<float> { -3.5f, 3.5f }, ys);

        // With a coin chance of 0, no coins are placed, and every object placed is tagged hit.
        Assert.All(Place(0, 0, "Middle Wall", out manager), o => Assert.True(o.CompareTag("hit")));
        GameObject coin = Place(1, 1, "Middle Wall", out manager)[0];
        // A double-coin chance of 1 makes the first coin a double one, scaled 1.2 where a plain
        // coin is 0.9.
        Assert.Equal(1.2f, coin.transform.localScale.x);

        // At 50 no new pattern is needed, since the last one ends at 110. At 60 a new one is
        // placed past 125.
        manager.update(50, 0, 1);
        Assert.Equal(110, manager.lastPatternEnd);
        manager.update(60, 0, 1);
        Assert.True(manager.lastPatternEnd > 125);
    }

    [Fact]
    public void DialogAnswersOncePerDialogAndBackClosesItAsNo()
    {
        Start();
        int yes = 0, no = 0, back = 0;
        var screen = new Views.StartScreen(Main.root, () => { }, () => back++);
        screen.DialogBox("first", () => yes++, () => no++);
        dfControl yesButton = Shown("Yes");
        // In the dfGUI stub, DoClick does nothing on a control that is no longer shown, so the
        // repeated click tests that an answered dialog goes away. The next back click then reaches
        // the screen's own back handler.
        yesButton.DoClick();
        yesButton.DoClick();
        screen.ExecuteBackClick();
        Assert.Equal((1, 0, 1), (yes, no, back));

        screen.DialogBox("second", () => yes++, () => no++);
        // Held before the dialog closes. Back answers the open dialog as No, and the later
        // background click adds nothing.
        dfControl background = Shown("Background");
        screen.ExecuteBackClick();
        background.DoClick();
        Assert.Equal((1, 1, 1), (yes, no, back));
    }
}
