// Jobs 1-4, 9 and 14 (home, rename, settings, match start, result, save data) through the start program, issue 9's check, and the GameData and result-screen rules.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static PlayRunner;

public class HomeAndMatchTests
{
    /// <summary>Commands that drop the first n balls of a group below the board, where the game removes them.</summary>
    static string Drop(string group, int n) =>
        string.Concat(Enumerable.Repeat("set BallManager/" + group + " Transform.position 0,-20,0\nwait 0.1\n", n));

    /// <summary>A match started and played to the player's first turn, tutorial closed.</summary>
    const string ToFirstTurn = "click start\nwait 7\nclick close\nwait 0.5\n";

    /// <summary>The output of each full `show`, in order (each starts at the tree's first root).</summary>
    static string[] Shows(string output) => output.Split("\nMain Camera\n").Skip(1).ToArray();

    /// <summary>The last n lines printed, joined by '|'.</summary>
    static string Tail(string output, int n) => string.Join("|", output.TrimEnd('\n').Split('\n').TakeLast(n));

    [Fact]
    public void LaunchShowsSavedLevelCoinsNameAndButtonTips()
    {
        string dir = PlayRunner.NewDataDir();
        PlayRunner.Run("set - GameData.coins 600\nset - GameData.level 3\nset - GameData.userName Kim\n"
            + "set - GameData.hasNewSkin true\ncall - GameData.SaveGameData", dir);

        string o = PlayRunner.Run("wait 1\nshow", dir);

        Assert.Contains("[audio] play home volume 0.6 loop", o);
        Assert.Contains("achIcon  UIAtlasFrame=\"ach_3\"\n    level  \"3\"\n    gold  \"600\"\n    name  input \"Kim\"", o);
        // 600 coins pay for a capsule and a new skin waits: those two buttons show their tip, no other.
        Assert.Contains("shop  [button]\n        Tips\n      skin  [button]\n        Tips\n      rank  [button]\n      settings", o);
        Assert.Equal(2, Count(o, "Tips"));
    }

    [Fact]
    public void RenamedPlayerIsKeptForTheNextLaunch()
    {
        string dir = PlayRunner.NewDataDir();
        PlayRunner.Run("type name Ann Lee\nclick mod_name", dir);

        string o = PlayRunner.Run("wait 1\nshow", dir);

        Assert.Contains("name  input \"Ann Lee\"", o);
    }

    [Fact]
    public void SettingsSwitchesAreKeptAfterRestartAndPrivacyOpensItsPage()
    {
        string dir = PlayRunner.NewDataDir();
        string first = PlayRunner.Run("wait 1\nclick settings\nwait 1\nshow\ntoggle music off\ntoggle vibrate off\n"
            + "toggle sound off\nclick privacy\nclick close\nwait 1\nshow", dir);
        string second = PlayRunner.Run("wait 1\nclick settings\nwait 1\nshow", dir);

        string[] s = Shows(first);
        Assert.Contains("sound  [on]\n    music  [on]\n    vibrate  [on]", s[0]);
        Assert.Contains("[audio] pause home", first);
        Assert.Contains("[url] https://", first);
        Assert.DoesNotContain("MPopSetting", s[1]);
        Assert.Contains("sound  [off]\n    music  [off]\n    vibrate  [off]", second);
        Assert.DoesNotContain("[audio] play home", second);
    }

    [Fact]
    public void StartingAMatchBuildsTheBoardAndTheCoinTossGivesTheFirstTurn()
    {
        // Above level 2 the toss is random; with seed 3 it falls to the enemy.
        string o = PlayRunner.Run("set - GameData.level 6\nclick start\nwait 6.8\nshow\nshow GameManager\nshow \"Main Camera\"", seed: 3);

        string tree = Shows(o)[0];
        Assert.DoesNotContain("MUIGameHome", tree);
        Assert.Contains("MUIGameMain(Clone)", tree);
        Assert.Contains("[analytics] LevelStart 0 {ai_level: 6}", o);
        Assert.Contains("enemyLevel = 10", o);
        Assert.Contains("userInfo1\n      name  \"Player", tree);
        Assert.Contains("level  \"LV.10\"", tree);
        Assert.Contains("bgLayer\n    SceneSkin0(Clone)\n  floorLayer\n    Square(Clone)", tree);
        Assert.Equal(3, Count(tree, "ball 0 at"));
        Assert.Equal(3, Count(tree, "ball 1 at"));
        Assert.Contains("position (0, 18.32, -4) local (0, 18.32, -4) rotation (85.2, 0, 0)", o);
        Assert.Contains("[audio] coin_rotate", o);
        Assert.Contains("_state = ENEMY_TURN", o);
        Assert.Contains("tips  \"ENEMY TURN\"\n      target  UIFrameIndex=2", tree);
    }

