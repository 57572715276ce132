/*
 * Boots the game and then switches between its screens. Start loads the saved Stats and finds the
 * dfGUI root panel, and LoadGame initialises in-app purchases. A coroutine then instantiates and
 * destroys preload assets and waits for PatternManager to load its patterns before it shows the
 * start screen. After that, each callback calls RemoveScreen and builds the next Views screen,
 * passing Main's own methods as that screen's callbacks: start, character select, upgrade, game,
 * end. Stats is the state they all share, and every purchase or game result that changes it is
 * followed by SaveState. Update and FixedUpdate forward to the current screen, and the Escape key
 * triggers that screen's back action.
 */
using Batch;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELGame;
using Store;

public class Main : MonoBehaviour
{
	/// <summary>
	/// Rich-text markup that puts the coin image inline in the price dialogs built by onChar and
	/// onBuy.
	/// </summary>
	private const string CoinText = "<font color=\"#FFFFFF\"><img src=\"coin\" height=\"60\" valign=\"center\" /></font>";
	
    /// <summary>
    /// Only one screen exists at a time; it stays null until Beginning runs, so Update and
    /// FixedUpdate do nothing during loading.
    /// </summary>
    private Views.BaseScreen currentScreen;    
    private Stats stats;
    
    /// <summary>
    /// Its default of 2 matches Stats.charId; onChar stores the chosen value here, and onStart
    /// passes it to GameScreen.
    /// </summary>
    private int charNum = 2;
    private int gameCount; // game played counter
    /// <summary>
    /// Static so ResolutionToDfGUI can reach it; it is assigned in Start before LoadGame, and the
    /// view preloading needs it.
    /// </summary>
    public static dfPanel root = null;
    
    public static bool giftizCompleted = false;

    private GameObject leaves;
    /// <summary>
    /// The order matters: stats must be loaded and root found before LoadGame starts the coroutine
    /// that uses both.
    /// </summary>
    private void Start()
    {
        stats = new Stats();
		stats.LoadState();
		dfGUIManager gui = GameObject.Find("UI Root").GetComponent<dfGUIManager>();
		root = gui.gameObject.GetComponentInChildren<dfPanel>();
       
        LoadGame();
    }

    private void LoadGame()
    {
		// The key is chosen by build type and given to IAP.init before any loading starts.
		string rsa;
		if (Debug.isDebugBuild)
		{
			rsa = "YOUR_BASE64_RSA_PUBLIC_KEY";
		} 
		else
		{
			rsa = "YOUR_BASE64_RSA_PUBLIC_KEY";
		}
		IAP.init(rsa);
        StartCoroutine(LoadCoroutine());
    }

    /// <summary>
    /// Every asset under the Resources paths "Main", "Sounds", "Particles" and "Views" is
    /// instantiated once and then destroyed a frame later; none of the copies is kept. Views are
    /// first attached to root and sized to it, as a real screen would be.
    /// </summary>
    IEnumerator LoadCoroutine()
    {
        if (leaves == null)
            leaves = GameObject.Find("Leaves");
        leaves.SetActive(false); // because of dfPanel z-index errors
        
        yield return new WaitForSeconds(0.1f);
        yield return null; //without this code LevelLoaded("Main") probably will be called later

        GameObject loading = GameObject.Find("Loading");
        
        String[] names = new String[] {"Main", "Sounds", "Particles"};
        
        List<UnityEngine.Object> list = new List<UnityEngine.Object>();
        
        foreach (string s in names)
        {
            UnityEngine.Object[] resArray = Resources.LoadAll(s);
            foreach (UnityEngine.Object res in resArray)
            {
                UnityEngine.Object obj = UnityEngine.Object.Instantiate(res);
                list.Add(obj);
            }
        }
        //loading views
        UnityEngine.Object[] viewArray = Resources.LoadAll("Views");
        foreach (UnityEngine.Object res in viewArray)
        {
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(res);
            
            // Each asset under Views must be a GameObject with a dfPanel, otherwise the cast or
            // AddControl fails.
            dfPanel container = ((GameObject) obj).GetComponent<dfPanel>();
            root.AddControl(container);
            container.RelativePosition = Vector2.zero;
            container.Size = new Vector2(root.Width, root.Height);
            list.Add(obj);
        }

        yield return new WaitForSeconds(0.1f);
        yield return null; //without this code LevelLoaded("Main") probably will be called later
        
        foreach (UnityEngine.Object o in list)
            UnityEngine.Object.Destroy(o);

        yield return new WaitForSeconds(0.1f);
        yield return null; //without this code LevelLoaded("Main") probably will be called later

        // Waits until the pattern lists are filled, so no GameScreen can ask PatternManager for a
        // pattern before they exist.
        yield return StartCoroutine(PatternManager.LoadPatterns());
        UnityEngine.Object.Destroy(loading);
        Beginning();
        // The Batch plugin is started only after the start screen is already shown.
        LoadBatchPlugin();
    }

