// Stand-in for the ad SDK's AdNative: a load answers its listener at once with an ad made from the slot.
using System;
using System.Collections.Generic;
using UnityEngine;
using ByteDance.Union.Java;

namespace ByteDance.Union
{
    public sealed class AdNative
    {
        internal AdNative()
        {
        }

        /// <summary>
        /// Each load answers inside the call, never with OnError; the real SDK answers after a
        /// network request, which can fail.
        /// </summary>
        public void LoadNativeAd(AdSlot slot, INativeAdListener listener)
        {
            Console.WriteLine("[ad] load native " + slot.NativeAdType + " " + slot.CodeId + " (" + slot.AdCount + " ad)");
            var items = new List<JavaNativeAd>();
            for (int i = 0; i < slot.AdCount; i++)
            {
                items.Add(new JavaNativeAd(slot));
            }
            listener.OnNativeAdLoad(AndroidJavaObject.Wrap(new JavaList(items)), new NativeAd(slot));
        }

        public void LoadRewardVideoAd(AdSlot slot, IRewardVideoAdListener listener)
        {
            Console.WriteLine("[ad] load reward video " + slot.CodeId);
            listener.OnRewardVideoAdLoad(new RewardVideoAd(slot));
            listener.OnRewardVideoCached();
        }

        public void LoadFullScreenVideoAd(AdSlot slot, IFullScreenVideoAdListener listener)
        {
            Console.WriteLine("[ad] load full-screen video " + slot.CodeId);
            listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd(slot));
            listener.OnFullScreenVideoCached();
        }
    }
}
