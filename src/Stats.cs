/*
 * Keeps the player's progress in PlayerPrefs: coins, butterfly ownership, ad-free flag, total
 * time, best score and per-character upgrade levels. Levels are stored under keys of the form
 * "charId|name", such as "3|Magnet". LoadState must run before any getter, because it is what
 * fills data. Each getter reads the level for the current charId and turns it into a gameplay
 * value, and SaveState writes everything back.
 */
using System.Collections.Generic;

public class Stats
{
	public const int butterflyPrice = 750;
    public const string HEALTH = "Health";
    public const string COOLDOWN = "Cooldown";
    public const string REWARD = "Reward";
    public const string DURATION = "Duration";
    public const string SPEED = "Speed";
    public const string PROTECTION = "Protection";
    public const string LIFE_PICK = "Life Pick";
    public const string MAGNET = "Magnet";
	public const string DYNAMITE = "Dynamite";
    public const string POWER_UP = "Power Up";

    public int coins;
	public bool hasButterfly;
	public bool adFree;
	public int totalTime;
    public int bestScore;
    public Dictionary<string, int> data = new Dictionary<string, int>();
    
    /// <summary>
    /// The order matters: GetSpawnProb adds 6 to its argument, so spawn items 0 to 3 map to Life
    /// Pick, Magnet, Dynamite and Power Up.
    /// </summary>
    public static readonly string[] names = new string[]{HEALTH, REWARD, COOLDOWN, DURATION, SPEED, PROTECTION, LIFE_PICK, MAGNET, DYNAMITE, POWER_UP};
    /// <summary>
    /// Indexed by the current level: level 0 costs 10, level 4 costs 1500, and level 5 gives -1,
    /// which Main treats as no further upgrade.
    /// </summary>
    public static readonly int[] prices = new [] {10, 50, 200, 500, 1500, -1};
    public static readonly int[] charIds = new[] { 2, 3 }; // character_ids
    
    
    public int charId = 2; // which characters available to set_level

    /// <summary>
    /// Indexed by level: level 0 maps to -1 and level 5 to 1.
    /// </summary>
    public static float[] spawnProbabilities = new[] {-1f, 0.2f, 0.4f, 0.6f, 0.8f, 1f};
    
    public static float magnetDuration = 9;

    public void LoadState()
    {
        foreach (int charId in charIds)
        {
            foreach (string name in names)
            {
                string key = charId + "|" + name;
                // Keys that were never saved start at level 0.
                data.Add(key, UnityEngine.PlayerPrefs.GetInt(key, 0));
            }
        }
        coins = UnityEngine.PlayerPrefs.GetInt("Coins", 0);
		hasButterfly = UnityEngine.PlayerPrefs.GetInt("HasButterfly",0)==1;
		adFree = UnityEngine.PlayerPrefs.GetInt("AdFree",0)==1;
        totalTime = UnityEngine.PlayerPrefs.GetInt("TotalTime", 0);
        bestScore = UnityEngine.PlayerPrefs.GetInt("BestScore",0);
    }

    public void SaveState()
    {
        foreach (int charId in charIds)
        {
            foreach (string name in names)
            {
                string key = charId + "|" + name;
                UnityEngine.PlayerPrefs.SetInt(key, data[key]);
            }
        }
        UnityEngine.PlayerPrefs.SetInt("Coins", coins);
        UnityEngine.PlayerPrefs.SetInt("HasButterfly", hasButterfly?1:0);
        UnityEngine.PlayerPrefs.SetInt("AdFree", adFree?1:0);
        UnityEngine.PlayerPrefs.SetInt("TotalTime", totalTime);
        UnityEngine.PlayerPrefs.SetInt("BestScore", bestScore);
        // Flushes the values to disk instead of waiting for the application to quit.
        UnityEngine.PlayerPrefs.Save();
    }

    public int GetPrice(string name)
    {
        int level = GetLevel(name);
        return prices[level];
    }

    public int GetLevel(string name)
    {
        return data[charId + "|" + name];
    }

    public int SetLevel(string name, int value)
    {
       return data[charId + "|" + name] = value;
    }

    public int GetMaxHp()
    {
        // For example, at level 2 this gives (100 + 40) * 100 = 14000.
        return (100 + GetLevel(HEALTH)*20)*100;
    }

    public float GetSpecialCooldown()
    {
        // For example, at level 3 this gives 3.5.
        return 5f - GetLevel(COOLDOWN)*0.5f;
    }
    /// <summary>
    /// The same as GetSpecialCooldown, but uses coins instead of level:
    /// for 1 level 30 coins, for 2-30-4*1,...,for lvl 5 10 coins
    /// </summary>
    public int GetSpecialCooldownInCoins()
    {
        return 30 - GetLevel(COOLDOWN) * 4;
    }
    public float GetAttackDuration()
    {
        // For example, at level 4 this gives 4.
        return 2+GetLevel(DURATION)*0.5f;
    }

    public float GetCoinProb()
    {
        // Level 4 gives 1.00001 and level 0 gives 0.40001. The extra 0.00001 puts level 4 above 1,
        // so Random.value, which can reach 1, never exceeds it, and PatternManager never skips a
        // coin.
        return 1.00001f -(4-GetLevel(REWARD))*0.15f;
     }

    public float GetDoubleCoinProb()
    {
        int level = GetLevel(REWARD);
        // Double coins appear only at level 5.
        if (level <= 4){
            return 0;
        }else{
            return 0.3f;
        }
        
    }

    public string getCharName()
    {
        if (charId == 2)
            return "Sasha";
        else
            return "Butterfly";
    }

    public float GetSpawnProb(int spawnItemId)
    {
        int level = GetLevel(names[spawnItemId+6]);
        return spawnProbabilities[level];
    }

    public float GetSpeedMult()
    {
        int level = GetLevel(SPEED);
        // For example, at level 2 this gives 0.5.
        return level*0.25f;
    }

    public int GetDamageMult()
    {
        int level = GetLevel(PROTECTION);
        // For example, at level 3 this gives 67.
        return 100 - level*11;
    }
}