    /// <summary>
    /// Serves both as the first screen and as the back target of CharSelectScreen; it shows the
    /// leaves that LoadCoroutine and onPlay hide.
    /// </summary>
    private void Beginning()
    {
        RemoveScreen();
        GC.Collect(); //we are in main menu so it is good place to call GC.Collect()
        GameObject.Find("UI Camera").GetComponent<AudioSource>().Play();
        currentScreen = new Views.StartScreen(root,onPlay,onExit);
        if (leaves == null)
            leaves = GameObject.Find("Leaves");
        leaves.SetActive(true);
        root.Focus();
    }
	
    /// <summary>
    /// An interstitial is requested only when adFree is false; the dialog's Yes quits the
    /// application, and No or Escape just closes the dialog.
    /// </summary>
    void onExit()
    {
		if(!stats.adFree)
			LORVARELGame.instance.ads.onSuccess((a)=>a.showInterstitial());
        this.currentScreen.DialogBox("Do you really want to quit?",Application.Quit);
    }

    /// <summary>
    /// Also used as the back action of the upgrade screen and the end screen.
    /// </summary>
    void onPlay()
    {
        RemoveScreen();
        currentScreen = new Views.CharSelectScreen(root,onChar,stats,Beginning);
        leaves.SetActive(false);
    }

    /// <summary>
    /// Picking the butterfly (3) before it is bought never changes the screen. With 700 coins
    /// against a price of 750, only an information dialog appears; with 800 coins, a confirmation
    /// appears whose Yes runs onBuyButterfly.
    /// </summary>
    void onChar(int charNum)
    {
        if (charNum==3 && !stats.hasButterfly) //if charNum==butterfly and not purchased yet
        {
			if (Stats.butterflyPrice <= stats.coins)
            {
                LORVARELGame.instance.analytics.Event("Butterfly","Can buy",String.Empty, stats.coins);
                currentScreen.DialogBox(
                    "Do you really want to buy BUTTERFLY for " + Stats.butterflyPrice + " " + CoinText + "?",
                    onBuyButterfly
                );
            }
            else
            {
                LORVARELGame.instance.analytics.Event("Butterfly","Need money",String.Empty, stats.coins);
				currentScreen.DialogBox("You need " + Stats.butterflyPrice + " " + CoinText + " to unlock BUTTERFLY");
			}
            return;
        }
        
        // Both are needed: the field goes to GameScreen, and stats.charId decides whose upgrade
        // levels GetLevel reads.
        this.charNum = charNum;
		stats.charId = charNum;
        RemoveScreen();
        // The upgrade screen gets onBuy2 as its buy callback, so a purchase made there goes
        // straight to onBuy2's own price check.
        currentScreen = new Views.CharUpgradeScreen(root,onBuy2,onStart,onPlay,stats);
    }

    void onBuyButterfly()
    {
		// There is no balance check here, because onChar offers this dialog only when coins >=
		// price; for example, 800 coins leave 50.
		stats.coins -= Stats.butterflyPrice;
		LORVARELGame.instance.analytics.Event("Butterfly","Buy", String.Empty, stats.coins);
        stats.hasButterfly = true;
		stats.SaveState();
        RemoveScreen();
        // Rebuilds the selection screen so that it shows the butterfly as owned.
        currentScreen = new Views.CharSelectScreen(root,onChar,stats,Beginning);
    }
    
