/*
 * Builds a scrolling list of upgrade buttons from three arrays that share their index order with
 * Stats.names. Clicking a button stores its index in selectedItem and calls Refresh, which redraws
 * the coin count, tab states, level bars, affordability marks and the info panel. The Upgrade
 * button calls onBuy with the stat name only when that upgrade has a price and the coins cover it.
 * Get Coins buys the first fetched coin product through IAP, adds its value to the coins, saves,
 * and refreshes once the dialog is closed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Views {
  public class CharUpgradeScreen : BaseScreen  {
    /// <summary>
    /// Entry i here, in labels, in descriptions and in Stats.names all describe the same upgrade,
    /// so their order and length must match.
    /// </summary>
    private static string[] iconNames = new string[] {
      "Life",
      "coin",
      "Power1_time",
      "Power1_time2",
      "Speed",
      "Protection",
      "Life_pick",
      "Magnet",
      "Dynamite",
      "PowerUP",
    };

    private static string[] labels = new string[] {
      "HEALTH",
      "COINS",
      "COOLDOWN",
      "DURATION",
      "SPEED",
      "PROTECTION",
      "LIFE PICK",
      "MAGNET",
      "DYNAMITE",
      "POWER UP",
    };

    private static string[] descriptions = new string[] {
      "Longer health bar.",
      "More coins to pick.",
      "Shorter powerup cooldown.",
      "Longer powerup duration.",
      "Fly forward faster.",
      "Obstacles do less damage.",
      "Refills your health on the go.",
      "Attracts coins.",
      "Blows up all obstacles.",
      "Refills your powerup bar.",
    };

    private readonly System.Action<string> onBuy;

    private Stats stats;

    private dfControl panel, itemInfo, getCoins;

    /// <summary>
    /// -1 means nothing is selected; otherwise it is an index into Stats.names and the arrays
    /// above.
    /// </summary>
    private int selectedItem = -1;

    /// <summary>
    /// Set while a store purchase is pending, so further Get Coins clicks are ignored until the
    /// callback clears it.
    /// </summary>
    private bool makingPurchase;
    /// <summary>
    /// Stays null until the RequestProductData callback arrives, and until then Get Coins does
    /// nothing.
    /// </summary>
    private Store.Data.FetchedProduct[] productData;

    public CharUpgradeScreen(
      dfControl root, System.Action<string> onBuy, Action onPlay, 
      System.Action onBack, Stats stats
    ) : 
      base(root, "CharUpgradeScreen", onBack)
    {
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.AppView("Char Upgrade " + stats.getCharName());

      string[] icons = iconNames;
      // Character id 3 uses the second power's icons, so "Power1_time" becomes "Power2_time".
      // Names without "Power1" are unchanged.
      if(stats.charId == 3) {
        icons = iconNames.Select(s => s.Replace("Power1", "Power2")).ToArray();
        container.Find<dfSprite>("Char1").enabled = false;
        container.Find<dfSprite>("Char2").enabled = true;
      }

      container.Find<dfButton>("Play").Click += delegate { onPlay(); };

      this.onBuy = onBuy;
      this.stats = stats;

      panel = container.Find("Scroll Panel");
      itemInfo = container.Find("Item Info");
      itemInfo.Find("Upgrade Button").Click += delegate { UpgradeClicked(); };
      getCoins = itemInfo.Find("Get Coins");
      getCoins.enabled = false;
      getCoins.Click += delegate {
        Debug.Log("Get Coins clicked!");
        if (productData != null && productData.Length > 0) {
          buyClicked(productData[0]);
        }
      };

      for(int i = 0; i < icons.Length; i++) {
        // Each button is named after its index, so Refresh can look up "0", "1" and so on along
        // with their "Child" panel.
        GameObject g = ResourceLoader.Instantiate("Views/Button", panel.gameObject, false);
        dfControl c = g.GetComponent<dfControl>();
        dfSprite sprite = c.Find<dfSprite>("Sprite");
        sprite.SpriteName = icons[i];
        sprite.Size = sprite.SpriteInfo.sizeInPixels * 0.5f;
        c.Find<dfLabel>("Label").Text = labels[i];
        c.name = i.ToString();
        c.zindex = i;

        c.Click += delegate (dfControl control, dfMouseEventArgs @event) {
          // The index is read back from the clicked control's name, not captured from the loop
          // variable.
          int num = int.Parse(control.name);

          selectedItem = num;

          Refresh();
        };
      }

      Refresh();

      RequestProductData();
    }

    void RequestProductData() {
      Store.DataExtensions.requestProductData(Store.Data.COINS, (a_productData) => {
        Debug.Log("Got products: " + a_productData.Length);
        productData = a_productData;
      });
    }

    void UpgradeClicked() {
      if(selectedItem == -1)
        return;

      // A price of -1 means the upgrade cannot be bought, and Refresh shows it as "Full".
      int price = stats.GetPrice(Stats.names[selectedItem]);
      if(price == -1 || stats.coins < price)
        return;

      onBuy(Stats.names[selectedItem]);
    }

    public void Refresh() {
      container.Find<dfLabel>("Coins").Text = stats.coins.ToString();

      itemInfo.enabled = selectedItem != -1;

      for(int i = 0; i < iconNames.Length; i++) {
        dfPanel panel = 
          this.panel.Find<dfPanel>(i.ToString()).Find<dfPanel>("Child");
        panel.BackgroundSprite = selectedItem == i ? "Tab_active" : "Tab_normal";
        dfSprite progress = panel.Find<dfSprite>("Progress");
        // Levels fill the bar in fifths, so level 3 gives 0.6 and level 5 a full bar.
        progress.FillAmount = stats.GetLevel(Stats.names[i]) / 5f;

        int price = stats.GetPrice(Stats.names[i]);
        dfControl exclamation = panel.Find("Exclamation");
        // Marks every upgrade whose price the current coins cover.
        exclamation.enabled = price != -1 && stats.coins >= price;
      }

      if(selectedItem != -1) {
        int price = stats.GetPrice(Stats.names[selectedItem]);
        string priceStr = price == -1 ? "Full" : price.ToString();
        itemInfo.Find("Upgrade Button").Opacity = price == -1 || stats.coins < price ? 0.5f : 1f;
        // Shown only when coins fall short of the selected price, for example 80 coins against a
        // price of 100.
        getCoins.enabled = stats.coins < price;
        itemInfo.Find<dfLabel>("Item Price").Text = priceStr;
        itemInfo.Find<dfLabel>("Description").Text = descriptions[selectedItem];
      }
    }

    // PURCHASE
    private void buyClicked(Store.Data.FetchedProduct product) {
      // Ignores the click while an earlier purchase has not yet reported back.
      if (makingPurchase) return;
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.Event(
        "Cash buy", "Start", product.value.ToString()
      );
      makingPurchase = true;
      // The callback built by onProductPurchase clears makingPurchase whatever the outcome.
      IAP.purchaseConsumableProduct(product.id, onProductPurchase(product));
    }

    private Action<bool, string> onProductPurchase(Store.Data.FetchedProduct product) {
      return (success, error) => {
        // Cleared before branching so the player can try again after either success or failure.
        makingPurchase = false;
        if (success) {
          Debug.Log(product + " purchased");
          onProductPurchaseSuccess(product);
        } else {
          Debug.Log(product + " purchase failed: " + error);
          DialogManager.Instance.SetLabel("OK", "OK", "OK");
          DialogManager.Instance.ShowSubmitDialog(
            "Your purchase has failed.\nPlease try again later",
            (bool _) => {
            }
          );
        }
      };
    }

    private void onProductPurchaseSuccess(Store.Data.FetchedProduct product) {
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.Event(
        "Cash buy", "Success", product.value.ToString()
      );
      int value = product.value;
      // Adds the product's coin value and saves it at once, before the dialog appears.
      stats.coins = stats.coins + value;
      stats.SaveState();
      DialogManager.Instance.SetLabel("OK", "OK", "OK");
      DialogManager.Instance.ShowSubmitDialog(
        string.Format("You purchased {0} coins", value),
        (bool _) => {
          // The screen redraws only after the dialog is dismissed, which updates coins, marks and
          // Get Coins.
          Refresh();
        }
      );
    }
  }
}
