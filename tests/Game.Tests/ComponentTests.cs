// The reusable behaviour components (jobs 16, 19-33) run from the start program, then the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TelbeNex;
using UnityEngine;
using Xunit;
using static PlayRunner;

/// <summary>
/// Each play test feeds a script to PlayRunner.Run and checks the printed text, so the assertions
/// lean on the output format: show lines carry "  position (x, y, z)", call prints a number alone
/// on its line or a string in quotes, and an unknown command prints "unknown command: ..." with its
/// name.
/// </summary>
public class ComponentTests
{
    /// <summary>The "position (...)" of each `show PATH`, in order.</summary>
    static List<string> Positions(string output) =>
        Regex.Matches(output, @"^  position \(([^)]*)\)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

    /// <summary>Lines that are just a number (what `call` prints for a float or int).</summary>
    static List<float> Numbers(string output) =>
        Regex.Matches(output, @"^-?\d+(\.\d+)?$", RegexOptions.Multiline).Select(m => float.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();

    /// <summary>An object with an AudioSource at this volume whose `[audio] play` line shows each time the event calls Play.</summary>
    static string Beeper(string path, float volume) => $"add {path} AudioSource\nset {path} AudioSource.volume {volume}\n";

    /// <summary>
    /// Only `Emit ping t` deactivates Lamp, because the untagged ping and the tagged pong both
    /// leave it on. The first `show Lamp` therefore prints it active and the second prints it
    /// inactive. After MessageCenter.Remove, emitting OnGameStart again logs a warning.
    /// </summary>
    [Fact]
    public void MessageBusReachesGameListenersAndTaggedQuickHandles()
    {
        string o = PlayRunner.Run(@"add Lamp GameObject
add Hub GameObject
call Hub GameObject.SetActive false
add Hub BhvQuickMsgCenter
set Hub BhvQuickMsgCenter.eventTag t
set Hub BhvQuickMsgCenter.msgHandles[0].message ping
set Hub BhvQuickMsgCenter.msgHandles[0].events Lamp GameObject.SetActive false
call Hub GameObject.SetActive true
call - BhvQuickMsgCenter.Emit ping
call - BhvQuickMsgCenter.Emit pong t
show Lamp
call - BhvQuickMsgCenter.Emit ping t
show Lamp
call - MessageCenter.Emit OnGameStart
show BallManager/enemyGroup/EnemyBall(Clone)
call - MessageCenter.Remove OnGameStart
call - MessageCenter.Emit OnGameStart");
        // The handle fires only for its message on its tag.
        Assert.True(o.IndexOf("Lamp tag=") < o.IndexOf("Lamp (inactive) tag="));
        Assert.Contains("Lamp tag=", o);
        // MapGenerator's OnGameStart listener fills the enemy side; after Remove the key is unknown.
        Assert.Contains("EnemyBall(Clone) tag=Ball", o);
        // Only the end of the warning, the key that Remove dropped, is checked; the text before
        // the colon is not.
        Assert.Matches(@"\[warning\] .*:OnGameStart", o);
    }

    /// <summary>
    /// Orbit starts 2 units from Pivot along +x, and a turn of 90 degrees a second about +y over
    /// one second swings that offset to (0, 0, -2). It therefore ends at (1, 0, -2) with its
    /// rotation also turned to (0, 90, 0). Sun at 10 degrees a second reaches (10, 0, 0).
    /// </summary>
    [Fact]
    public void SpinComponentsTurnByDegreesPerSecond()
    {
        string o = PlayRunner.Run(@"add Spin BhvRotate
set Spin BhvRotate.angle 0,90,0
add Pivot GameObject
set Pivot Transform.position 1,0,0
add Orbit GameObject
set Orbit Transform.position 3,0,0
add Orbit BhvRotateAround
set Orbit BhvRotateAround.pivot Pivot
set Orbit BhvRotateAround.rotateAxis 0,1,0
set Orbit BhvRotateAround.speed 90
add Sun LowPolyRocks_SunControl
set Sun LowPolyRocks_SunControl.sunRotationSpeed_x 10
wait 1
show Spin
show Orbit
show Sun");
        Assert.Contains("position (0, 0, 0) local (0, 0, 0) rotation (0, 90, 0)", o);
        Assert.Contains("position (1, 0, -2) local (1, 0, -2) rotation (0, 90, 0)", o);
        Assert.Contains("rotation (10, 0, 0)", o);
    }

    /// <summary>
    /// The expected positions follow the show order. Bullet went 2 along z at speed 2 and fell 1
    /// under gravity 1. Mover covers 2 of the 3 units to Goal in the first second and stops at 3 in
    /// the second. Pinned sits on Goal, Clouds moved 3 along x, and Arrived never moves.
    /// </summary>
    [Fact]
    public void MoversTravelAtTheirSpeeds()
    {
        string o = PlayRunner.Run(@"add Bullet BhvBullet
set Bullet BhvBullet.speed 2
set Bullet BhvBullet.acceleration 0
set Bullet BhvBullet.gravity 1
add Goal GameObject
set Goal Transform.position 0,0,3
add Mover BhvMoveTo
set Mover BhvMoveTo.speed 2
set Mover BhvMoveTo.speedMax 2
add Arrived GameObject
set Mover BhvMoveTo.OnFinishEvents Arrived GameObject.SetActive false
call Mover BhvMoveTo.MoveToObject Goal
add Pinned BhvPin
call Pinned BhvPin.Pin Goal
add Cam LowPolyRocks_CameraControl
set Cam Transform.rotation 0,90,0
set Cam LowPolyRocks_CameraControl.cameraMoveSpeed_z 2
add Clouds LowPolyRocks_CloudsControl
set Clouds LowPolyRocks_CloudsControl.cloudsMoveSpeed_x 3
wait 1
show Bullet
show Mover
show Pinned
show Cam
show Clouds
show Arrived
wait 1
show Mover
show Arrived");
        // The camera moves along its own forward, which the yaw turned to +x.
        Assert.Equal(new[] { "0, -1, 2", "0, 0, 2", "0, 0, 3", "2, 0, 0", "3, 0, 0", "0, 0, 0", "0, 0, 3", "0, 0, 0" }, Positions(o));
        // The finish events fire on arrival only.
        Assert.Contains("Arrived tag=", o);
        // At the first show Mover is still one unit short and Arrived is active; by the second
        // show Mover has arrived and Arrived is inactive.
        Assert.Contains("Arrived (inactive) tag=", o);
    }

    /// <summary>
    /// Follow turns the offset (0, 2, -4) by the target's 90-degree yaw to (-4, 2, 0), then adds
    /// the target's (0, 0, 5), which gives the settled spot (-4, 2, 5).
    /// </summary>
    [Fact]
    public void CameraFollowSettlesAtTheTurnedOffsetUntilUnfollowed()
    {
        string o = PlayRunner.Run(@"add Target GameObject
set Target Transform.position 0,0,5
set Target Transform.rotation 0,90,0
add Follower BhvCameraFollow
set Follower BhvCameraFollow.defaultRotation 30,0,0
wait 0.1
call Follower BhvCameraFollow.Follow Target 0,2,-4
wait 0.5
show Follower
wait 5
show Follower
call Follower BhvCameraFollow.UnFollow
set Target Transform.position 9,9,9
wait 1
show Follower");
        List<string> p = Positions(o);
        // Half a second after Follow the follower is still on its way, so it must not yet be at
        // the settled spot.
        Assert.NotEqual("-4, 2, 5", p[0]);
        // By the later show it has settled, and it stays there after UnFollow even though the
        // target then jumps to (9, 9, 9).
        Assert.Equal(new[] { "-4, 2, 5", "-4, 2, 5" }, p.Skip(1));
        // Pitch from defaultRotation, yaw from the target.
        Assert.Matches(@"rotation \((29\.99\d*|30), (89\.99\d*|90), 0\)", o);
    }

    [Fact]
    public void SineRidesAWaveAroundTheStartValue()
    {
        string o = PlayRunner.Run(@"add Wave GameObject
set Wave Transform.position 0,5,0
add Wave BhvSine
call Wave BhvSine.SetMovement vertical
wait 1
show Wave
wait 1
show Wave
wait 1
show Wave");
        // Period 4, magnitude 1: a quarter, half and three quarters of the cycle.
        Assert.Equal(new[] { "0, 6, 0", "0, 5, 0", "0, 4, 0" }, Positions(o));
    }

    [Fact]
    public void ShakeJittersThenRestoresTheOrigin()
    {
        string o = PlayRunner.Run(@"add Box GameObject
set Box Transform.position 1,2,3
add Box BhvShake
set Box BhvShake.intensity 1,1,1
call Box BhvShake.Shake 0.5 1
wait 0.2
show Box
wait 0.5
show Box");
        // At 0.2 s the shake is running and the box is off its origin; at 0.7 s the shake is over
        // and the box is back exactly on (1, 2, 3).
        List<string> p = Positions(o);
        Assert.NotEqual("1, 2, 3", p[0]);
        Assert.Equal("1, 2, 3", p[1]);
    }

    [Fact]
    public void CircleLayoutSpreadsChildrenEvenly()
    {
        string o = PlayRunner.Run(@"add Ring/a GameObject
add Ring/b GameObject
add Ring/c GameObject
add Ring/d GameObject
set Ring Transform.position 0,1,0
add Ring BhvCircleLayout
set Ring BhvCircleLayout.radius 2
wait 0.1
show Ring/a
show Ring/b
show Ring/c
show Ring/d");
        // Four children on radius 2 around (0, 1, 0) sit a quarter turn apart at the ring's
        // height: a at +z, b at +x, c at -z and d at -x. The -0 that c prints is part of the
        // expected text, so the string match depends on it.
        Assert.Equal(new[] { "0, 1, 2", "2, 1, 0", "-0, 1, -2", "-2, 1, 0" }, Positions(o));
    }

    [Fact]
    public void AutoDestroyReturnsPooledObjectsAndDestroysOthers()
    {
        string o = PlayRunner.Run(@"add Spark GameObject
call Spark GameObject.SetActive false
add Spark BhvAutoDestroy
set Spark BhvAutoDestroy.lifeTimeMax 0.5
add Pool GameObject
call Pool GameObject.SetActive false
add Pool BhvEasyPool
set Pool BhvEasyPool.cloneObject Spark
set Pool BhvEasyPool.initCacheSize 2
set Spark BhvAutoDestroy.easePool Pool
call Pool GameObject.SetActive true
add Dot GameObject
add Stock GameObject
call Stock GameObject.SetActive false
add Stock BhvEasyPool
set Stock BhvEasyPool.cloneObject Dot
call Stock GameObject.SetActive true
show Stock/Dot(Clone)
call Pool BhvEasyPool.Get
call Pool BhvEasyPool.stack
wait 1
call Pool BhvEasyPool.stack
show Pool/Spark(Clone)
add Lone BhvAutoDestroy
set Lone BhvAutoDestroy.lifeTimeMax 0.5
wait 0.3
show Lone
wait 0.5
show Lone");
        // Pool is configured while inactive and prefills two clones when activated, and one Get
        // takes one out, so the stack lists one clone. After the taken clone's 0.5 s lifetime it
        // is back, so the stack lists two.
        string one = "[Spark(Clone) (GameObject)]", two = "[Spark(Clone) (GameObject), Spark(Clone) (GameObject)]";
        Assert.True(o.IndexOf(one) >= 0 && o.IndexOf(one) < o.IndexOf(two));
        Assert.Contains("Pool/Spark(Clone) (inactive)", o);
        // The prefill waits inactive even when the object it copies is active.
        Assert.Contains("Stock/Dot(Clone) (inactive)", o);
        // Lone has no pool, so at 0.3 s it still exists, and by 0.8 s it is gone entirely instead
        // of waiting inactive.
        Assert.Contains("Lone tag=", o);
        Assert.Contains("no object Lone", o);
    }

    [Fact]
    public void TimerFiresItsEventAtTargetTime()
    {
        string o = PlayRunner.Run(@"add Tick GameObject
call Tick GameObject.SetActive false
add Tick BhvTimer
" + Beeper("Tick", 0.5f) + @"set Tick BhvTimer.targetTime 1
set Tick BhvTimer.OnTimeEvents Tick AudioSource.Play
call Tick GameObject.SetActive true
wait 0.9
before
wait 0.3");
        // `before` is not a command; its "unknown command" line only marks the 0.9 s point, which
        // splits the output around the 1 s target.
        int mark = o.IndexOf("unknown command: before");
        Assert.DoesNotContain("[audio] play (no clip) volume 0.5", o.Substring(0, mark));
        // Between 0.9 s and 1.2 s the timer plays exactly once.
        Assert.Equal(1, Count(o.Substring(mark), "[audio] play (no clip) volume 0.5"));
    }

    [Fact]
    public void TextTimerCountsDownThenFiresFinish()
    {
        string o = PlayRunner.Run(@"add Clock Text
" + Beeper("Clock", 0.5f) + @"add Clock UITextTimer
set Clock UITextTimer.finishEvents Clock AudioSource.Play
call Clock UITextTimer.StartTimer 2
wait 0.5
show
wait 1.6");
        // Half a second into a 2 s countdown, 1.5 s remain and the text reads 00:00:01, so the
        // fraction is dropped; the finish play line comes only after that show.
        Assert.Contains("Clock  \"00:00:01\"", o);
        Assert.True(o.IndexOf("Clock  \"00:00:01\"") < o.IndexOf("[audio] play (no clip) volume 0.5"));
    }

    [Fact]
    public void IndexSwitchersShowTheirIndexedEntry()
    {
        string o = PlayRunner.Run(@"add Col Image
add Col UIColorIndex
set Col UIColorIndex.colors 1,0,0;0,1,0
set Col UIColorIndex.index 5
add Fr Image
add Fr UIFrameIndex
set Fr UIFrameIndex.sprites a;b;c
set Fr UIFrameIndex.index 1
add At Image
add At UIAtlasFrame
set At UIAtlasFrame.atlas icon_1;icon_2;icon_3
set At UIAtlasFrame.atlasNameTemplate icon_*
set At UIAtlasFrame.index 2
add Sw/a GameObject
add Sw/b GameObject
add Sw/c GameObject
add Sw UISwitchChild
set Sw UISwitchChild.index 1
add Bar/n1 GameObject
add Bar/n2 GameObject
add Bar/n3 GameObject
add Bar/n4 GameObject
add Bar RectTransform
add Bar UISwitchChild
set Bar UISwitchChild.mode DISPLAY_COUNT
add Bar UIAmountBar
set Bar UIAmountBar.amountSwitchChild Bar
set Bar UIAmountBar.indexSwitchChild Bar
set Bar UIAmountBar.maxCount 3
add Tex MeshRenderer
set Tex MeshRenderer.sharedMaterial skin
add Tex BhvTextureIndex
set Tex BhvTextureIndex.textures t0;t1
set Tex BhvTextureIndex.index 1
show
show Col
show Fr
show At
show Bar
show Tex
set At UIAtlasFrame.defaultSprite fallback
set At UIAtlasFrame.frameName missing
call At Image.sprite
set At UIAtlasFrame.defaultSprite null
set At UIAtlasFrame.frameName lost
call At Image.sprite
call At UIAtlasFrame.frameName");
        // Index 5 on a two-entry colour list still gives the second colour, green.
        Assert.Contains("color = RGBA(0, 1, 0, 1)", o);
        Assert.Contains("sprite = b (Sprite)", o);
        // The template icon_* with index 2 names icon_2, which the three-sprite atlas holds.
        Assert.Contains("sprite = icon_2 (Sprite)", o);
        // A frame the atlas lacks shows the default sprite, or clears the image when there is none.
        Assert.Contains("\nfallback (Sprite)\nnull\n\"lost\"\n", o);
        Assert.Contains("Sw  UISwitchChild=1\n  b\n", o);
        Assert.Contains("  n3\nTex", o);
        Assert.Contains("sizeDelta = (220, 100)", o);
        // Texture index 1 puts t1 on the shared material.
        Assert.Contains("sharedMaterial = skin (Material, texture t1 (Texture)", o);
    }

    [Fact]
    public void ButtonTweenPunchesOnceAndSliderPinTracksTheFill()
    {
        string o = PlayRunner.Run(@"add Btn UIButtonTween
set Btn Transform.localScale 3,3,3
add Slider/Fill RectTransform
set Slider/Fill RectTransform.sizeDelta 200,20
set Slider/Fill Transform.position 10,5,0
add Slider Slider
set Slider Slider.fillRect Slider/Fill
add Pin UISliderPin
set Pin UISliderPin.slider Slider
set Pin Transform.position 0,7,1
wait 0.1
click Btn
wait 0.1
show Btn
click Btn
wait 0.3
show Btn
show Pin");
        // Every scale in the output, in order; the first two come from the two shows of Btn.
        List<string> scale = Regex.Matches(o, @"scale \(([^)]*)\)").Select(m => m.Groups[1].Value).ToList();
        // At 0.1 s into the punch the scale is neither the resting 1 nor the 3 that was set
        // beforehand.
        Assert.NotEqual("1, 1, 1", scale[0]);
        Assert.NotEqual("3, 3, 3", scale[0]);
        // The second click came mid-punch and was ignored, so the punch ended on time at 1.
        Assert.Equal("1, 1, 1", scale[1]);
        // Position entry 2 belongs to Pin: its y and z stay 7 and 1, and only x follows the fill,
        // to 60.
        Assert.Equal("60, 7, 1", Positions(o)[2]);
    }

    [Fact]
    public void TextTypeTypesCharactersAndSkips()
    {
        string o = PlayRunner.Run(@"add Label Text
call - UITextTypeUtility.TypeText Label ""hello world"" 0.1
wait 0.25
show
call - UITextTypeUtility.IsSkipable Label
call - UITextTypeUtility.SkipTypeText Label
show
call - UITextTypeUtility.IsSkipable Label
add Typer Text
add Typer UITextType
call Typer UITextType.SetText ""at once"" 0
show");
        // At 0.1 s per character, 0.25 s has typed two characters, "he"; the text is skippable
        // mid-typing and no longer skippable after SkipTypeText shows it whole.
        Assert.Contains("Label  \"he\"\n", o);
        Assert.Contains("\nTrue\n", o);
        Assert.Contains("Label  \"hello world\"\n", o);
        Assert.Contains("\nFalse\n", o);
        // A delay of 0 sets the whole text at once.
        Assert.Contains("Typer  \"at once\"", o);
    }

    [Fact]
    public void UVLooperScrollsAndFireLightFlickersInRange()
    {
        string o = PlayRunner.Run(@"add Water MeshRenderer
set Water MeshRenderer.sharedMaterial water
add Water UVLooper
set Water UVLooper.uvSpeed 0.5,-0.25
add Fire Light
add Fire LowPolyRocks_FireLightControl
wait 1
show Water
call Fire Light.intensity
wait 0.5
call Fire Light.intensity");
        // The looper scrolls its own copy of the material.
        Assert.Contains("water (Instance) (Material, texture null, offset (0.5, -0.25))", o);
        // Only the two intensity calls print bare numbers, so f holds exactly those. Both lie
        // within 1.5 to 2.5 and they differ, so the light changed between the calls.
        List<float> f = Numbers(o);
        Assert.Equal(2, f.Count);
        Assert.All(f, x => Assert.InRange(x, 1.5f, 2.5f));
        Assert.NotEqual(f[0], f[1]);
    }

    [Fact]
    public void FpsWatcherMeasuresSixtyFramesASecond()
    {
        string o = PlayRunner.Run(@"call - FPSWatcher.f_Fps
add Fps FPSWatcher
wait 2
call - FPSWatcher.f_Fps
call - Application.targetFrameRate");
        // f_Fps reads 0 before any FPSWatcher runs and 60 after 2 s; targetFrameRate, which starts
        // at -1, also reads 60 by the end.
        Assert.Equal(new float[] { 0, 60, 60 }, Numbers(o));
    }

    [Fact]
    public void PackerPacksFromTheStartProgram()
    {
        string o = PlayRunner.Run("call - Packer.ToFloat 1 0.5\ncall - Packer.ToFloat 1 0 0 1");
        // These match the direct calls below: 8388607 is 4095 + 2047 × 4096, and 63 + (63 << 18)
        // has the first and fourth six-bit fields full.
        Assert.Equal(new float[] { 8388607, 63 + (63 << 18) }, Numbers(o));
    }

    // ---------- the rules the components rest on ----------

    [Fact]
    public void MessageCenterKeepsThreeTablesAndOffRemoveDropListeners()
    {
        // Zero, One and Two share one key but sit in separate tables by arity, so each Emit
        // reaches only the listener that takes as many arguments as it passes.
        var mc = new MessageCenter();
        var heard = new List<string>();
        void Zero() => heard.Add("0");
        void One(object a) => heard.Add("1:" + a);
        void Two(object a, object b) => heard.Add("2:" + a + b);
        void Other() => heard.Add("other");

        // Emitting a key that nobody listens to must not throw.
        mc.Emit("k");
        mc.On("k", Zero);
        mc.On("k", One);
        mc.On("k", Two);
        mc.Emit("k");
        mc.Emit("k", "x");
        mc.Emit("k", "x", "y");
        Assert.Equal(new[] { "0", "1:x", "2:xy" }, heard);

        heard.Clear();
        mc.On("k", Other);
        // Calling Off a second time for the same listener, or for a key that was never registered,
        // is harmless.
        mc.Off("k", Zero);
        mc.Off("k", Zero);
        mc.Off("missing", One);
        mc.Emit("k");
        mc.Emit("k", "x");
        Assert.Equal(new[] { "other", "1:x" }, heard);

        heard.Clear();
        // Remove clears the key for all three arities, yet the key can be registered again
        // afterwards.
        mc.Remove("k");
        mc.Emit("k");
        mc.Emit("k", "x");
        mc.Emit("k", "x", "y");
        mc.On("k", Zero);
        mc.Emit("k");
        Assert.Equal(new[] { "0" }, heard);

        heard.Clear();
        mc.On("j", One);
        // ClearAll drops every key, including one used only by a one-argument listener.
        mc.ClearAll();
        mc.Emit("k");
        mc.Emit("j", "x");
        Assert.Empty(heard);
    }

    [Fact]
    public void TimerLoopsForeverAtZeroAndStopsAfterTargetLoop()
    {
        string o = PlayRunner.Run(@"add Loop GameObject
call Loop GameObject.SetActive false
add Loop BhvTimer
" + Beeper("Loop", 0.1f) + @"set Loop BhvTimer.targetTime 0.5
set Loop BhvTimer.OnTimeEvents Loop AudioSource.Play
call Loop GameObject.SetActive true
" + Beeper("Three", 0.3f) + @"add Three BhvTimer
call Three BhvTimer.StartTimer 0.4 3
set Three BhvTimer.OnTimeEvents Three AudioSource.Play
" + Beeper("Once", 0.2f) + @"add Once BhvTimer
call Once BhvTimer.StartTimer 0.3
set Once BhvTimer.OnTimeEvents Once AudioSource.Play
wait 2.75
call Loop BhvTimer.isRunning
call Three BhvTimer.isRunning
call Once BhvTimer.isRunning");
        // Over the 2.75 s wait, Loop has a 0.5 s target and no loop count, so it fires at 0.5,
        // 1.0, 1.5, 2.0 and 2.5: five times. Three, started with 0.4 and 3, fires at 0.4, 0.8 and
        // 1.2 and then stops. Once fires at 0.3 only.
        Assert.Equal(5, Count(o, "volume 0.1\n"));
        Assert.Equal(3, Count(o, "volume 0.3\n"));
        Assert.Equal(1, Count(o, "volume 0.2\n"));
        // isRunning is True only for the endless Loop.
        Assert.Contains("True\nFalse\nFalse\n", o);
    }

    [Fact]
    public void TextTimerFormatsSecondsMinutesAndMilliseconds()
    {
        string o = PlayRunner.Run(@"call - UITextTimer.ParseTimeStamp 3725.5 sec
call - UITextTimer.ParseTimeStamp 3725.5 min
call - UITextTimer.ParseTimeStamp 3725.5 ms
call - UITextTimer.ParseTimeStamp 0.25 ms
call - UITextTimer.ParseTimeStamp 90000 sec
call - UITextTimer.ParseTimeStamp 61 other");
        // Worked example: 3725.5 s is 1 h 2 min 5 s with 500 ms left, so sec gives 01:02:05, min
        // gives 01:02 and ms gives 01:02:05:500. 90000 s is 25 h and shows as 01.
        string[] shown = Regex.Matches(o, "^\"(.*)\"$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
        // Hours wrap at 24; an unknown unit formats like sec.
        Assert.Equal(new[] { "01:02:05", "01:02", "01:02:05:500", "00:00:00:250", "01:00:00", "00:01:01" }, shown);
    }

    [Fact]
    public void PackerClampsEachFieldAndNeverCarries()
    {
        // Two 12-bit fields: 1 maps to 4095 and 0.5 to 2047, so the result is 4095 + 2047 × 4096 =
        // 8388607.
        Assert.Equal(8388607f, Packer.ToFloat(1f, 0.5f));
        // The values 2 and -1 clamp to 1 and 0, so an over-range field never spills into its
        // neighbour.
        Assert.Equal(Packer.ToFloat(1f, 0f), Packer.ToFloat(2f, -1f));
        Assert.Equal(4095f, Packer.ToFloat(1f, 0f));
        // Three 8-bit fields, lowest first, give 255, then 255 << 8 = 65280, and with all three
        // full 16777215.
        Assert.Equal(255f, Packer.ToFloat(1f, 0f, 0f));
        Assert.Equal(65280f, Packer.ToFloat(0f, 1f, 0f));
        Assert.Equal(16777215f, Packer.ToFloat(1f, 1f, 1f));
        // Four 6-bit fields clamped to 63 fill the same 24 bits, 16777215, which is below 2^24 and
        // so still exact in a float.
        Assert.Equal(16777215f, Packer.ToFloat(5f, 5f, 5f, 5f));
        // -3 clamps to 0, and 1 fills the second field, giving 63 × 64.
        Assert.Equal(63f * 64, Packer.ToFloat(-3f, 1f, 0f, 0f));
        // The Vector4 overload clamps the same way, so (7, -7, 1, 0) packs like (1, 0, 1, 0).
        Assert.Equal(Packer.ToFloat(1f, 0f, 1f, 0f), Packer.ToFloat(new Vector4(7f, -7f, 1f, 0f)));
    }
}
