/*
 * Loads and shows rewarded video, full-screen video, and native banner and interstitial ads
 * through the ByteDance.Union SDK. Each Load method builds an AdSlot and passes it, with a private
 * listener, to the shared AdNative. The listener callbacks later store the loaded ad in a field
 * here, and the is...Loaded properties test those fields for null. Show methods log and return
 * when nothing is loaded; the video paths drop the used ad and request the next one, while the
 * native paths hand the stored Java objects to a Java NativeAdManager reached through JNI.
 * Rewarded-video completion and reward reach game code through the public UnityAction fields.
 */
using ByteDance.Union;
using SolrotixUtils;
using UnityEngine;
using UnityEngine.Events;

namespace AlneNo.Ads
{
    public sealed class OpenAdManager : SingletonMonoBehaviour<OpenAdManager>
    {
        private AdNative adNative;
        /// <summary>
        /// Created on first use by whichever Load call comes first, then reused for every later
        /// request of every ad kind.
        /// </summary>
        private AdNative AdNative 
        {
            get {
                if(adNative == null)
                {
                    adNative = SDK.CreateAdNative();
                }
                return adNative;
            }
        }

        //激励视频广告ID
        private const string REWARD_AD_ID = "YOUR_REWARD_AD_ID";
        //原生横幅广告ID
        private const string BANNER_AD_ID = "YOUR_BANNER_AD_ID";
        //原生插页广告ID
        private const string INTERSITITIAL_ID = "YOUR_INTERSTITIAL_AD_ID";
        //全屏视频广告
        private const string FULLSCREEN_ID = "YOUR_FULLSCREEN_AD_ID";
        
        //激励视频广告
        private RewardVideoAd rewardAd;
        //全屏视频广告
        private FullScreenVideoAd fullScreenVideoAd;
        //原生横幅广告 非全屏
        private NativeAd bannerAd;
        //原生插页广告 非全屏
        private NativeAd intersititialAd;
        
        //原生横幅广告 横屏展示时 需要使用 NativeAdManager/showNativeBannerAd()
        private AndroidJavaObject mBannerAd;
        //原生插页广告 横屏展示时 需要使用  NativeAdManager/showNativeIntersititialAd()
        private AndroidJavaObject mIntersititialAd;
        //因为原生广告竖屏下展示有问题 所以对原生广告又做了jar的兼容
        private AndroidJavaObject mNativeAdManager;
        /// <summary>
        /// Current Unity Android activity, fetched in GetNativeAdManager just before
        /// mNativeAdManager is set, so it is non-null whenever mNativeAdManager is; each Java show
        /// call passes it along.
        /// </summary>
        private AndroidJavaObject activity;

        /// <summary>
        /// Banner and interstitial flags test the Java objects taken from the load callback's list,
        /// not the NativeAd fields; all four flags turn true only inside listener callbacks, never
        /// when a Load method returns.
        /// </summary>
        public bool isBannerAdLoaded => this.mBannerAd != null;
        public bool isIntersititialAdLoaded => this.mIntersititialAd != null;
        public bool isFullScreenAdLoaded => this.fullScreenVideoAd != null;
        public bool isRewardVideoAdLoaded => this.rewardAd != null;

        /// <summary>
        /// Callers attach with += and detach with -=. A completion or reward with no subscriber
        /// raises nothing.
        /// </summary>
        public UnityAction OnVideoComplete;
        public UnityAction OnVideoStart;
        public UnityAction OnVideoReward;

        public UnityAction OnFullscreenStart;
        public UnityAction OnFullscreenEnd;

        /// <summary>
        /// Skip counter for CheckCanSkipFullscreen; it starts at the maximum and is refilled from
        /// waitShowFullScreenCountMax after each allowed show.
        /// </summary>
        private int waitShowFullScreenCount = 2;
        private int waitShowFullScreenCountMax = 2;

        /// <summary>
        /// Last status text; every callback and every failed precondition overwrites it.
        /// </summary>
        private string debugText = "";

        /// <summary>
        /// The interstitial is not preloaded here, so LoadNativeIntersititialAd must run before
        /// ShowNativeIntersititialAd can find an ad.
        /// </summary>
        public void InitWithPreload()
        {
            this.LoadRewardAd();
            this.LoadNativeBannerAd();
            this.LoadFullScreenVideoAd();
        }
        
