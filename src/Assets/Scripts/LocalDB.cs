/*
 * Mirrors the player's saved state in static fields. The static constructor loads them through
 * Init, game code changes the fields, and save writes every field back and flushes PlayerPrefs.
 * Upgrades are bit masks per moto, and the count of set bits is the rank. Achievements carry a
 * status keyed by their index. The rank list is stored as a count plus a name, score and time key
 * for each slot. Changes to the fields that are not followed by save are overwritten by the next
 * Init.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs.
/// </summary>
public static class LocalDB
{
    public static int gold;
    public static int goldNoConsume;
    public static int selectCar;
    // a bit per moto: owned
    public static int unlockCar;
    public static int destroyMotoNum;
    public static int destroyPoliceCarNum;
    public static float runDistance;
    public static float runTime;

    public static bool hasAttackingMoto;
    public static bool hasBuyingMoto;
    public static bool hasClickedAchievementDlg;
    public static bool hasGotAchievement;
    public static bool hasUpgradeMoto;

    public static bool isGravitySensor;
    public static float gravitySensor;
    public static float musicVolume;
    public static float soundVolume;
    public static bool soundOff;

    // per moto: a bit per upgrade bought
    public static readonly int[] reinforcedCoinList = new int[Global.MAIN_MOTO_NUM];
    public static readonly int[] reinforcedNitrogenList = new int[Global.MAIN_MOTO_NUM];
    public static readonly int[] reinforcedScoreList = new int[Global.MAIN_MOTO_NUM];

    public static readonly List<RankObj> rankList = new List<RankObj>();

    // 0-11, 18, 19: Game.UpdateScore; 13-16: SelectCarDlg's purchase of moto i (i + 12)
    public static readonly List<AchievementObj> achievementsStatusList = new List<AchievementObj>
    {
        new AchievementObj(0, "First Blood", "Knock a biker off his moto.", 100),
        new AchievementObj(1, "Cop Crusher", "Wreck a police car.", 200),
        new AchievementObj(2, "Road Runner", "Ride 100,000 m in all.", 500),
        new AchievementObj(3, "Long Rider", "Ride 500,000 m in all.", 1000),
        new AchievementObj(4, "Globetrotter", "Ride 1,000,000 m in all.", 2000),
        new AchievementObj(5, "Warm Up", "Ride 5,000 m in one race.", 200),
        new AchievementObj(6, "Marathon", "Ride 20,000 m in one race.", 500),
        new AchievementObj(7, "Iron Rider", "Ride 50,000 m in one race.", 1000),
        new AchievementObj(8, "Half an Hour", "Ride 30 minutes in all.", 500),
        new AchievementObj(9, "Full Hour", "Ride 60 minutes in all.", 1000),
        new AchievementObj(10, "Brawler", "Knock down 200 bikers.", 1000),
        new AchievementObj(11, "Road Terror", "Knock down 1,000 bikers.", 3000),
        new AchievementObj(12, "Death Rider", "Knock down 5,000 bikers.", 10000),
        new AchievementObj(13, "Bone Collector", "Buy the " + Global.MOTO_NAME[1] + ".", 500),
        new AchievementObj(14, "Alien", "Buy the " + Global.MOTO_NAME[2] + ".", 1000),
        new AchievementObj(15, "Ghost", "Buy the " + Global.MOTO_NAME[3] + ".", 2000),
        new AchievementObj(16, "Beast", "Buy the " + Global.MOTO_NAME[4] + ".", 5000),
        new AchievementObj(17, "Garage King", "Own every moto.", 5000),
        new AchievementObj(18, "Piggy Bank", "Collect 100,000 gold.", 5000),
        new AchievementObj(19, "Millionaire", "Collect 1,000,000 gold.", 20000)
    };

    /// <summary>
    /// Field initializers run before this body, so the arrays and the achievement list exist before
    /// Init fills them.
    /// </summary>
    static LocalDB()
    {
        Init();
    }

    /// <summary>
    /// Loads everything from PlayerPrefs (again on each scene).
    /// </summary>
    public static void Init()
    {
        gold = PlayerPrefs.GetInt("gold", 0);
        goldNoConsume = PlayerPrefs.GetInt("goldNoConsume", 0);
        selectCar = PlayerPrefs.GetInt("selectCar", 0);
        // The default of 1 sets bit 0, so a fresh save owns only the first moto.
        unlockCar = PlayerPrefs.GetInt("unlockCar", 1);
        destroyMotoNum = PlayerPrefs.GetInt("destroyMotoNum", 0);
        destroyPoliceCarNum = PlayerPrefs.GetInt("destroyPoliceCarNum", 0);
        runDistance = PlayerPrefs.GetFloat("runDistance", 0f);
        runTime = PlayerPrefs.GetFloat("runTime", 0f);
        hasAttackingMoto = GetBool("hasAttackingMoto");
        hasBuyingMoto = GetBool("hasBuyingMoto");
        hasClickedAchievementDlg = GetBool("hasClickedAchievementDlg");
        hasGotAchievement = GetBool("hasGotAchievement");
        hasUpgradeMoto = GetBool("hasUpgradeMoto");
        isGravitySensor = GetBool("isGravitySensor");
        // These defaults apply only to keys never saved: sensitivity 0.5, and both volumes at
        // full.
        gravitySensor = PlayerPrefs.GetFloat("gravitySensor", 0.5f);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
        soundVolume = PlayerPrefs.GetFloat("soundVolume", 1f);
        soundOff = GetBool("soundOff");
        // Keys carry the moto number, for example reinforcedCoin2 for moto 2; save uses the same
        // bound, so both sides read and write the same set of keys.
        for (int i = 0; i < Global.MAIN_MOTO_NUM; i++)
        {
            reinforcedCoinList[i] = PlayerPrefs.GetInt("reinforcedCoin" + i, 0);
            reinforcedNitrogenList[i] = PlayerPrefs.GetInt("reinforcedNitrogen" + i, 0);
            reinforcedScoreList[i] = PlayerPrefs.GetInt("reinforcedScore" + i, 0);
        }
        foreach (AchievementObj achievement in achievementsStatusList)
        {
            // Keyed by the achievement's index rather than its name, so renaming an entry keeps
            // its saved status as long as the indexes stay unique.
            achievement.status = PlayerPrefs.GetInt("achievement" + achievement.index, 0);
        }
        // Cleared first because Init can run more than once; without this, each reload would
        // append the saved entries again.
        rankList.Clear();
        // A missing rankCount gives 0, so a fresh install starts with an empty list; a slot whose
        // keys are missing loads as empty name and time with score 0.
        int count = PlayerPrefs.GetInt("rankCount", 0);
        for (int i = 0; i < count; i++)
        {
            rankList.Add(new RankObj(PlayerPrefs.GetString("rankName" + i, ""), PlayerPrefs.GetInt("rankScore" + i, 0), PlayerPrefs.GetString("rankTime" + i, "")));
        }
    }

    public static void save()
    {
        PlayerPrefs.SetInt("gold", gold);
        PlayerPrefs.SetInt("goldNoConsume", goldNoConsume);
        PlayerPrefs.SetInt("selectCar", selectCar);
        PlayerPrefs.SetInt("unlockCar", unlockCar);
        PlayerPrefs.SetInt("destroyMotoNum", destroyMotoNum);
        PlayerPrefs.SetInt("destroyPoliceCarNum", destroyPoliceCarNum);
        PlayerPrefs.SetFloat("runDistance", runDistance);
        PlayerPrefs.SetFloat("runTime", runTime);
        SetBool("hasAttackingMoto", hasAttackingMoto);
        SetBool("hasBuyingMoto", hasBuyingMoto);
        SetBool("hasClickedAchievementDlg", hasClickedAchievementDlg);
        SetBool("hasGotAchievement", hasGotAchievement);
        SetBool("hasUpgradeMoto", hasUpgradeMoto);
        SetBool("isGravitySensor", isGravitySensor);
        PlayerPrefs.SetFloat("gravitySensor", gravitySensor);
        PlayerPrefs.SetFloat("musicVolume", musicVolume);
        PlayerPrefs.SetFloat("soundVolume", soundVolume);
        SetBool("soundOff", soundOff);
        for (int i = 0; i < Global.MAIN_MOTO_NUM; i++)
        {
            PlayerPrefs.SetInt("reinforcedCoin" + i, reinforcedCoinList[i]);
            PlayerPrefs.SetInt("reinforcedNitrogen" + i, reinforcedNitrogenList[i]);
            PlayerPrefs.SetInt("reinforcedScore" + i, reinforcedScoreList[i]);
        }
        foreach (AchievementObj achievement in achievementsStatusList)
        {
            PlayerPrefs.SetInt("achievement" + achievement.index, achievement.status);
        }
        // Slots past the new count stay in PlayerPrefs but are never read, since Init stops at
        // rankCount.
        PlayerPrefs.SetInt("rankCount", rankList.Count);
        for (int i = 0; i < rankList.Count; i++)
        {
            PlayerPrefs.SetString("rankName" + i, rankList[i].name);
            PlayerPrefs.SetInt("rankScore" + i, rankList[i].score);
            PlayerPrefs.SetString("rankTime" + i, rankList[i].time);
        }
        // Writes to disk now; otherwise Unity writes PlayerPrefs only when the application quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Booleans are stored as ints: any nonzero value reads as true, and a missing key reads as
    /// false.
    /// </summary>
    static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    #region upgrades: the rank is the number of bits bought
    /// <summary>
    /// Each pass clears the lowest set bit (bits &amp; bits - 1), so the loop runs once per set
    /// bit: 0b1011 gives 3. A negative mask ends too, after at most 32 passes.
    /// </summary>
    static int CountBits(int bits)
    {
        int n = 0;
        for (; bits != 0; bits &= bits - 1)
        {
            n++;
        }
        return n;
    }

    public static int getReinforcedCoinRank(int idx)
    {
        return CountBits(reinforcedCoinList[idx]);
    }

    public static int getReinforcedNitrogenRank(int idx)
    {
        return CountBits(reinforcedNitrogenList[idx]);
    }

    public static int getReinforcedScoreRank(int idx)
    {
        return CountBits(reinforcedScoreList[idx]);
    }

    public static void addReinforcedCoin(int idx)
    {
        // Sets the bit at the current rank, and bits fill from the bottom, so the mask goes 0 → 1
        // → 3 as the rank goes 0 → 1 → 2. Once all 32 bits are set the mask is -1, and 1 << 32 is
        // 1 in C#, so the mask and the rank of 32 stay unchanged.
        reinforcedCoinList[idx] |= 1 << getReinforcedCoinRank(idx);
    }

    public static void addReinforcedNitrogen(int idx)
    {
        reinforcedNitrogenList[idx] |= 1 << getReinforcedNitrogenRank(idx);
    }

    public static void addReinforcedScore(int idx)
    {
        reinforcedScoreList[idx] |= 1 << getReinforcedScoreRank(idx);
    }
    #endregion

    #region achievements: status 0 unfinished, 1 finished, 2 received
    public static int getAchievementStatus(int index)
    {
        return achievementsStatusList[index].status;
    }

    /// <summary>
    /// Saves every field, not just this achievement, so any other pending changes are written too.
    /// </summary>
    public static void saveAchievement(int index, int status)
    {
        // index is used as a list position here; it equals AchievementObj.index only because the
        // table is built in index order 0 to 19.
        achievementsStatusList[index].status = status;
        save();
    }

    public static void saveAchievement(string name, int status)
    {
        // Find returns null for an unknown name, and reading .index on that null throws
        // NullReferenceException.
        saveAchievement(achievementsStatusList.Find(a => a.name == name).index, status);
    }

    /// <summary>
    /// How many finished achievements wait for their reward.
    /// </summary>
    public static int hasNewAchievements
    {
        // Only status 1 counts; unfinished (0) and received (2) entries are left out.
        get { return achievementsStatusList.FindAll(a => a.status == 1).Count; }
    }
    #endregion

    /// <summary>
    /// Puts a score in the rank list: best first, at most Global.MAX_RANK_SIZE.
    /// </summary>
    public static void addScore(string name, int score, string time)
    {
        // The loop walks past every entry scoring at least as much, so ties go after older scores:
        // inserting 50 into [90, 50, 20] stops at position 2 and gives [90, 50, 50, 20].
        int i = 0;
        while (i < rankList.Count && rankList[i].score >= score)
        {
            i++;
        }
        // When every allowed slot already holds a score at least this high, the new score is
        // dropped and nothing is saved.
        if (i >= Global.MAX_RANK_SIZE)
        {
            return;
        }
        rankList.Insert(i, new RankObj(name, score, time));
        if (rankList.Count > Global.MAX_RANK_SIZE)
        {
            // Drops the entry that this insert pushed just past the limit.
            rankList.RemoveAt(Global.MAX_RANK_SIZE);
        }
        save();
    }
}

/// <summary>
/// One rank entry; time is kept as the caller's string and is never parsed here.
/// </summary>
public class RankObj
{
    public string name;
    public int score;
    public string time;

    public RankObj(string name, int score, string time)
    {
        this.name = name;
        this.score = score;
        this.time = time;
    }
}

/// <summary>
/// status is not set by the constructor and stays 0 until Init loads it; gold is the amount given
/// in the achievement table.
/// </summary>
public class AchievementObj
{
    public int index;
    public string name;
    public string introduction;
    public int gold;
    public int status;

    public AchievementObj(int index, string name, string introduction, int gold)
    {
        this.index = index;
        this.name = name;
        this.introduction = introduction;
        this.gold = gold;
    }
}