    /// <summary>
    /// A price of -1 is the last entry of Stats.prices, reached at level 5. For example, at level 2
    /// the price is 200, so 150 coins get a "You need" dialog and 250 coins get a confirmation.
    /// </summary>
    void onBuy(string item)
    {
        int price = stats.GetPrice(item);
        if (price == -1) 
            return; //no more upgrade
        LORVARELGame.instance.analytics.Event("Upgrades", "Click", item + " " + stats.GetLevel(item), stats.coins);
        if (price <= stats.coins)
            currentScreen.DialogBox(
                "Do you really want to buy " + item + " upgrade for " + price + " " + CoinText + "?",
                ()=>onBuy2(item)
            );
        else
		{
            currentScreen.DialogBox(
			    "You need " + price + " " + CoinText + " to buy " + item + " upgrade"
			);
		}
    }
    /// <summary>
    /// Reads the price again and buys only if the player can afford it. For example, at level 1
    /// with 120 coins, 50 is paid, the level becomes 2 and 70 coins remain. The screen is refreshed
    /// in either case, which requires the current screen to be a CharUpgradeScreen.
    /// </summary>
    void onBuy2(string item)
    {
        int price = stats.GetPrice(item);
        if (price <= stats.coins)
        {
            stats.coins -= price;
            // The analytics event is sent before SetLevel, so it records the level the upgrade was
            // bought at.
            LORVARELGame.instance.analytics.Event("Upgrades", "Buy", item + " " + stats.GetLevel(item), stats.coins);
            
            stats.SetLevel(item, stats.GetLevel(item) + 1);
            
            stats.SaveState();
        }
        ((Views.CharUpgradeScreen) currentScreen).Refresh();
    }

    /// <summary>
    /// Also the "play again" action of EndScreen, which starts a new GameScreen for the same
    /// charNum.
    /// </summary>
    void onStart()
    {
        RemoveScreen();
        currentScreen = new Views.GameScreen(root, charNum, gameEnd, onPause,stats);
    }

    /// <summary>
    /// The paused flag blocks a second dialog when the game is already paused. Setting timeScale to
    /// 0 freezes time-based updates until either button sets it back to 1. Escape while the dialog
    /// is open calls the No action, "Play", so the game resumes.
    /// </summary>
    void onPause()
    {
        if (((Views.GameScreen)currentScreen).paused){
            return;
        }

        Time.timeScale = 0;
        ((Views.GameScreen)currentScreen).paused = true;

        currentScreen.DialogBox("Paused", 
            ()=>
            {
                ((Views.GameScreen)currentScreen).GameEnd(); 
                Time.timeScale = 1;
                return;
            },
            ()=>
            {
                Time.timeScale = 1;
                ((Views.GameScreen)currentScreen).paused = false;
                return;
            },
            "Exit", "Play");
    }

    /// <summary>
    /// Adds the run's coins and time to the totals and saves them; bestScore only rises, so with a
    /// best of 300 a distance of 250 leaves it at 300.
    /// </summary>
    void gameEnd(int distance, int coins, int time)
    {
        stats.coins += coins;
        stats.totalTime += time;
        stats.bestScore = Math.Max(stats.bestScore, distance);
		stats.SaveState();
        RemoveScreen();
        // The second callback re-enters onChar with the stored charNum, which leads back to that
        // character's upgrade screen.
        currentScreen = new Views.EndScreen(root, onStart,()=>onChar(charNum),onPlay,stats, distance, coins);
        if(!stats.adFree)
            LORVARELGame.instance.ads.onSuccess((a)=>a.showInterstitial());
        gameCount++;
    }

    /// <summary>
    /// Escape goes through ExecuteBackClick, which closes an open dialog before it takes any back
    /// action.
    /// </summary>
    void Update()
    {
        if (currentScreen == null)
            return;

        currentScreen.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
            currentScreen.ExecuteBackClick();
    }
    void FixedUpdate()
    {
        if (currentScreen == null)
            return;
        currentScreen.FixedUpdate();
    }