        public void LoadNativeBannerAd()
        {
            // A stored banner blocks a new request; HideNativeBannerAd clears it first so its
            // reload goes through.
            if (mBannerAd != null)
            {
                Debug.LogError("广告已经加载");
                debugText = "广告已经加载";
                return;
            }
            /**
             * SetImageAccepted（600,257）是竖幅广告
             * SetImageAccepted（600,90）是横幅广告
             */
            AdSlot slot = new AdSlot.Builder()
                .SetCodeId(BANNER_AD_ID)
                .SetSupportDeepLink(true)
                .SetImageAcceptedSize(600, 90)
                .SetNativeAdType(AdSlotType.Banner)
                .SetAdCount(1)
                .Build();
            // Passing true makes NativeAdListener.OnNativeAdLoad put the result into mBannerAd.
            AdNative.LoadNativeAd(slot, new NativeAdListener(this, true));
        }

        public void LoadNativeIntersititialAd()
        {
            if (mIntersititialAd != null)
            {
                Debug.LogError("广告已经加载");
                debugText = "广告已经加载";
                return;
            }
            /**
             * SetImageAccepted（600,257）是竖幅广告
             * SetImageAccepted（600,90）是横幅广告
             */
            AdSlot slot = new AdSlot.Builder()
                .SetCodeId(INTERSITITIAL_ID)
                .SetSupportDeepLink(true)
                .SetImageAcceptedSize(600, 257)
                .SetNativeAdType(AdSlotType.InteractionAd)
                .SetAdCount(1)
                .Build();
            // Passing false routes the result into mIntersititialAd instead.
            AdNative.LoadNativeAd(slot, new NativeAdListener(this, false));
        }

        /// <summary> 
        /// 激励视频广告
        /// </summary>
        public void LoadRewardAd()
        {
            // rewardAd is cleared only in RewardAdInteractionListener.OnVideoComplete or
            // DisposeAds, so until then repeated calls return here without a request.
            if (rewardAd != null)
            {
                Debug.LogError("广告已经加载");
                debugText = "广告已经加载";
                return;
            }
            //激励视频位置
            AdSlot slot = new AdSlot.Builder()
                .SetCodeId(REWARD_AD_ID)
                .SetSupportDeepLink(true)
                .SetImageAcceptedSize(1080, 1920)
                .SetRewardName("金币") //奖励的名称
                .SetRewardAmount(3)    //奖励的数量
                .SetUserID("user123")  //该参数暂时无效没用
                .SetMediaExtra("media_extra") //扩展参数
                .SetOrientation(AdOrientation.Horizontal) //必填参数，期望视频的播放方向：AdOrientation.Horizontal 横向，AdOrientation.Vertical 纵向
                .Build();

            // The listener attaches the interaction and download listeners to the loaded ad and
            // then stores it in rewardAd.
            AdNative.LoadRewardVideoAd(slot, new RewardVideoAdListener(this));
        }

        /// <summary>
        /// 播放激励视频广告
        /// </summary>
        public void ShowRewardAd()
        {
            if (rewardAd == null)
            {
                Debug.LogError("请先加载广告");
                debugText = "请先加载广告";
                return;
            }
            // Completion then clears rewardAd and requests the next ad; closing early leaves
            // rewardAd set, so the next call shows the same stored object.
            rewardAd.ShowRewardVideoAd();
        }

        /// <summary>
        /// 全屏广告
        /// </summary>
        public void LoadFullScreenVideoAd()
        {
            // There is no already-loaded check here, unlike the other Load methods, so each call
            // sends a new request and the latest load callback replaces fullScreenVideoAd.
            AdSlot slot = new AdSlot.Builder()
                .SetCodeId(FULLSCREEN_ID)
                .SetSupportDeepLink(true)
                .SetImageAcceptedSize(1080, 1920)
                .SetOrientation(AdOrientation.Horizontal)
                .Build();
            AdNative.LoadFullScreenVideoAd(slot, new FullScreenVideoAdListener(this));
        }

