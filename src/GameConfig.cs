/*
 * Static balance tables and formulas: prices, reward ranges, a rarity tier per skin, level-up
 * unlocks keyed by level strings, and how many of something each level needs. GetSkinDropList
 * rolls a rarity ceiling. It then walks the skin indices and keeps those whose tier fits, always
 * keeping locked skins and keeping owned ones at even odds, with unlock state read from GameData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameConfig {
    public static int GashaponPrice = 500;

    public static int FreeGiftTimeSecond = 90;

    public static int[] RewardGoldRange = new int[] {50, 150};

    public static int[] RewardSkins = new int[] {
        24, 25, 26, 27, 28, 29, 30, 31,
        32, 33, 34, 35, 36, 37, 38, 39,
        40, 41, 42, 43, 44, 45, 46, 47,
    };

    /// <summary>
    /// Rarity tier per skin index, from 1 to 5; GetBallRate reports 0 for any index past the array.
    /// </summary>
    public static int[] BallRares = new int[] {
        1 , 1 , 1 , 1 , 1 , 1 , 1 , 1 ,
        5 , 5 , 2 , 2 , 2 , 2 , 2 , 2 ,
        2 , 2 , 2 , 4 , 4 , 4 , 4 , 4 ,
        4 , 4 , 5 , 5 , 5 , 5 , 3 , 3 ,
        3 , 3 , 3 , 3 , 3 , 4 , 4 , 5 ,
        3 , 3 , 4 , 3 , 4 , 3 , 5 , 4 , 
        5 , 5 , 3 , 3 , 3 , 3 , 3 , 4 , 
        5 , 5 , 5 , 5 ,
    };

    /// <summary>
    /// Each value pairs a kind with an index, such as scene:1 unlocked at level 4.
    /// </summary>
    public static Dictionary<string, string> LevelUpReward = new Dictionary<string , string>() {
        {"1" , "scene:0"},
        {"2" , "board:2"},
        {"3" , "board:5"},
        {"4" , "scene:1"},
        {"5" , "board:3"},
        {"6" , "board:6"},
        {"8" , "board:4"},
        {"10" , "board:7"},
        {"12" , "scene:2"},
        {"15" , "board:8"},
        {"17" , "board:9"},
        {"19" , "scene:3"},
        {"20" , "board:10"},
        {"22" , "board:11"},
        {"24" , "scene:4"},
        {"25" , "board:12"},
        {"27" , "board:13"},
        {"30" , "board:14"},
        {"32" , "board:15"},
        {"34" , "board:16"},
        {"36" , "board:17"},
        {"38" , "scene:5"},
        {"40" , "board:18"},
        {"42" , "board:19"},
        {"43" , "board:20"},
        {"45" , "board:21"},
    };

    public static int SKIN_MAX = 60;


    public static int GetLevelUpNeedCount() {
        return GetLevelUpNeedCount(GameData.Instance.level);
    }

    /// <summary>
    /// Example win: ball 3, player 8 against enemy 2 gives 50 + 30 + 5 * 5 = 105, the gap of 6
    /// clamped to 5. A loss shrinks with balls, and shrinks further only when the player outranks
    /// the enemy.
    /// </summary>
    public static int GetBattleRewardCoin(bool isWin , int enemyLevel , int playerLevel , int ball) {
        int baseCoin = 50;
        int levelGap = Mathf.Abs(playerLevel - enemyLevel);
        bool isPlayerThink = playerLevel > enemyLevel;

        if (isWin) {
            baseCoin = 50;
            // 球球越多赚的越多
            baseCoin += 10 * ball;

            //等级差距超过 5 级 奖励变化不明显
            baseCoin += 5 * Mathf.Clamp(levelGap, 0 , 5);
        }
        else {
            baseCoin = 30;
            // 球球越多赚的越少
            baseCoin -= 10 * ball;

            //等级差距超过 5 级 奖励变化不明显
            if (isPlayerThink) {
                baseCoin -= 10 * Mathf.Clamp(levelGap, 0 , 5);
            }
        }

        // Example loss: ball 2, player 7 against enemy 5 gives 30 - 20 - 20 = -10, raised here to
        // 10.
        if (baseCoin <= 0) {
            baseCoin = 10;
        }

        return baseCoin;
    }

    public static int GetBallRate(int index) {
        if (index >= BallRares.Length) {
            return 0;
        } 

        return BallRares[index];
    }

    /// <summary>
    /// Steps from 3 at levels 1 to 3 up to 10 above level 25; zero and negative levels also give 3.
    /// </summary>
    public static int GetLevelUpNeedCount(int curLevel) {
        if (curLevel <= 3) {
            return 3;
        }
        else if(curLevel <= 5) { 
            return 5;
        }
        else if(curLevel <= 10) {
            return 6;
        }
        else if(curLevel <= 15) { 
            return 7;
        }
        else if(curLevel <= 20) {
            return 8;
        }
        else if(curLevel <= 25) {
            return 9;
        }
        else {
            return 10;
        }
    }

    public static List<int> GetSkinDropList() {
        List<int> dropList = new List<int>();
        // The float Random.Range includes both ends, so 1 lands in tier 5. The odds are about 30%
        // for tier 1, 20% each for tiers 2 to 4 and 10% for tier 5.
        float rnd = UnityEngine.Random.Range(0f, 1f);
        int level = 0;
        if (rnd >= 0.9f) {
            level = 5;
        }
        else if (rnd >= 0.7f) {
            level = 4;
        }
        else if (rnd >= 0.5f) {
            level = 3;
        } else if (rnd >= 0.3f) {
            level = 2;
        } else {
            level = 1;
        }

        // Starts at 1, so skin 0 never appears in the drop list.
        for (int i = 1; i < SKIN_MAX; i++) {
            //品质校验
            if (GetBallRate(i) > level) {
                continue;
            }

            if (!GameData.Instance.IsSkinUnlock(i)) {
                dropList.Add(i);
            }
            else {
                if (UnityEngine.Random.Range(0f, 1f) >= 0.5f) {
                    dropList.Add(i);
                }
            }
        }

        return dropList;
    }
}
