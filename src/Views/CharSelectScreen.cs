/*
 * Builds the character picker: it logs a view, shows locked butterfly art when the stats lack it,
 * shows the coin count, and passes the chosen character's id to onChar.
 */
using System;

namespace Views {
  public class CharSelectScreen : BaseScreen {
    public CharSelectScreen(dfControl root, Action<int> onChar, Stats stats, System.Action onBack) : 
      base(root, "CharSelectScreen", onBack) 
    {
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.AppView("Char select");

      if(!stats.hasButterfly) {
        container.Find<dfSprite>("Butterfly").SpriteName = 
          "choose window_butterfly_locked";
      }

      // Button "Char 1" reports id 2 and "Char 2" reports id 3.
      container.Find<dfButton>("Char 1").Click += delegate { onChar(2); };
      container.Find<dfButton>("Char 2").Click += delegate { onChar(3); };
      container.Find<dfLabel>("Coins").Text = stats.coins.ToString();
    }
  }
}
