/*
 * Drives the game from a fresh start through its menus: main menu, character select, buying the
 * second character, upgrades, coin purchases, offers and saved progress. Each test sets saved
 * values with Save before Start, because the game reads them when level Main loads, and then
 * checks either the shown controls or the values written back. Clicks go through Pick, which looks
 * only at the topmost layer and matches a control's name first and then its text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartsThroughMainAndShowsTheMainMenu()
    {
        Start();
        Assert.NotNull(Shown("Play"));
        Assert.Equal("Exit", Text("Back"));
        Assert.Null(GameObject.Find("Loading"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MainMenuOpensCharacterSelectAndAsksBeforeQuitting(bool adFree)
    {
        // Written before Start so the menus load with this setting.
        Save("AdFree", adFree ? 1 : 0);
        Start();
        Click("Play");
        Assert.NotNull(Shown("Char 1"));
        Back();
        Assert.Null(Shown("Char 1"));

        // Once character select is closed, the Back button reads "Exit" (see the first test), so
        // this click finds it by its text. The interstitial line comes from the ads stub and
        // should be printed only when the game is not ad-free.
        Assert.Equal(!adFree, Printed(() => Click("Exit")).Contains("[ads] interstitial"));
        Assert.Equal("Do you really want to quit?", Text("Text"));
        Click("No");
        Assert.Null(Shown("Text"));
        // Escape on the main menu brings up the same quit question, so Yes is found here.
        Back();
        Click("Yes");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void CharacterSelectShowsCoinsAndOpensUpgrades()
    {
        Save("Coins", 120);
        Start();
        Click("Play");
        Assert.Equal("120", Text("Coins"));
        // 120 coins are not enough for the second character, so its sprite stays the locked one.
        Assert.Equal("choose window_butterfly_locked", ((dfSprite)Shown("Butterfly")).SpriteName);
        Click("Char 1");
        Assert.NotNull(Shown("Scroll Panel"));
        Back();
        // The first Back closes the upgrade screen and the second leaves character select.
        Back();
        Assert.Null(Shown("Char 1"));
        Assert.NotNull(Shown("Play"));
    }

    [Fact]
    public void ButterflyNeedsItsPriceThenIsBoughtAndOpens()
    {
        // This is one coin short of the 750 price, so the dialog refuses, and its No button reads
        // Back.
        Save("Coins", 749);
        Start();
        Click("Play");
        Click("Char 2");
        Assert.StartsWith("You need 750", Text("Text"));
        Assert.Equal("Back", Text("No"));
        Back();

        Save("Coins", 760);
        // Restart resets the player and loads Main again, so the new coin count is read.
        Restart();
        Click("Play");
        Click("Char 2");
        Assert.StartsWith("Do you really want to buy BUTTERFLY", Text("Text"));
        Click("Yes");
        Assert.Equal("choose window_butterfly", ((dfSprite)Shown("Butterfly")).SpriteName);
        Player.Reset();
        // 760 − 750 leaves 10 coins, and the purchase flag is stored as 1.
        Assert.Equal(10, Saved("Coins"));
        Assert.Equal(1, Saved("HasButterfly"));
        Start();
        Click("Play");
        Click("Char 2");
        // Once bought, Char 2 opens the second character's panel (Char2) in place of the first's.
        Assert.NotNull(Shown("Char2"));
        Assert.Null(Shown("Char1"));
    }

    [Fact]
    public void UpgradePaysRaisesAndStopsAtFull()
    {
        Save("Coins", 60);
        // Stat levels are saved under the key "2|" plus the stat name. SPEED at 5 is the top
        // level, and REWARD stays at 2.
        Save("2|" + Stats.SPEED, 5);
        Save("2|" + Stats.REWARD, 2);
        Start();
        Click("Play");
        Click("Char 1");
        Click("HEALTH");
        // HEALTH at level 0 costs 10.
        Assert.Equal("10", Text("Item Price"));
        Assert.Equal("Longer health bar.", Text("Description"));
        Click("Upgrade");
        Assert.Equal("50", Text("Coins"));
        // Row "0" is the HEALTH row. One level of five fills 0.2 of its bar.
        Assert.Equal(0.2f, ((dfSprite)Shown("0").Find("Progress")).FillAmount);
        Assert.Equal(1, Saved("2|" + Stats.HEALTH));

        Click("SPEED");
        Assert.Equal("Full", Text("Item Price"));
        // SPEED is at full level, so the price reads Full and the button is dimmed to half
        // opacity.
        Assert.Equal(0.5f, Shown("Upgrade Button").Opacity);

        Click("COINS");
        Assert.Equal("200", Text("Item Price"));
        Assert.NotNull(Shown("Get Coins"));
        // The REWARD upgrade costs 200, but only 50 coins are left, so the click changes neither
        // the level nor the coins.
        Click("Upgrade");
        Assert.Equal(2, Saved("2|" + Stats.REWARD));
        Assert.Equal("50", Text("Coins"));
    }

    [Fact]
    public void GetCoinsFailsUnpaidAndCreditsAPaidPurchase()
    {
        Start();
        Click("Play");
        Click("Char 1");
        Click("HEALTH");
        // With IAP answering unpaid, the purchase adds nothing.
        Click("Get Coins");
        Assert.Equal("0", Text("Coins"));
        IAP.answerPaidForTests(true);
        Click("Get Coins");
        // A paid answer credits 1500, which is the value of Store.Data.COINS[0] shown in the last
        // test, and saves it.
        Assert.Equal("1500", Text("Coins"));
        Assert.Equal(1500, Saved("Coins"));
    }

    [Fact]
    public void OfferCreditsAndSavesCoins()
    {
        // The offer grants 300 of the COINS resource, and the game applies it while loading.
        File.WriteAllText(Batch.BatchPlugin.OffersFile,
            "[{\"Reference\": \"GIFT\", \"Resources\": [{\"Reference\": \"COINS\", \"Quantity\": 300}]," +
            " \"AdditionalParameters\": {\"Text\": \"A gift\", \"Close\": \"OK\"}}]");
        Start();
        Player.Reset();
        Assert.Equal(300, Saved("Coins"));
    }

    [Fact]
    public void ProgressPersistsAcrossRestarts()
    {
        Save("Coins", 10);
        Start();
        Click("Play");
        Click("Char 1");
        Click("HEALTH");
        // The 10 coins exactly pay the first HEALTH level, so after the restart the test expects 0
        // coins and a 0.2 bar.
        Click("Upgrade");
        Restart();
        Click("Play");
        Assert.Equal("0", Text("Coins"));
        Click("Char 1");
        Assert.Equal(0.2f, ((dfSprite)Shown("0").Find("Progress")).FillAmount);
    }

    [Fact]
    public void ComponentsRunOnTheirObjects()
    {
        Start();
        Assert.Null(GameObject.Find("Editor Preview"));
        Assert.Null(GameObject.Find("Splash"));
        // Something on the Leaves object has moved it by the time the first second has run.
        Assert.NotEqual(4f, GameObject.Find("Leaves").transform.position.y);

        Click("Play");
        dfSprite sasha = (dfSprite)Shown("Sasha");
        sasha.Width = 600;
        // In the dfGUI stub, Size raises SizeChanged only when the value differs. The component on
        // Sasha reacts to that event and sets its height; with a width of 600 the expected height
        // is 800.
        Main.root.Size = new Vector2(1000, 700);
        Assert.Equal(800f, sasha.Height);
    }

    [Fact]
    public void ResolutionAndProductDataArePublicCalls()
    {
        Start();
        Vector2 p = Main.ResolutionToDfGUI(new Vector2(960, 540));
        // A 960×540 screen point is expected to map to 640×360 in dfGUI coordinates.
        Assert.Equal(new Vector2(640, 360), p);

        // The second definition is made up, so the test can check that the id and value in the
        // output come from its fields ("b", 20).
        var defs = new[] { Store.Data.COINS[0], new Store.Data.ProductDef("ios.b", "b", 20, 250) };
        Store.Data.FetchedProduct[] products = null;
        Store.DataExtensions.requestProductData(defs, list => products = list);
        // The callback has already run by the time requestProductData returns, so products is
        // filled here.
        Assert.Equal(new[] { "com.beltelor.windywayturbo.inapp.coins", "b" }, products.Select(p => p.id));
        Assert.Equal(new[] { 1500, 20 }, products.Select(p => p.value));
        Assert.Contains("c:$0.99", products[0].ToString());
    }
}
