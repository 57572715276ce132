/*
 * Logs a main-menu view and wires Play to onPlay; the base screen receives onExit.
 */
using System;

namespace Views {
  public class StartScreen : BaseScreen {
    public StartScreen(dfControl root, Action onPlay, Action onExit) : 
      base(root, "StartScreen", onExit) 
    {
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.AppView("Main menu");

      container.Find<dfButton>("Play").Click += delegate { onPlay(); };
    }
  }
}