    /// <summary>
    /// currentScreen is left pointing at the destroyed screen; every caller assigns a new screen
    /// right after this call.
    /// </summary>
    private void RemoveScreen()
    {
        if (currentScreen != null)
        {
            Destroy(currentScreen.container.gameObject);
            root.StopAllCoroutines();
        }
    }

    /// <summary>
    /// Scales each axis by the ratio of dfGUI size to pixel size. For example, if the screen is
    /// 1280 px wide and the dfGUI width is 1920, x = 640 becomes 960. root must already be set.
    /// </summary>
    public static Vector2 ResolutionToDfGUI(Vector2 p) // converts coordinates from unity resolution to dfGUI
    {
        Vector2 screen = root.GUIManager.GetScreenSize();
        return new Vector2(p.x/Screen.width*screen.x,p.y/Screen.height*screen.y);
    }

    /// <summary>
    /// Offers redeemed automatically and offers redeemed by URL go to the same handler; the code
    /// string from a URL redemption is ignored.
    /// </summary>
    void LoadBatchPlugin()
    {
        //==========================================
        //==============Batch SDK loading===========
        //==========================================
        Batch.BatchPlugin aPlugin = new GameObject().AddComponent<Batch.BatchPlugin>();
        aPlugin.Unlock.RedeemAutomaticOffer += BatchRedeemAutomaticOffer;
        aPlugin.Unlock.RedeemURLSuccess += (string code, Batch.Offer offer) =>
        {
            BatchRedeemAutomaticOffer(offer);
        };

        Batch.Config aConfig = new Batch.Config();
        if (Debug.isDebugBuild)
        {
            aConfig.AndroidAPIKey = "YOUR_BATCH_DEV_API_KEY";
        }
        else
        {
            aConfig.AndroidAPIKey = "YOUR_BATCH_API_KEY";
        }
        aPlugin.StartPlugin(aConfig);
    }
    
    /// <summary>
    /// Each resource with Reference "COINS" adds its Quantity to coins and is saved at once. The
    /// dialog appears only when the offer's parameters hold both "Text" and "Close". If either key
    /// is missing, the method returns, so later resources and the feature analytics loop are not
    /// reached.
    /// </summary>
    private void BatchRedeemAutomaticOffer(Batch.Offer offer)
    {		
        UnityEngine.Debug.Log("BatchRedeemAutomaticOffer - offer : " + offer.Reference);
		UnityEngine.Debug.Log("HasBundles: "+offer.HasBundles());
		UnityEngine.Debug.Log("HasFeatures: "+offer.HasFeatures());
		UnityEngine.Debug.Log("HasResources: "+offer.HasResources());
		foreach(Batch.Resource res in offer.Resources){
			UnityEngine.Debug.Log(res.Reference +" "+ res.Quantity+" "+ res.BundleReference);
		}
		
		LORVARELGame.instance.analytics.Event("Batch", "offer.Reference", offer.Reference);
		foreach (Resource res in offer.Resources)
		{
			LORVARELGame.instance.analytics.Event("Batch", "Resource", res.Reference + " " + res.Quantity + " " + res.BundleReference);
			if(res.Reference=="COINS")
			{
				int coins = res.Quantity;
				stats.coins += coins;
				stats.SaveState();
				
				string messageKey = "You got " + coins + " coins!";
				string closeKey = "OK";
				if (offer.AdditionalParameters.ContainsKey("Text"))
					messageKey = offer.AdditionalParameters["Text"];
				else
					return;
				if (offer.AdditionalParameters.ContainsKey("Close")) 
					closeKey = offer.AdditionalParameters["Close"];
				else
					return;
				
				// The same Close text is passed as all three labels.
				DialogManager.Instance.SetLabel(closeKey, closeKey, closeKey);
				// The dialog's result is ignored.
				DialogManager.Instance.ShowSubmitDialog(messageKey,(b)=>{});
			}
		}	
		foreach (Feature feature in offer.Features){
				LORVARELGame.instance.analytics.Event("Batch", "Feature", feature.Reference + " " + feature.Value + " " + feature.Ttl+" "+ feature.BundleReference);
		}
    }
}
