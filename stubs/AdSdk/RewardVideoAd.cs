// Stand-in for the ad SDK's RewardVideoAd: a show plays at once and grants the slot's reward once the ad server verifies it.
using System;

namespace ByteDance.Union
{
    public sealed class RewardVideoAd
    {
        /// <summary>The ad server's answer to the reward check; a run sets it false to play a view
        /// the server does not verify.</summary>
        public static bool rewardVerified = true;

        private readonly AdSlot slot;
        private IRewardAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;

        internal RewardVideoAd(AdSlot slot)
        {
            this.slot = slot;
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
            downloadListener = listener;
        }

        public void ShowRewardVideoAd()
        {
            Console.WriteLine("[ad] show reward video " + slot.CodeId);
            IRewardAdInteractionListener listener = interactionListener;
            listener?.OnAdShow();
            Console.WriteLine("[ad] reward video complete");
            listener?.OnVideoComplete();
            Console.WriteLine("[ad] reward " + slot.RewardAmount + " " + slot.RewardName);
            listener?.OnRewardVerify(rewardVerified, slot.RewardAmount, slot.RewardName);
            Console.WriteLine("[ad] reward video closed");
            listener?.OnAdClose();
        }
    }
}
