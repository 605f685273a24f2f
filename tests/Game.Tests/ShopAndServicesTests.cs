// Jobs 10-13, 17, 18 and 34 (shop, free capsule, skin gallery, ads, audio, vibration, coin bar) and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static PlayRunner;

public class ShopAndServicesTests
{
    const string Shop = "UI/MUIGameShop(Clone)";

    static string UnlockAllSkins() =>
        string.Concat(Enumerable.Range(1, GameConfig.SKIN_MAX - 1).Select(i => "call - GameData.UnlockSkin " + i + "\n"));

    [Fact]
    public void ShopSellsCapsuleFor500CoinsRevealsNewSkinThenRefundsDuplicate()
    {
        string output = PlayRunner.Run(
            "click shop\nwait 1\nclick buy\n" +
            "call GameManager GameManager.GetGold\nclick buy\nwait 4\n" +
            "call - GameData.selectSkin\ncall - GameData.IsSkinUnlock 2\ncall - GameData.coins\nshow\n" +
            "click close\nwait 1\n" + UnlockAllSkins() +
            "click buy\nwait 4\ncall - GameData.coins\nshow UI/MUIGetSkin(Clone)/refund/coins\nshow UI/MUIGetSkin(Clone)/title");

        // Without coins only the error sound plays; with 1000 the draw costs 500.
        Assert.Matches("btn_error[\\s\\S]*btn_buy", output);
        Assert.Equal(2, Count(output, "[audio] btn_buy"));
        // The first draw (skin 2, one star) is new: unlocked, selected, rarity from the language table.
        Assert.Contains("\n2\nTrue\n500\n", output);
        Assert.Contains("title  \"NEW BALL!\"", output);
        Assert.Contains("rare  \"Normal\"", output);
        Assert.Contains("ballSkin  BhvTextureIndex=2", output);
        // The second draw is a duplicate: 500 paid, a one-star refund of 100 coins back, no title.
        Assert.Contains("[audio] reward_coin", output);
        Assert.Contains("\n100\nUI/MUIGetSkin(Clone)/refund/coins", output);
        Assert.Contains("text = \"100\"", output);
        Assert.Contains("text = \"\"", output);
    }

    [Fact]
    public void FreeCapsuleWaitsForTimerThenRewardedAdGrantsSkin()
    {
        long now = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
        long longAgo = now - 100000;
        string output = PlayRunner.Run(
            "click shop\nwait 1\n" +
            $"call {Shop}/adButton UISwitchChild.index\ncall {Shop}/adButton/wait Text.text\nclick ads\n" +
            $"set - GameData.freeGiftTimeStamp {longAgo}\nwait 90\n" +
            $"call {Shop}/adButton UISwitchChild.index\nclick ads\nwait 4\n" +
            $"call {Shop}/adButton UISwitchChild.index\ncall - GameData.selectSkin\nshow");

        // Waiting (1) with a countdown and no button to press, then ready (0) once the free-gift period has passed.
        Assert.Matches("\n1\n\"00:01:2\\d\"\nno active Button \\(interactable\\) named ads\n0\n", output);
        // The reward verify grants a capsule through RewardVideoAdCtrl -> MUIGameShop, and the wait starts again.
        Assert.Matches("\\[ad\\] reward 3[\\s\\S]*gashapon_collide", output);
        Assert.Contains("[analytics] AdComplete", output);
        Assert.Contains("\n1\n2\n", output);
        Assert.Contains("MUIGetSkin(Clone)", output);
        Assert.Matches("adButton  UISwitchChild=1\n      wait  \"00:01:2\\d\"", output);

        // After a month away the capsule is ready; only the controller that played the ad takes its reward.
        long monthAgo = now - 30L * 24 * 3600 * 1000;
        string ready = $"set - GameData.freeGiftTimeStamp {monthAgo}\nclick shop\nwait 1\ncall {Shop}/adButton UISwitchChild.index\nclick ads\nwait 4\n";
        string twoControllers = PlayRunner.Run("add Other RewardVideoAdCtrl\n" + ready);
        Assert.Contains("StoreOpened Soft {name: MUIGameShop(Clone)}\n0\n", twoControllers);
        Assert.Equal(1, Count(twoControllers, "[analytics] AdComplete"));
        Assert.DoesNotContain("[error]", twoControllers);
        // A view the ad server does not verify grants nothing.
        string unverified = PlayRunner.Run("set - RewardVideoAd.rewardVerified false\n" + ready);
        Assert.Contains("verify:False", unverified);
        Assert.DoesNotContain("gashapon", unverified);
    }

