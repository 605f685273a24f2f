// Stand-in for the ad SDK's FullScreenVideoAd: a show plays the video at once, start to close.
using System;

namespace ByteDance.Union
{
    public sealed class FullScreenVideoAd
    {
        private readonly AdSlot slot;
        private IFullScreenVideoAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;

        internal FullScreenVideoAd(AdSlot slot)
        {
            this.slot = slot;
        }

        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
            downloadListener = listener;
        }

        /// <summary>
        /// Fires show, complete and close within this call; the real SDK plays the video first and
        /// allows skipping.
        /// </summary>
        public void ShowFullScreenVideoAd()
        {
            Console.WriteLine("[ad] show full-screen video " + slot.CodeId);
            IFullScreenVideoAdInteractionListener listener = interactionListener;
            listener?.OnAdShow();
            Console.WriteLine("[ad] full-screen video complete");
            listener?.OnVideoComplete();
            Console.WriteLine("[ad] full-screen video closed");
            listener?.OnAdClose();
        }
    }
}
