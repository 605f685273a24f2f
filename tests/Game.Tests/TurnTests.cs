// Jobs 5-8 and 15 (player shot, AI turn, hot-seat turn, first-turn tutorial, board editor), the arrow on the control ball, and the turn and AI rules under them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using Xunit;

public class TurnTests
{
    // A match on a fresh save with the first-turn tutorial closed; with seed 1 the player starts.
    const string Match = "click start\nwait 7\nclick close\nwait 0.5\n";
    const string Quad = "show BallManager/selectedQuad\n";
    const string Arrow = "show UI/MUIArrowDraw(Clone)\n";
    const string State = "call GameManager GameManager.state\n";
    const string HotSeat = "set GameManager GameManager.isAiMode false\n";
    const string KillEnemy = "set BallManager/enemyGroup/EnemyBall(Clone) Transform.position 0,-20,0\nwait 0.1\n";
    const string KillPlayer = "set BallManager/playerGroup/PlayerBall(Clone) Transform.position 0,-20,0\nwait 0.1\n";

    static float F(Group g) => float.Parse(g.Value, CultureInfo.InvariantCulture);

    static Vector3 V(Match m, int from) => new Vector3(F(m.Groups[from]), F(m.Groups[from + 1]), F(m.Groups[from + 2]));

    /// <summary>The world positions `show PATH` printed for that object, in order.</summary>
    static List<Vector3> Positions(string output, string path) =>
        Regex.Matches(output, Regex.Escape(path) + @"[^\n]* tag=[^\n]*\n  position \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
            .Select(m => V(m, 1)).ToList();

    /// <summary>Where the ball with the active Trail (the one just shot) is in the last `show` tree.</summary>
    static Vector3 ShotBall(string output) =>
        V(Regex.Matches(output, @"ball \d at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)\n\s+Trail\n").Last(), 1);

    static List<string> States(string output) =>
        Regex.Matches(output, @"(?m)^(?:PLAYER|ENEMY|RESULT|GAME)_[A-Z]+$").Select(m => m.Value).ToList();

    /// <summary>The screen point of a world point for the camera `show "Main Camera"` printed (fieldOfView 60, screen 1080x1920).</summary>
    static Vector2 Project(string output, Vector3 world)
    {
        Match cam = Regex.Match(output, @"Main Camera tag=[^\n]*\n  position \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)[^\n]* rotation \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
        Vector3 angles = V(cam, 4) * (MathF.PI / 180);
        Vector3 local = Vector3.Transform(world - V(cam, 1), Quaternion.Inverse(Quaternion.CreateFromYawPitchRoll(angles.Y, angles.X, angles.Z)));
        float halfHeight = MathF.Tan(30 * MathF.PI / 180) * local.Z;
        return new Vector2((local.X / (halfHeight * 1080 / 1920) + 1) * 540, (local.Y / halfHeight + 1) * 960);
    }

    [Fact]
    public void PlayerShotKnocksOffAnEnemyBallWithSoundsKillBannerAndHpBar()
    {
        const string hp = "UI/MUIGameMain(Clone)/hpBar1/";
        // The enemy ball is put in the path of a shot towards the open corner behind the player's control ball.
        string o = PlayRunner.Run(Match + "set BallManager/enemyGroup/EnemyBall(Clone) Transform.position -3,0.5,-4\n"
            + "drag 100 100\nwait 1.4\n" + $"show {hp}balls\nshow {hp}hitPool\nshow UI/MUIGameMain(Clone)/killTips/content\nwait 1.6\nshow {hp}hitPool\n");

        Assert.Contains("[audio] ball_shoot volume 1\n", o);
        Assert.Matches(@"\[audio\] ball_bump volume [\d.]+\n\[vibrate\] buzz", o);
        Assert.Contains("UID:1 球被击落了!", o);
        Assert.Contains("[audio] shoot_good1 volume 1", o);
        Assert.Contains("UI/MUIGameMain(Clone)/killTips/content tag=", o);
        Assert.Contains("_index = 2\n", o);
        // One pooled hit particle is out while it plays, and back in the pool when it has stopped.
        var pool = Regex.Matches(o, @"stack = \[(.*)\]").Select(m => Regex.Matches(m.Value, "hitParticle").Count).ToList();
        Assert.Equal(new[] { 4, 5 }, pool);
    }

    [Fact]
    public void EnemyAiPicksAStrategyAndShootsTowardsThePlayer()
    {
        string o = PlayRunner.Run(Match + "drag 0 -100\nwait 3\n" + Quad + "show\ncall - BallAI.AILevel\ncall - BallAI.aiType\n");

        Assert.Matches(@"ENEMY TURN\n(.*\n)*\[audio\] ball_shoot volume [\d.]+\n", o);
        Assert.Matches(@"\n0\n(RANDOM|ATTACK|DEFENCE)\n", o);   // a level 1 player meets AI level 0
        Vector3 start = Positions(o, "BallManager/selectedQuad").Last(), now = ShotBall(o);
        Assert.True(now.Z < start.Z - 1, "the AI's ball went from " + start + " to " + now);
    }

    [Fact]
    public void HotSeatSecondSideShootsByDrag()
    {
        string o = PlayRunner.Run(Match + HotSeat + "drag 0 -100\nwait 6\n" + State + Quad + "drag 0 100\nwait 0.5\nshow\n" + State + "wait 5\n" + State);

        Assert.Equal(new[] { "ENEMY_TURN", "ENEMY_WAIT", "PLAYER_TURN" }, States(o));
        Assert.DoesNotContain("[AI]", o);
        Vector3 start = Positions(o, "BallManager/selectedQuad").Last(), now = ShotBall(o);
        Assert.True(now.Z < start.Z - 2 && MathF.Abs(now.X - start.X) < 0.1f, "the enemy's ball went from " + start + " to " + now);
    }

    [Fact]
    public void ArrowSitsOnTheControlBallOnScreen()
    {
        string o = PlayRunner.Run(Match + "show \"Main Camera\"\n" + Quad + Arrow + "drag 0 -100\nwait 12\n" + State + Quad + Arrow);

        Assert.Equal(new[] { "PLAYER_TURN" }, States(o));
        List<Vector3> balls = Positions(o, "BallManager/selectedQuad"), arrows = Positions(o, "UI/MUIArrowDraw(Clone)");
        Assert.NotEqual(balls[0], balls[1]);
        for (int i = 0; i < 2; i++)
        {
            Vector2 expected = Project(o, balls[i]);
            Assert.True(Vector2.Distance(expected, new Vector2(arrows[i].X, arrows[i].Y)) < 0.5f, "arrow at " + arrows[i] + ", ball on screen at " + expected);
        }
        // Without a finger image the drag still draws and shoots.
        string noFinger = PlayRunner.Run(Match + "set UI/MUIArrowDraw(Clone) MUIArrowDraw.imageFinger null\ndrag 0 -100\nwait 0.5\n");
        Assert.Contains("[audio] ball_shoot", noFinger);
        Assert.DoesNotContain("[exception]", noFinger);
    }

    [Fact]
    public void TutorialShowsOnceAndHoldsTheArrowUntilClosed()
    {
        string data = PlayRunner.NewDataDir();
        string first = PlayRunner.Run("click start\nwait 7\n" + Arrow + "drag 0 -100\nwait 1\nclick close\nwait 0.5\n" + Arrow + "drag 0 -100\nwait 1\n", data);
        string second = PlayRunner.Run("click start\nwait 7\nshow\n", data);

        Assert.Contains("[analytics] TutorialStart first_tutorial", first);
        Assert.Contains("  MUIArrowDraw (disabled)\n", first);
        Assert.Contains("  MUIArrowDraw\n", first);
        // Only the drag after closing shoots.
        Assert.Single(Regex.Matches(first, "ball_shoot"));
        Assert.True(first.IndexOf("ball_shoot") > first.IndexOf("TutorialComplete first_tutorial"));
        Assert.Contains("YOUR TURN", second);
        Assert.DoesNotContain("Tutorial", second);
    }

    [Fact]
    public void BoardEditorSavesLoadsAndFindsTheBoardType()
    {
        const string ed = "call EditorBoardLevel EditorBoardLevel.";
        const string ball = "EditorBoardLevel/player0";
        string o = PlayRunner.Run($"scene 1\nset {ball} Transform.localPosition 1,0.5,-1\n{ed}SaveDataToBoarData\n"
            + $"set {ball} Transform.localPosition 3,0.5,-3\n{ed}LoadDataFromBoard\nshow {ball}\n"
            + $"set EditorBoardLevel/Square GameObject.name Twin\n{ed}FindSetBoardType\n{ed}SaveDataToBoarData\n");

        Assert.Contains("[EditorBoard] SAVED!!我方>3敌方>3棋盘类型>Square", o);
        Assert.Contains("[EditorBoard] LOADED!! - Square", o);
        Assert.Equal(new Vector3(1, 0.5f, -1), Positions(o, ball).Single());
        Assert.Contains("[EditorBoard] SAVED!!我方>3敌方>3棋盘类型>Twin", o);
    }

    [Fact]
    public void TurnStatesFollowWhoShotAndEndOnAnEmptySide()
    {
        // After PLAYER_WAIT the enemy moves, after ENEMY_WAIT the player; an empty enemy side ends the
        // player's turn early and wins.
        string o = PlayRunner.Run(Match + HotSeat + "set GameManager GameManager.state PLAYER_WAIT\nwait 1\n" + State
            + "set GameManager GameManager.state ENEMY_WAIT\nwait 2\n" + State + KillEnemy + KillEnemy + KillEnemy + "wait 0.2\n" + State + "wait 1.5\n" + State);
        Assert.Equal(new[] { "ENEMY_TURN", "PLAYER_TURN", "RESULT_CHECK", "GAME_OVER" }, States(o));
        Assert.Contains("[audio] round_win", o);
    }

    [Fact]
    public void BothSidesEmptyIsAWinOnlyAfterThePlayersShot()
    {
        // Every ball gone at the check, as when a shot knocks off the last ball of each side.
        string allGone = Match + HotSeat + "set GameManager GameManager.state ENEMY_TURN\nwait 0.1\n" + KillEnemy + KillEnemy + KillEnemy + KillPlayer + KillPlayer + KillPlayer;
        string afterPlayer = PlayRunner.Run(allGone + "set GameManager GameManager.state PLAYER_WAIT\nwait 2\n" + State);
        string afterEnemy = PlayRunner.Run(allGone + "set GameManager GameManager.state ENEMY_WAIT\nwait 2\n" + State);
        Assert.Equal("GAME_OVER", States(afterEnemy).Single());
        Assert.Contains("[audio] round_lose", afterEnemy);
        Assert.Contains("[audio] round_win", afterPlayer);
    }

    [Fact]
    public void SetBallAiPicksTypesByLevelBand()
    {
        string commands = string.Concat(from level in new[] { 3, 4, 6, 7 } from i in Enumerable.Range(0, 40)
            select $"call - BallAI.SetBallAI {level}\ncall - BallAI.AILevel\ncall - BallAI.aiType\n");
        string o = PlayRunner.Run(commands);

        var seen = Regex.Matches(o, @"(?m)^(\d+)\n([A-Z]+)$").GroupBy(m => m.Groups[1].Value, m => m.Groups[2].Value)
            .ToDictionary(g => g.Key, g => string.Join(" ", g.Distinct().OrderBy(t => Enum.Parse<BallAI.AI_TYPE>(t))));
        Assert.Equal("RANDOM ATTACK DEFENCE", seen["3"]);
        Assert.Equal("RANDOM ATTACK DEFENCE BREAK", seen["4"]);
        Assert.Equal("RANDOM ATTACK DEFENCE BREAK", seen["6"]);
        Assert.Equal("ATTACK DEFENCE BREAK SKILL SMART", seen["7"]);
    }

    [Fact]
    public void SmartAiBreaksCrowdsDefendsItsLastBallElseAimsClear()
    {
        // BREAK counts the balls next to each player ball, SKILL the balls on each line; DEFENCE does neither.
        string Turn(string setup) => PlayRunner.Run(Match + "set - BallAI.aiType SMART\n" + setup + "set GameManager GameManager.state ENEMY_TURN\nwait 1.5\n" + State);
        string skill = Turn("");
        string breakUp = Turn("call BallManager BallManager.FillBall 3,0.5,-4 0\nwait 0.1\n");
        // With one enemy ball left it defends.
        string defence = Turn(KillEnemy + KillEnemy);

        Assert.Contains("中间穿过的球数", skill);
        Assert.DoesNotContain("贴近球的有", skill);
        Assert.Contains("贴近球的有", breakUp);
        Assert.DoesNotContain("中间穿过的球数", breakUp);
        Assert.DoesNotContain("贴近球的有", defence);
        Assert.DoesNotContain("中间穿过的球数", defence);
        foreach (string o in new[] { skill, breakUp, defence })
        {
            Assert.Matches(@"ENEMY TURN\n(.*\n)*\[audio\] ball_shoot volume [\d.]+\nENEMY_WAIT", o);
        }
        // The line checks aim along the world heading to the target, whichever way the shooting ball has rolled.
        string line = PlayRunner.Run("add From GameObject\nset From Transform.position 30,0.5,5\nset From Transform.rotation 0,90,0\n" +
            "add Mid SphereCollider\nset Mid Transform.position 30,0.5,0\nadd To SphereCollider\nset To Transform.position 30,0.5,-5\n" +
            "call - BallAI.CheckBallToBall From To 1\nset Mid GameObject.layer 9\ncall - BallAI.CheckBallWillStopByWall From To\ncall - BallAI.CheckBallToWall From To\n");
        Assert.Contains("中间穿过的球数\n1\nTrue\nTrue\n", line);
    }
}