    [Fact]
    public void SkinGalleryOpensOnSelectedPageAndSelectsOnlyUnlockedSkins()
    {
        string output = PlayRunner.Run(
            "call - GameData.UnlockSkin 5\ncall - GameData.UnlockSkin 23\nclick skin\nwait 1\n" +
            "call - GameData.selectSkin\ncall UI/MUIHomeSkin(Clone)/pages UIPageView.page\nshow\n" +
            "click 5\ncall - GameData.selectSkin\n" +
            "call UI/MUIHomeSkin(Clone) MUIHomeSkin.OnCellBallSelected 7\ncall - GameData.selectSkin\nclick 7");

        // Six pages of ten; skin 23 is selected, so the gallery opens on page 2.
        Assert.Contains("\n23\n2\n", output);
        Assert.Equal(6, Count(output, "collection  \"Collection - "));
        Assert.Contains("collection  \"Collection - 2/10\"", output);
        Assert.Contains("23  UIAtlasFrame=\"ball_23\" [button]", output);
        // Unlocked skin 5 is selected; locked skin 7 is not, and has no cell to click.
        Assert.Contains("\n5\n5\nno active Button (interactable) named 7", output);
    }

    [Fact]
    public void AdsManagerShowsFullScreenBannerInterstitialAndDisposes()
    {
        string output = PlayRunner.Run(
            "call - OpenAdManager.ShowRewardAd\ncall - OpenAdManager.HideNativeBannerAd\n" +
            "call - OpenAdManager.ShowFullScreenVideoAd\n" +
            "call - OpenAdManager.ShowNativeBannerAd\ncall - OpenAdManager.HideNativeBannerAd\n" +
            "call - OpenAdManager.LoadNativeIntersititialAd\ncall - OpenAdManager.ShowNativeIntersititialAd\n" +
            "call - OpenAdManager.DisposeAds\ncall - OpenAdManager.isBannerAdLoaded\ncall - OpenAdManager.isRewardVideoAdLoaded\n" +
            "call - OpenAdManager.ShowNativeBannerAd\ncall - OpenAdManager.ShowFullScreenVideoAd");

        // A reward with nobody listening and a hide before any show pass quietly.
        Assert.DoesNotContain("[exception]", output);
        Assert.Contains("[ad] no banner to destroy", output);
        Assert.Equal(1, Count(output, "[ad] show full-screen video"));
        Assert.Equal(1, Count(output, "[ad] native banner shown"));
        // Hiding destroys the banner and loads the next one.
        Assert.Contains("[ad] banner destroyed", output);
        Assert.Equal(3, Count(output, "[ad] load native Banner"));
        // The interstitial loads into its own slot and is not the banner.
        Assert.Contains("[ad] native interstitial shown (InteractionAd", output);
        // After dispose nothing is loaded and the shows are refused.
        Assert.Contains("\nFalse\nFalse\n", output);
        Assert.Equal(2, Count(output.Substring(output.IndexOf("\nFalse\nFalse\n")), "[error]"));
    }

    [Fact]
    public void AudioManagerPlaysMusicEffectsDelaysAndHonoursSwitches()
    {
        string output = PlayRunner.Run(
            "wait 1\ncall - AudioManager.PlayBGM home 0.6\ncall - AudioManager.PlayBGM level 0.3\n" +
            "call - AudioManager.Play hit 0.5\ncall - AudioManager.DelayPlay 1 late\nwait 0.5\ncall - AudioManager.canPlaySound\nwait 0.6\n" +
            "call - AudioManager.SetMusicOpen false\ncall - AudioManager.SetMusicOpen true\n" +
            "call - AudioManager.SetSoundOpen false\ncall - AudioManager.Play muted\ncall - AudioManager.DelayPlay 0.1 muted\nwait 0.5\n" +
            "call - AudioManager.StopBGM");

        // The home track from launch is not restarted; a new track is.
        Assert.Equal(1, Count(output, "[audio] play home"));
        Assert.Contains("[audio] play level volume 0.3 loop", output);
        Assert.Contains("[audio] hit volume 0.5", output);
        // The delayed effect sounds after its delay, not before.
        Assert.Matches("\nTrue\n[\\s\\S]*\\[audio\\] late volume 1", output);
        Assert.Matches("pause level[\\s\\S]*unpause level", output);
        Assert.DoesNotContain("muted", output);
        Assert.Contains("[audio] stop level", output);
        // A new track started during a fade-out keeps playing.
        string refade = PlayRunner.Run("wait 1\ncall - AudioManager.StopBGM true 1\ncall - AudioManager.PlayBGM level 0.3\nwait 1.5");
        Assert.Contains("[audio] play level", refade);
        Assert.DoesNotContain("[audio] stop", refade);
    }

