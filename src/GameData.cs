/*
 * Holds the player's progress and settings in one singleton and copies them to and from
 * PlayerPrefs. The unlock methods change only memory and record the newest board, scene or skin;
 * nothing is stored until SaveGameData runs. LoadGameData replaces the fields from stored keys,
 * falling back to current field values or fixed defaults. Time stamps are milliseconds since 1970,
 * measured from local DateTime.Now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TelbeNex;
using SolrotixUtils;

public class GameData : Singleton<GameData> {
    /// <summary>
    /// Indexed by skin number; IsSkinUnlock treats index 0 as unlocked whatever is stored.
    /// </summary>
    public bool[] skins = new bool[100];

    public int selectSkin;

    public List<int> boardUnlock = new List<int>() {1};

    public bool[] sceneUnlock = new bool[6];

    public int coins;

    public int level = 1;

    public int levelExp;

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so the number runs from 100000 to
    /// 99999998.
    /// </summary>
    public string userName = "Player" + UnityEngine.Random.Range(100000, 99999999).ToString();

    public int tutorialFlag;

    public bool settingVibrate = true;

    public bool settingSound = true;

    public bool hasNewSkin;

    public int lastNewBoard = -1;

    public int lastNewScene = -1;

    public long freeGiftTimeStamp = -1;

    public int winCount;

    public int winStreak;

    public int playCount = 0;

    /// <summary>
    /// Clears every PlayerPrefs key but leaves the fields in memory as they are, so a later
    /// SaveGameData writes them back.
    /// </summary>
    public void Init() {
        PlayerPrefs.DeleteAll();
        return;
    }

    public bool IsSkinUnlock(int index) {
        if (index >= this.skins.Length) {
            return false;
        }
        else if(index == 0) {
            return true;
        }
        return this.skins[index];
    }

    /// <summary>
    /// Selects the skin and sets hasNewSkin only on a first unlock; skins already owned, skin 0
    /// included, leave the selection untouched.
    /// </summary>
    public void UnlockSkin(int index , bool use=true) {
        if (IsSkinUnlock(index)) {
            return;
        }

        this.selectSkin = index;
        this.skins[index] = true;
        this.hasNewSkin = true;
    }

    public void UnlockScene(int index) {
        if (!this.sceneUnlock[index]) {
            this.sceneUnlock[index] = true;
            this.lastNewScene = index;
        }
    }

    /// <summary>
    /// Duplicates are ignored, so lastNewBoard only changes for a board not yet in the list.
    /// </summary>
    public void UnlockBoard(int index) {
        if (!this.boardUnlock.Contains(index)) {
            this.lastNewBoard = index;
            this.boardUnlock.Add(index);
        }
    }

    public void SaveGameData() {
        PlayerPrefsX.SetBoolArray("skins" , this.skins);

        PlayerPrefs.SetInt("coins" , this.coins);
        PlayerPrefs.SetInt("levels" , this.level);
        PlayerPrefs.SetInt("levelExp" , this.levelExp);
        
        PlayerPrefs.SetString("userName" , this.userName);
        PlayerPrefs.SetInt("selectSkin" , this.selectSkin);

        PlayerPrefsX.SetBool("settingVibrate" , this.settingVibrate);
        PlayerPrefsX.SetBool("settingSound" , this.settingSound);

        PlayerPrefsX.SetBool("hasNewSkin" , this.hasNewSkin);

        PlayerPrefs.SetInt("lastNewBoard" , this.lastNewBoard);
        PlayerPrefs.SetInt("lastNewScene" , this.lastNewScene);

        PlayerPrefsX.SetLong("freeGiftTimeStamp" , this.freeGiftTimeStamp);

        PlayerPrefsX.SetIntArray("boardUnlock" , this.boardUnlock.ToArray());
        PlayerPrefsX.SetBoolArray("sceneUnlock" , this.sceneUnlock);

        PlayerPrefs.SetInt("tutorialFlag" , this.tutorialFlag);

        PlayerPrefs.SetInt("winCount" , this.winCount);
        PlayerPrefs.SetInt("winStreak" , this.winStreak);
        PlayerPrefs.SetInt("playCount" , this.playCount);
        
        PlayerPrefs.Save();

        return;
    }

    public void LoadGameData() {
        this.skins = PlayerPrefsX.GetBoolArray("skins" , false, 128);

        this.coins = PlayerPrefs.GetInt("coins" , this.coins);
        this.level = PlayerPrefs.GetInt("levels" , this.level);
        this.levelExp = PlayerPrefs.GetInt("levelExp" , this.levelExp);

        this.userName = PlayerPrefs.GetString("userName" , "Player" + UnityEngine.Random.Range(100000, 99999999).ToString());
        // selectSkin, tutorialFlag and the win counters fall back to 0 when their keys are
        // missing, not to the current field values.
        this.selectSkin = PlayerPrefs.GetInt("selectSkin");

        this.settingVibrate = PlayerPrefsX.GetBool("settingVibrate" , this.settingVibrate );
        this.settingSound = PlayerPrefsX.GetBool("settingSound" , this.settingSound );

        this.hasNewSkin = PlayerPrefsX.GetBool("hasNewSkin" , false );
        this.lastNewBoard = PlayerPrefs.GetInt("lastNewBoard" , -1 );
        this.lastNewScene = PlayerPrefs.GetInt("lastNewScene" , -1);

        // Board 0 and scene 0 are forced unlocked after every load, so both stay available even on
        // an empty save.
        this.boardUnlock = new List<int>(PlayerPrefsX.GetIntArray("boardUnlock"));
        this.UnlockBoard(0);
        this.sceneUnlock = PlayerPrefsX.GetBoolArray("sceneUnlock" , false, 6);
        this.sceneUnlock[0] = true;

        // A missing stamp becomes the current time.
        this.freeGiftTimeStamp = PlayerPrefsX.GetLong("freeGiftTimeStamp" , this.GetTimeStamp());

        this.tutorialFlag = PlayerPrefs.GetInt("tutorialFlag");

        this.winCount = PlayerPrefs.GetInt("winCount");
        this.winStreak = PlayerPrefs.GetInt("winStreak");
        this.playCount = PlayerPrefs.GetInt("playCount");
        return;
    }

    public long GetTimeStamp() {
        return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
    }

    /// <summary>
    /// Positive when timeStamp is in the past; a stamp taken 90 seconds ago gives about 90000.
    /// </summary>
    public long GetTimeStampOffsetNow(long timeStamp) {
        return this.GetTimeStamp() - timeStamp;
    }
}
