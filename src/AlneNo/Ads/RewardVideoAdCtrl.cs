/*
 * Lets a scene object play a rewarded video and be told through SendMessage when the reward is
 * verified. It records offer, start and completion analytics under adTag, requests an ad on Start
 * if none is loaded, and subscribes to OpenAdManager's events only while enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Analytics;

namespace AlneNo.Ads
{
    [AddComponentMenu("NativeAd/RewardVideoAd")]
    public class RewardVideoAdCtrl : MonoBehaviour
    {
        public string adTag = "default";

        private bool closeAd = false;

        private bool hasPlayOnceAd = false;

        private void Awake()
        {
            AnalyticsEvent.AdOffer(true, null, adTag);
        }

        void Start()
        {
            if (closeAd) return;
            if (!OpenAdManager.Instance.isRewardVideoAdLoaded)
            {
                OpenAdManager.Instance.LoadRewardAd();
            }
        }

        void OnEnable()
        {
            if (closeAd) return;
            // Every enabled controller subscribes, but only the one whose PlayAd started the ad
            // takes its reward. Disabling the controller detaches it.
            OpenAdManager.Instance.OnVideoReward += _OnVideoReward;
            OpenAdManager.Instance.OnVideoComplete += _OnVideoCompleted;
        }

        void OnDisable()
        {
            if (closeAd) return;
            OpenAdManager.Instance.OnVideoReward -= _OnVideoReward;
            OpenAdManager.Instance.OnVideoComplete -= _OnVideoCompleted;
        }

        void _OnVideoCompleted()
        {
        }
        void _OnVideoReward()
        {
            // hasPlayOnceAd is set only by PlayAd and cleared here, so one play yields at most one
            // finish message.
            if (!hasPlayOnceAd) return;
            hasPlayOnceAd = false;
            AnalyticsEvent.AdComplete(true, null, adTag);

            // Unity calls OnRewardVideoAdFinish(true) on every component of this GameObject and by
            // default logs an error if none defines it.
            gameObject.SendMessage("OnRewardVideoAdFinish", true);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void PlayAd()
        {
            AnalyticsEvent.AdStart(true, null, adTag);
            hasPlayOnceAd = true;
            OpenAdManager.Instance.ShowRewardAd();
        }
    }
}