    [Fact]
    public void VibrationBuzzesOnlyWhileSwitchedOnAndKeepsTheSwitch()
    {
        string data = PlayRunner.NewDataDir();
        string on = PlayRunner.Run(
            "call - VibrationController.Impact\ncall - VibrationController.Haptic LightImpact\n" +
            "call - VibrationController.SetVibrate false\ncall - VibrationController.Impact\ncall - VibrationController.Haptic LightImpact", data);
        string next = PlayRunner.Run("call - VibrationController.canVibrate\ncall - VibrationController.Impact", data);

        Assert.Equal(2, Count(on, "[vibrate]"));
        Assert.Contains("False", next);
        Assert.DoesNotContain("[vibrate]", next);
    }

    [Fact]
    public void CoinBarRollsToTheNewBalance()
    {
        string output = PlayRunner.Run(
            "call GameManager GameManager.GetGold\nwait 0.25\ncall UI/MUIGameHome/gold Text.text\nwait 0.5\n" +
            "call UI/MUIGameHome/gold Text.text\nclick start\nwait 3\nshow");

        int midway = int.Parse(Regex.Match(output, "\n\"(\\d+)\"\n\"1000\"\n").Groups[1].Value);
        Assert.InRange(midway, 1, 999);
        Assert.Contains("coinBar\n      coins  \"1000\"", output);
    }

    [Fact]
    public void FullScreenSkipCounterShowsEveryThirdUseProbCall()
    {
        string count = "call - OpenAdManager.waitShowFullScreenCount\n";
        string probe = "call - OpenAdManager.ShowFullScreenVideoAd true\n" + count;
        string output = PlayRunner.Run(
            string.Concat(Enumerable.Repeat(probe, 6)) +
            "call - OpenAdManager.ShowFullScreenVideoAd false\n" + count +
            "call - OpenAdManager.ShowFullScreenVideoAd false\n" + count +
            "call - OpenAdManager.ShowFullScreenVideoAd\n" + count);

        // S is a shown ad, numbers the counter after each call.
        string seen = string.Join(" ", output.Split('\n')
            .Where(l => Regex.IsMatch(l, "^\\d+$") || l.StartsWith("[ad] show full-screen"))
            .Select(l => l.StartsWith("[ad]") ? "S" : l));
        Assert.Equal("1 0 S 2 1 0 S 2 S 2 S 2 S 2", seen);
    }

    [Fact]
    public void SkinDropListKeepsToRolledCapAndAlwaysOffersLockedSkins()
    {
        UnityEngine.Random.InitState(7);
        GameData data = GameData.Instance;
        bool[] saved = data.skins;
        data.skins = new bool[128];
        data.skins[1] = true; // owned, rate 1
        var caps = new Dictionary<int, int>();
        int ownedOffered = 0, rolls = 2000;
        try
        {
            for (int r = 0; r < rolls; r++)
            {
                List<int> drop = GameConfig.GetSkinDropList();
                int cap = drop.Max(GameConfig.GetBallRate);
                caps[cap] = caps.GetValueOrDefault(cap) + 1;
                ownedOffered += drop.Contains(1) ? 1 : 0;
                // Every locked skin at or below the cap is in, nothing above it, never skin 0.
                var locked = Enumerable.Range(2, GameConfig.SKIN_MAX - 2).Where(i => GameConfig.GetBallRate(i) <= cap);
                Assert.Equal(locked, drop.Where(i => i != 1).OrderBy(i => i));
            }
        }
        finally
        {
            data.skins = saved;
        }
        // Caps 1..5 with 30/20/20/20/10 %; an owned skin only about half the time.
        double[] share = { 0.3, 0.2, 0.2, 0.2, 0.1 };
        for (int cap = 1; cap <= 5; cap++)
        {
            Assert.InRange(caps.GetValueOrDefault(cap) / (double)rolls, share[cap - 1] - 0.04, share[cap - 1] + 0.04);
        }
        Assert.InRange(ownedOffered / (double)rolls, 0.45, 0.55);
    }

    [Fact]
    public void LevelUpNeedCountFollowsLevelBands()
    {
        var need = new Dictionary<int, int>
        {
            { 1, 3 }, { 3, 3 }, { 4, 5 }, { 5, 5 }, { 6, 6 }, { 10, 6 }, { 11, 7 }, { 15, 7 },
            { 16, 8 }, { 20, 8 }, { 21, 9 }, { 25, 9 }, { 26, 10 }, { 60, 10 },
        };
        foreach (var (level, count) in need)
        {
            Assert.Equal(count, GameConfig.GetLevelUpNeedCount(level));
        }
    }
}