    [Fact]
    public void MatchResultPaysLevelsUpAndLeadsToNextMatchShopAndHome()
    {
        string o = PlayRunner.Run("set - GameData.freeGiftTimeStamp 0\n" + ToFirstTurn + Drop("enemyGroup/EnemyBall(Clone)", 3)
            + "wait 5\nshow\nclick close\nclick shop\nwait 1\nshow\nclick close\nwait 1\nclick close\nwait 8\ndrag 0 -100\n"
            + Drop("playerGroup/PlayerBall(Clone)", 5) + "wait 5\nshow\nclick home\nwait 2\nshow");

        string[] s = Shows(o);
        // Win: 3 balls left against a level-2 enemy pay 50 + 30 + 5; each ball gives a point, the third a level.
        Assert.Contains("[audio] round_win", o);
        Assert.Contains("title  UIFrameIndex=1", s[0]);
        Assert.Contains("winPrize\n        coins  \"85\"", s[0]);
        Assert.Contains("[audio] point_up2", o);
        Assert.Contains("level  \"Lv.2\"", s[0]);
        Assert.Contains("levelUp  \"LEVEL UP!\"", s[0]);
        Assert.Contains("MUITipsUnlock(Clone)", s[0]);
        Assert.Contains("boardModelLayer\n    Cross(Clone)", s[0]);
        Assert.Contains("streakArrow  UIFrameIndex=1", s[0]);
        Assert.Contains("rateArrow  UIFrameIndex=1", s[0]);
        Assert.Contains("    freeGift\n", s[0]);
        // The shop opens over the result and the gift badge goes.
        Assert.Contains("MUIGameShop(Clone)", s[1]);
        Assert.DoesNotContain("freeGift", s[1]);
        // close went straight into the next match; a loss pays the floor of 10 and both arrows point down.
        Assert.DoesNotContain("MUIGameHome", s[2]);
        Assert.Contains("[audio] round_lose", o);
        Assert.Contains("title  UIFrameIndex=0", s[2]);
        Assert.Contains("lost  \"BALLS LOST\"", s[2]);
        Assert.Contains("winPrize\n        coins  \"10\"", s[2]);
        Assert.Contains("rate  \"0.5\"\n    rateArrow  UIFrameIndex=2", s[2]);
        Assert.Contains("streak  \"0\"\n    streakArrow  UIFrameIndex=2", s[2]);
        // home goes back to the home screen with the coins earned.
        Assert.Contains("gold  \"95\"", s[3]);
        Assert.DoesNotContain("MUIGameResult", s[3]);
    }

    [Fact]
    public void NextMatchAfterCloseHoldsOnlyItsBoardsEnemyBalls()
    {
        // The level-up unlocks board 2 (5 balls a side), which the next match uses.
        string o = PlayRunner.Run(ToFirstTurn + Drop("enemyGroup/EnemyBall(Clone)", 3)
            + "wait 5\nclick close\nwait 0.5\nclick close\nwait 3.5\nshow");

        string tree = Shows(o)[0];
        Assert.Contains("选择的ID:2/", o);
        Assert.Equal(5, Count(tree, "ball 0 at"));
        Assert.Equal(5, Count(tree, "ball 1 at"));
    }