        /// <summary>
        /// True means skip the ad. Without useProb this always returns false. With useProb the
        /// counter runs down to zero, then one show is allowed and the counter is reset to the
        /// maximum.
        /// </summary>
        private bool CheckCanSkipFullscreen(bool useProb)
        {
            // With the maximum of 2 and useProb true: the first call moves 2 to 1 and skips, the
            // second moves 1 to 0 and skips, the third finds 0, refills to 2 and shows, so one
            // call in three shows an ad.
            if (useProb)
            {
                //判定概率减免全屏广告费用
                //当前序列能不播放就不能播放
                //循环累计计算(同类)
                if (waitShowFullScreenCount > 0)
                {
                    waitShowFullScreenCount--;
                    return true;
                }
                else
                {
                    waitShowFullScreenCount = waitShowFullScreenCountMax;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 播放全屏视频广告
        /// </summary>
        public void ShowFullScreenVideoAd(bool useProb = false)
        {
            // A call with no argument binds to the parameterless overload below, not to this one,
            // so the counter only moves when a bool is passed explicitly.
            if (CheckCanSkipFullscreen(useProb)) return;

            ShowFullScreenVideoAd();
        }
        public void ShowFullScreenVideoAd()
        {
            if (fullScreenVideoAd == null)
            {
                Debug.LogError("请先加载广告");
                debugText = "请先加载广告";
                return;
            }
            fullScreenVideoAd.ShowFullScreenVideoAd();
            // Dropping the reference makes isFullScreenAdLoaded false right after showing, and the
            // request below prepares the next ad; FullScreenAdInteractionListener.OnVideoComplete
            // sends one more request when the video finishes.
            fullScreenVideoAd = null;
            LoadFullScreenVideoAd(); 
        }

        /// <summary>
        /// 原生横幅广告
        /// </summary>
        public void ShowNativeBannerAd()
        {
            if (mBannerAd == null)
            {
                Debug.LogError("请先加载广告");
                debugText = "请先加载广告";
                return;
            }
            // Fetching the manager also sets activity, which the call below needs.
            if (mNativeAdManager == null)
            {
                mNativeAdManager = GetNativeAdManager();
            }
            // Invokes the Java method by name through JNI with the activity and the Java ad
            // object, so the name must match the Java class.
            mNativeAdManager.Call("showNativeBannerAd", activity, mBannerAd);
        }

        /// <summary>
        /// 原生插页广告
        /// </summary>
        public void ShowNativeIntersititialAd()
        {
            if (mIntersititialAd == null)
            {
                Debug.LogError("请先加载广告");
                debugText = "请先加载广告";
                return;
            }
            if (mNativeAdManager == null)
            {
                mNativeAdManager = GetNativeAdManager();
            }
            mNativeAdManager.Call("showNativeIntersititialAd", activity, mIntersititialAd);
        }

        /// <summary>
        /// Looks up UnityPlayer.currentActivity and the Java NativeAdManager through static JNI
        /// calls once and caches both; later calls return the cached manager without touching
        /// activity.
        /// </summary>
        private AndroidJavaObject GetNativeAdManager()
        {
            if (mNativeAdManager != null)
            {
                return mNativeAdManager;
            }
            if(activity == null)
            {
                AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            }
            AndroidJavaClass mAndroidJavaClass = new AndroidJavaClass("com.bytedance.android.NativeAdManager");
            mNativeAdManager = mAndroidJavaClass.CallStatic<AndroidJavaObject>("getNativeAdManager");
            return mNativeAdManager;
        }

        public void HideNativeBannerAd()
        {
            if (mBannerAd != null)
            {
                // Asks the Java manager to remove the banner, then drops the reference so
                // isBannerAdLoaded reads false and LoadNativeBannerAd is not blocked.
                GetNativeAdManager().Call("destroyBannerAd");
                mBannerAd = null;
            }
            // Runs even when no banner was stored, so hiding always ends with a new banner request
            // sent.
            LoadNativeBannerAd();
        }

        /// <summary>
        /// 释放广告资源
        /// </summary>
        public void DisposeAds()
        {
            // Only the C# references are cleared and nothing is called on the SDK or Java objects;
            // all four loaded flags then read false, and the next Load call of each kind sends a
            // new request.
            if (rewardAd != null)
            {
                rewardAd = null;
            }
            if (fullScreenVideoAd != null)
            {
                fullScreenVideoAd = null;
            }
            if (mBannerAd != null)
            {
                mBannerAd = null;
            }
            if(mIntersititialAd != null)
            {
                mIntersititialAd = null;
            }
        }

        /// <summary>
        /// 激励视频广告监听器
        /// </summary>
        private sealed class RewardVideoAdListener : IRewardVideoAdListener
        {
            private OpenAdManager adManager;
            public RewardVideoAdListener(OpenAdManager adm)
            {
                this.adManager = adm;
            }
            /// <summary>
            /// A failed load leaves rewardAd null, so a later LoadRewardAd call can try again.
            /// </summary>
            public void OnError(int code, string message)
            {
                Debug.LogError("OnRewardError: " + message);
                adManager.debugText = "OnRewardError: " + message;
            }

            /// <summary>
            /// The interaction listener, which handles completion and reward, is attached before
            /// the ad is stored, so isRewardVideoAdLoaded only turns true for an ad that already
            /// has its listeners.
            /// </summary>
            public void OnRewardVideoAdLoad(RewardVideoAd ad)
            {
                Debug.Log("OnRewardVideoAdLoad");
                adManager.debugText = "OnRewardVideoAdLoad";
                ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(this.adManager));
                ad.SetDownloadListener(new AppDownloadListener(this.adManager));

                adManager.rewardAd = ad;
            }

            public void OnRewardVideoCached()
            {
                Debug.Log("OnRewardVideoCached");
                adManager.debugText = "OnRewardVideoCached";
            }
        }

        /// <summary>
        /// 全屏视频广告监听器
        /// </summary>
        private sealed class FullScreenVideoAdListener : IFullScreenVideoAdListener
        {
            private OpenAdManager adManager;
            public FullScreenVideoAdListener(OpenAdManager adm)
            {
                this.adManager = adm;
            }
            public void OnError(int code, string message)
            {
                Debug.LogError("OnFullScreenError: " + message);
                adManager.debugText = "OnFullScreenError: " + message;
            }

            /// <summary>
            /// Same pattern as the rewarded listener; a load that arrives while an older ad is
            /// stored replaces it.
            /// </summary>
            public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
            {
                Debug.Log("OnFullScreenAdLoad");
                adManager.debugText = "OnFullScreenAdLoad";
                ad.SetFullScreenVideoAdInteractionListener(new FullScreenAdInteractionListener(this.adManager));
                ad.SetDownloadListener(new AppDownloadListener(this.adManager));
                adManager.fullScreenVideoAd = ad;
            }

            public void OnFullScreenVideoCached()
            {
                Debug.Log("OnFullScreenVideoCached");
                adManager.debugText = "OnFullScreenVideoCached";
            }
        }

        /// <summary>
        /// 原生插页广告监听器
        /// </summary>
        private sealed class NativeAdInteractionListener : IInteractionAdInteractionListener
        {
            private OpenAdManager adManager;
            public NativeAdInteractionListener(OpenAdManager adm)
            {
                this.adManager = adm;
            }
            public void OnAdShow()
            {
                Debug.Log("NativeAd show");
                adManager.debugText = "NativeAd show";
            }

            public void OnAdClicked()
            {
                Debug.Log("NativeAd click");
                adManager.debugText = "NativeAd click";
            }

            public void OnAdDismiss()
            {
                Debug.Log("NativeAd close");
                adManager.debugText = "NativeAd close";
            }
        }

        /// <summary>
        /// 原生广告监听器
        /// </summary>
        private sealed class NativeAdListener : INativeAdListener
        {
            private OpenAdManager adManager;
            /// <summary>
            /// Set by the Load method that created this listener; it picks which field receives the
            /// first element of the list.
            /// </summary>
            private bool isBanner;
            public NativeAdListener(OpenAdManager adm, bool isBanner)
            {
                this.adManager = adm;
                this.isBanner = isBanner;
            }
            public void OnError(int code, string message)
            {
                Debug.LogError("OnNativeAdError: " + code + "-" + message);
                adManager.debugText = "OnNativeAdError: " + message;
            }

            /// <summary>
            /// list is a Java list from the SDK, read through JNI calls to size and get; only
            /// element 0 is kept, matching the ad count of 1 in the slot.
            /// </summary>
            public void OnNativeAdLoad(AndroidJavaObject list, NativeAd ad)
            {
                // An empty list leaves both fields as they were, so the loaded flags do not
                // change. The ad goes to the field of the kind that was requested.
                if (list.Call<int>("size") > 0)
                {
                    //原生横幅广告 横屏展示时 需要使用 NativeAdManager/showNativeBannerAd()
                    if (isBanner) adManager.mBannerAd = list.Call<AndroidJavaObject>("get", 0);
                    //原生插页广告 横屏展示时 需要使用  NativeAdManager/showNativeIntersititialAd()
                    else adManager.mIntersititialAd = list.Call<AndroidJavaObject>("get", 0);
                }
                Debug.Log("OnNativeAdLoad");
                adManager.debugText = "OnNativeAdLoad";
            }
        }

        /// <summary>
        /// Attached to every full-screen ad when it loads; its callbacks only log, except
        /// OnVideoComplete, which requests the next ad.
        /// </summary>
        private sealed class FullScreenAdInteractionListener : IFullScreenVideoAdInteractionListener
        {
            private OpenAdManager adManager;
            public FullScreenAdInteractionListener(OpenAdManager adm)
            {
                this.adManager = adm;
            }
            public void OnAdShow()
            {
                Debug.Log("fullScreenVideoAd show");
                adManager.debugText = "fullScreenVideoAd show";
            }

            public void OnAdVideoBarClick()
            {
                Debug.Log("fullScreenVideoAd bar click");
                adManager.debugText = "fullScreenVideoAd bar click";
            }

            public void OnAdClose()
            {
                Debug.Log("fullScreenVideoAd close");
                adManager.debugText = "fullScreenVideoAd close";
            }

            public void OnVideoComplete()
            {
                Debug.Log("fullScreenVideoAd complete");
                adManager.debugText = "fullScreenVideoAd complete";
                // This request comes on top of the one ShowFullScreenVideoAd already sent, and
                // whichever load callback arrives last is the ad kept.
                adManager.LoadFullScreenVideoAd();
            }

            public void OnVideoError()
            {
                Debug.Log("fullScreenVideoAd OnVideoError");
                adManager.debugText = "fullScreenVideoAd OnVideoError";
            }

            public void OnSkippedVideo()
            {
                Debug.Log("fullScreenVideoAd OnSkippedVideo");
                adManager.debugText = "fullScreenVideoAd skipped";
            }
        }

        /// <summary>
        /// Handles a rewarded ad after it is shown; completion and reward verification arrive as
        /// separate callbacks, and each raises its own manager event.
        /// </summary>
        private sealed class RewardAdInteractionListener : IRewardAdInteractionListener
        {
            private OpenAdManager adManager;
            public RewardAdInteractionListener(OpenAdManager adm)
            {
                this.adManager = adm;
            }
            public void OnAdShow()
            {
                Debug.Log("rewardVideoAd show");
                adManager.debugText = "rewardVideoAd show";
            }

            public void OnAdVideoBarClick()
            {
                Debug.Log("rewardVideoAd bar click");
                adManager.debugText = "rewardVideoAd bar click";
            }

            public void OnAdClose()
            {
                Debug.Log("rewardVideoAd close");
                adManager.debugText = "rewardVideoAd close";
            }

            public void OnVideoComplete()
            {
                Debug.Log("rewardVideoAd complete");
                adManager.debugText = "rewardVideoAd complete";
                // Cleared before LoadRewardAd, which would otherwise see the old ad and return
                // without a request.
                adManager.rewardAd = null;
                adManager.LoadRewardAd();
                // Raised after the reload request, so a subscriber already sees
                // isRewardVideoAdLoaded as false.
                adManager.OnVideoComplete?.Invoke();
            }

            public void OnVideoError()
            {
                Debug.LogError("rewardVideoAd error");
                adManager.debugText = "rewardVideoAd error";
            }

            /// <summary>
            /// Raises OnVideoReward, for a verified reward only. In RewardVideoAdCtrl only this event
            /// grants the reward, and completion alone grants nothing.
            /// </summary>
            public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
            {
                Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
                //原先结算在OnVideoComplete 为了避免广告播放中途退出等问题
                //需要拿到验证才算
                if (rewardVerify)
                {
                    adManager.OnVideoReward?.Invoke();
                }
            }
        }

        /// <summary>
        /// Shared by rewarded and full-screen ads; it only writes status text, and OnIdle does
        /// nothing.
        /// </summary>
        private sealed class AppDownloadListener : IAppDownloadListener
        {
            private OpenAdManager adManager;
            public AppDownloadListener(OpenAdManager adm)
            {
                this.adManager = adm;
            }
            public void OnIdle()
            {
            }

            public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
            {
                Debug.Log("下载中，点击下载区域暂停");
                adManager.debugText = "下载中，点击下载区域暂停";
            }

            public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
            {
                Debug.Log("下载暂停，点击下载区域继续");
                adManager.debugText = "下载暂停，点击下载区域继续";
            }

            public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
            {
                Debug.LogError("下载失败，点击下载区域重新下载");
                adManager.debugText = "下载失败，点击下载区域重新下载";
            }

            public void OnDownloadFinished(long totalBytes, string fileName, string appName)
            {
                Debug.Log("下载完成，点击下载区域重新下载");
                adManager.debugText = "下载完成，点击下载区域重新下载";
            }

            public void OnInstalled(string fileName, string appName)
            {
                Debug.Log("安装完成，点击下载区域打开");
                adManager.debugText = "安装完成，点击下载区域打开";
            }
        }
    }
}
