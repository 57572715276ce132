/*
 * Plays runs and checks their rules: a run reached through the menus, and GameScreen objects built
 * straight on Main.root with a given Stats. Touch is handed made-up tagged objects or item
 * prefabs, as in a collision, and the tests then read the run's hp, coins, power and listOfAll.
 * The full-run tests depend on time passing through Player.Run. Pause and the end screen are
 * reached with Back and clicks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    private static void StartRun()
    {
        Start();
        Click("Play");
        Click("Char 1");
        // This second Play is the one on the upgrade screen, and it starts the run.
        Click("Play");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RunEndsByItselfOnTheEndScreenAndSaves(bool adFree)
    {
        Save("AdFree", adFree ? 1 : 0);
        StartRun();
        Assert.Equal("Pause", Text("Back"));
        // Sixty seconds is long enough for the run to end on its own. The ads stub prints the
        // interstitial line only when the game is not ad-free.
        Assert.Equal(!adFree, Printed(() => Player.Run(60)).Contains("[ads] interstitial"));
        Assert.Equal("Retry", Text("Retry"));
        // The Distance text has the form "N M", and Best must show the same number because no
        // earlier best was saved.
        int distance = int.Parse(Text("Distance").Split(' ')[0]);
        Assert.True(distance > 100);
        Assert.Equal(distance + " M", Text("Best"));
        Player.Reset();
        Assert.Equal(distance, Saved("BestScore"));
        Assert.True(Saved("TotalTime") > 0);
    }

    [Fact]
    public void PauseFreezesTheRunAndExitEndsIt()
    {
        StartRun();
        Player.Run(1);
        Back();
        Assert.Equal("Paused", Text("Text"));
        // The pause dialog covers the run, so Pick cannot reach Distance. Find searches every
        // descendant of the root instead.
        string distance = ((dfLabel)Main.root.Find("Distance")).Text;
        Player.Run(5);
        Assert.Equal(distance, ((dfLabel)Main.root.Find("Distance")).Text);
        Click("Play");
        Player.Run(1);
        Assert.NotEqual(distance, Text("Distance"));
        Back();
        Click("Exit");
        // Leaving from pause brings the time scale back to 1 and shows the end screen.
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Shown("Retry"));
    }

    private static Views.GameScreen Run(Stats stats)
    {
        Start();
        // Start is needed only to create Main.root. The callbacks do nothing, so only the screen's
        // own fields change.
        return new Views.GameScreen(Main.root, 2, (d, c, t) => { }, () => { }, stats);
    }

    private static Stats NewStats()
    {
        var stats = new Stats();
        stats.LoadState();
        return stats;
    }

    private static GameObject Tagged(string tag)
    {
        // A SpriteRenderer is added because Touch is given objects whose renderer color can mark a
        // double coin.
        var obj = new GameObject { tag = tag };
        obj.AddComponent<SpriteRenderer>();
        return obj;
    }

    [Fact]
    public void HitDamageIsScaledByProtectionAndTheSpecialBlocksIt()
    {
        Stats stats = NewStats();
        stats.SetLevel(Stats.PROTECTION, 5);
        Views.GameScreen run = Run(stats);
        run.Touch(Tagged("hit"));
        // PROTECTION 5 scales a 2000 hit to 2000 × 45 / 100 = 900, leaving 9100 of 10000.
        Assert.Equal(10000 - 2000 * 45 / 100, run.hp);

        run.power = 1;
        // With a full power bar, clicking Power turns on the special, and the second hit then
        // takes no HP.
        Click("Power");
        run.Touch(Tagged("hit"));
        Assert.Equal(10000 - 2000 * 45 / 100, run.hp);
    }

    [Fact]
    public void DoubleCoinsCountTwiceAndCoinsFillThePowerBar()
    {
        Views.GameScreen run = Run(NewStats());
        run.Touch(Tagged("coin"));
        GameObject doubleCoin = Tagged("coin");
        doubleCoin.GetComponent<SpriteRenderer>().color = new Color32(234, 150, 0, 255);
        run.Touch(doubleCoin);
        // A plain coin adds 1 and the coin with this color adds 2, giving 3. Power rises by 1/30
        // for each coin touched, not for each coin counted, giving 2/30.
        Assert.Equal(3, run.coins);
        Assert.Equal(2f / 30, run.power, 4);
    }

    [Fact]
    public void EachPickupHasItsEffect()
    {
        Views.GameScreen run = Run(NewStats());
        run.Touch(Tagged("hit"));
        run.Touch(ResourceLoader.Instantiate("Items/" + Stats.LIFE_PICK));
        // A life pickup after a hit brings hp back to the 10000 maximum.
        Assert.Equal(10000, run.hp);

        run.Touch(ResourceLoader.Instantiate("Items/" + Stats.POWER_UP));
        Assert.Equal(1, run.power);

        run.listOfAll.Add(Tagged("hit"));
        run.listOfAll.Add(Tagged("coin"));
        // Dynamite removes the hit objects from listOfAll and leaves the coin.
        run.Touch(ResourceLoader.Instantiate("Items/" + Stats.DYNAMITE));
        Assert.DoesNotContain(run.listOfAll, o => o.CompareTag("hit"));
        Assert.Single(run.listOfAll);

        run.listOfAll[0].transform.position = new Vector3(5, 3, 0);
        run.Touch(ResourceLoader.Instantiate("Items/" + Stats.MAGNET));
        for (int i = 0; i < 20; i++)
            run.FixedUpdate();
        Assert.Equal(1, run.coins);
    }
}