    [Fact]
    public void SaveDataKeepsEditorMenuEntriesAndUnlockAllBoards()
    {
        string dir = PlayRunner.NewDataDir();
        string first = PlayRunner.Run("call GameManager GameManager.GetGold\nwait 1\nshow\ncall GameManager GameManager.FinishSaveData", dir);
        string second = PlayRunner.Run("call - GameData.coins\ncall - GameData.sceneUnlock\ncall - GameData.boardUnlock\n"
            + "call MapGenerator MapGenerator.UnlockAllBoard\ncall - GameData.boardUnlock\ncall GameManager GameManager.InitSaveData", dir);
        string third = PlayRunner.Run("wait 1\nshow\ncall - GameData.boardUnlock", dir);

        Assert.Contains("gold  \"1000\"", first);
        // The full save holds the coins, every scene and boards 0-20; UnlockAllBoard adds the rest of the 22.
        Assert.Equal("1000|[True, True, True, True, True, True]|[0, 1, 2, 3, 4, 5, 6, 7, 8, 9, ... (21)]"
            + "|[0, 1, 2, 3, 4, 5, 6, 7, 8, 9, ... (22)]", Tail(second, 4));
        // InitSaveData cleared the save.
        Assert.Contains("gold  \"0\"", third);
        Assert.Equal("[0]", Tail(third, 1));
    }

    [Fact]
    public void GameDataRoundTripsAndLoadForcesItsDefaults()
    {
        string o = PlayRunner.Run(
            // fresh load
            "call - GameData.skins\ncall - GameData.IsSkinUnlock 0\ncall - GameData.boardUnlock\ncall - GameData.sceneUnlock\n"
            // unlocking skin 0 changes nothing: it counts as unlocked already
            + "call - GameData.UnlockSkin 0\ncall - GameData.hasNewSkin\n"
            // round trip, with board 0 and scene 0 left out of the saved lists
            + "set - GameData.coins 321\nset - GameData.userName Zed\nset - GameData.winStreak 4\nset - GameData.boardUnlock 5\n"
            + "set - GameData.sceneUnlock false;false;true;false;false;false\ncall - GameData.SaveGameData\n"
            + "set - GameData.coins 0\nset - GameData.userName X\nset - GameData.winStreak 0\ncall - GameData.LoadGameData\n"
            + "call - GameData.coins\ncall - GameData.userName\ncall - GameData.winStreak\ncall - GameData.boardUnlock\ncall - GameData.sceneUnlock");

        Assert.Equal("[False, False, False, False, False, False, False, False, False, False, ... (128)]|True|[0]"
            + "|[True, False, False, False, False, False]|False"
            + "|321|\"Zed\"|4|[5, 0]|[True, False, True, False, False, False]", Tail(o, 10));
    }

    [Fact]
    public void ResultScreenLevelsUpOnceAndLevelRewardsUnlockSceneOrBoard()
    {
        string result = "call UI/MUIGameResult(Clone) MUIGameResult.LevelUpUnlock ";
        // 2 points short of level 2 and 5 balls: the first point levels up, the other four stay as experience.
        string o = PlayRunner.Run("set - GameData.levelExp 2\ncall BallManager BallManager.FillBall 0,0.5,-4;2,0.5,-4 0\n"
            + ToFirstTurn + Drop("enemyGroup/EnemyBall(Clone)", 3) + "wait 5\nshow\n"
            + result + "4\n" + result + "7\nwait 0.1\nshow\n" + result + "5\nwait 0.1\nshow\n"
            + "call - GameData.level\ncall - GameData.levelExp\ncall - GameData.sceneUnlock\ncall - GameData.boardUnlock");

        string[] s = Shows(o);
        Assert.Contains("level  \"Lv.2\"", s[0]);
        Assert.Equal(1, Count(s[0], "MUITipsUnlock(Clone)"));
        // Level 4's "scene:1" opens a tip showing that scene; level 7 has no reward; level 5's "board:3" shows a Twin board.
        Assert.Equal(2, Count(s[1], "MUITipsUnlock(Clone)"));
        Assert.Contains("boardModelLayer\n    MiniSceneSkin1(Clone)", s[1]);
        Assert.Equal(3, Count(s[2], "MUITipsUnlock(Clone)"));
        Assert.Contains("boardModelLayer\n    Twin(Clone)", s[2]);
        Assert.Equal("2|4|[True, True, False, False, False, False]|[0, 2, 3]", Tail(o, 4));
        Assert.DoesNotContain("[exception]", o);
    }
}
