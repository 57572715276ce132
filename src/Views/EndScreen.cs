/*
 * Shows the result of a run. It logs a view and sends distance and coins as events under the
 * character's name, wires Retry and Shop, fills the distance, coins and best-score labels, and
 * lights an exclamation when some upgrade is affordable.
 */
using System;
using System.Linq;

namespace Views {
  public class EndScreen : BaseScreen {
    public EndScreen(dfControl root, 
      Action onRetry, Action onShop, System.Action onBack,
      Stats stats, int distance, int coins
    ) : 
      base(root, "EndScreen", onBack)
    {
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.AppView("End " + stats.getCharName());
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.Event(stats.getCharName(), "Distance", null, distance);
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.Event(stats.getCharName(), "Coins", null, coins);

      container.Find<dfButton>("Retry").Click 
        += delegate { onRetry(); };
      container.Find<dfButton>("Shop").Click 
        += delegate { onShop(); };

      bool buyable = false;
      // buyable becomes true if at least one upgrade has a real price (not -1) that the current
      // coins cover.
      foreach(int price in Stats.names.Select(s => stats.GetPrice(s))) {
        buyable |= price != -1 && stats.coins >= price;
      }
      container.Find("Exclamation").enabled = buyable;
      container.Find<dfLabel>("Distance").Text = distance.ToString() + " M";
      container.Find<dfLabel>("Coins").Text = coins.ToString();
      // The best score comes from stats, not from this run's distance.
      container.Find<dfLabel>("Best").Text = stats.bestScore.ToString() + " M";
    }
  }
}
