/*
 * Drives one run frame by frame: FixedUpdate moves the player, lets PatternManager extend the
 * course, drops pickups when a new pattern appears, then tests every tracked object against the
 * player and drains health. listOfAll is shared with PatternManager and holds every spawned
 * object; Touch, Remove and GameEnd keep it in step with the scene. Refresh rewrites the HUD from
 * hp, power and coins each frame. The ended flag makes GameEnd act once and stops all later frame
 * work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Views {
  /// <summary>
  /// The run. The player flies right through the cave, rising while the mouse button is held;
  /// PatternManager places hits and coins ahead, and pickups go into the gaps between patterns.
  /// Health drains steadily and with each hit; at 0 the run ends through gameEnd.
  /// </summary>
  public class GameScreen : BaseScreen {
    private const float BaseSpeed = 10f; // metres a second
    private const float ClimbSpeed = 6f;
    private const float Floor = -4f, Ceiling = 4f;
    private const float CaveBlockLength = 10f;
    private const float TouchDistance = 1f;
    private const float MagnetDistance = 8f, MagnetPull = 0.2f;
    private const int HitDamage = 2000;
    private const int DrainPerSecond = 400;
    private static readonly Color DoubleCoinColor = new Color32(234, 150, 0, 255);

    public bool paused;

    private readonly Action<int, int, int> gameEnd;
    private readonly Stats stats;
    internal readonly List<GameObject> listOfAll = new List<GameObject>();
    private readonly PatternManager patternManager;
    private readonly GameObject player;
    private readonly dfLabel distanceLabel, coinsLabel;
    private readonly dfSprite healthBar, powerBar;
    private readonly float startTime;
    private bool ended;

    internal float hp, power, magnetUntil, specialUntil;
    internal int coins;

    public GameScreen(dfControl root, int charNum, Action<int, int, int> gameEnd, Action onPause, Stats stats) : 
      base(root, "GameScreen", onPause)
    {
      com.beltelor.LORVARELGame.LORVARELGame.instance.analytics.AppView("Game " + stats.getCharName());

      this.gameEnd = gameEnd;
      this.stats = stats;
      player = ResourceLoader.Instantiate("Characters/" + charNum, Vector3.zero, Quaternion.identity);
      hp = stats.GetMaxHp();
      patternManager = new PatternManager(listOfAll, stats.GetCoinProb(), stats.GetDoubleCoinProb());
      startTime = Time.time;

      container.Find<dfButton>("Power").Click += delegate { PowerClicked(); };
      distanceLabel = container.Find<dfLabel>("Distance");
      coinsLabel = container.Find<dfLabel>("Coins");
      healthBar = container.Find<dfSprite>("Health");
      powerBar = container.Find<dfSprite>("Power Bar");
      Refresh();
    }

    public override void FixedUpdate() {
      if(ended)
        return;

      Vector3 p = player.transform.position;
      // With a speed multiplier of 0.5 the player moves 10 × 1.5 = 15 m/s, which is 0.3 m in a
      // 0.02 s frame.
      p.x += BaseSpeed * (1 + stats.GetSpeedMult()) * Time.deltaTime;
      // There is no momentum: each frame moves the player straight up or down at 6 m/s, and the
      // height is kept within -4 to 4.
      p.y = Math.Clamp(p.y + (Input.GetMouseButton(0) ? ClimbSpeed : -ClimbSpeed) * Time.deltaTime, Floor, Ceiling);
      player.transform.position = p;

      // lastPatternEnd changes only when a new pattern is placed, so the old value marks where the
      // gap before that pattern starts.
      float lastEnd = patternManager.lastPatternEnd;
      // This is the cave block index: for example, x = 37 gives block 3.
      patternManager.update(p.x, (int)(p.x / CaveBlockLength), 1);
      if(patternManager.lastPatternEnd != lastEnd) {
        PlacePickups(lastEnd);
      }

      // A copy is iterated because Touch and Remove take objects out of listOfAll during the loop.
      foreach(GameObject obj in listOfAll.ToArray()) {
        Vector3 o = obj.transform.position;
        // Each frame, a coin within 8 m on both axes moves 20% of the remaining way. A coin 5 m
        // ahead, for example, comes 1 m closer.
        if(Time.time < magnetUntil && obj.CompareTag("coin") && Near(o, p, MagnetDistance)) {
          o = obj.transform.position = Vector3.Lerp(o, p, MagnetPull);
        }
        if(Near(o, p, TouchDistance)) {
          Touch(obj);
        } else if(o.x < p.x - CaveBlockLength) {
          Remove(obj);
        }
      }

      // 400 a second is 8 per 0.02 s frame, so a maximum of 10000 would last 25 s with no hits or
      // refills.
      hp -= DrainPerSecond * Time.deltaTime;
      Refresh();
      if(hp <= 0) {
        GameEnd();
      }
    }

    /// <summary>
    /// A square test on each axis, not a round distance.
    /// </summary>
    private static bool Near(Vector3 a, Vector3 b, float distance) {
      return Math.Abs(a.x - b.x) < distance && Math.Abs(a.y - b.y) < distance;
    }

    /// <summary>
    /// Pickup i is Stats.names[6 + i]; each is placed in the 15 m gap before the new pattern with
    /// its own chance, at the cave's middle height.
    /// </summary>
    private void PlacePickups(float gapStart) {
      // The four pickups sit at gapStart + 3, 6, 9 and 12, so they never overlap.
      for(int i = 0; i < 4; i++) {
        if(UnityEngine.Random.value < stats.GetSpawnProb(i)) {
          listOfAll.Add(ResourceLoader.Instantiate(
            "Items/" + Stats.names[i + 6], new Vector3(gapStart + 3 * (i + 1), 0, 0), Quaternion.identity
          ));
        }
      }
    }

    /// <summary>
    /// A pickup is known by its tag, the item's name in Stats.
    /// </summary>
    internal void Touch(GameObject obj) {
      if(obj.CompareTag("coin")) {
        // A double coin is recognised only by its sprite colour matching DoubleCoinColor exactly.
        coins += obj.GetComponent<SpriteRenderer>().color == DoubleCoinColor ? 2 : 1;
        // If the cooldown is 20 coins, each coin adds 0.05, and the bar is capped at 1.
        power = Math.Min(1f, power + 1f / stats.GetSpecialCooldownInCoins());
      } else if(obj.CompareTag("hit")) {
        // While the special is active, a hit costs nothing but is still removed below.
        if(Time.time >= specialUntil) {
          // The multiplier is read as a percentage: 2000 × 50 / 100 = 1000 hp.
          hp -= HitDamage * stats.GetDamageMult() / 100f;
        }
      }

      // Item tags are matched separately from the coin and hit branches. An object with any other
      // tag is only removed.
      switch(obj.tag) {
        case Stats.LIFE_PICK: hp = stats.GetMaxHp(); break;
        case Stats.MAGNET: magnetUntil = Time.time + Stats.magnetDuration; break;
        // Removes every tracked hit, including those far ahead of the player.
        case Stats.DYNAMITE: listOfAll.FindAll(o => o.CompareTag("hit")).ForEach(Remove); break;
        case Stats.POWER_UP: power = 1f; break;
      }
      Remove(obj);
    }

    private void Remove(GameObject obj) {
      // The object leaves the list at once, but its Destroy takes effect only at the end of the
      // frame.
      listOfAll.Remove(obj);
      UnityEngine.Object.Destroy(obj);
    }

    private void PowerClicked() {
      // The button does nothing until the bar is full, and nothing while paused.
      if(power < 1f || paused)
        return;
      power = 0;
      specialUntil = Time.time + stats.GetAttackDuration();
    }

    private int Distance() {
      // The player starts at x = 0, so whole metres of x are the distance flown.
      return (int)player.transform.position.x;
    }

    private void Refresh() {
      distanceLabel.Text = Distance() + " M";
      coinsLabel.Text = coins.ToString();
      // Clamped at 0 so that a hit larger than the remaining health does not give a negative fill.
      healthBar.FillAmount = Math.Max(0f, hp) / stats.GetMaxHp();
      powerBar.FillAmount = power;
    }

    /// <summary>
    /// Runs once, from the end of health or the pause dialog's Exit.
    /// </summary>
    public void GameEnd() {
      if(ended)
        return;
      ended = true;
      int distance = Distance();
      UnityEngine.Object.Destroy(player);
      listOfAll.ForEach(UnityEngine.Object.Destroy);
      listOfAll.Clear();
      // Play time is reported in whole seconds, truncated.
      gameEnd(distance, coins, (int)(Time.time - startTime));
    }
  }
}
