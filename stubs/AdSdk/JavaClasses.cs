// Stand-in for the Java classes the ad code reaches through the Android bridge: UnityPlayer, the activity, NativeAdManager, the native ad list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union.Java
{
    // "com.unity3d.player.UnityPlayer": its static currentActivity.
    public static class UnityPlayer
    {
        public static AndroidJavaObject currentActivity = AndroidJavaObject.Wrap(new UnityActivity());
    }

    // The game's Android activity.
    public sealed class UnityActivity
    {
        public override string ToString()
        {
            return "UnityPlayerActivity";
        }
    }

    // A java.util.List as the SDK hands it to OnNativeAdLoad.
    public sealed class JavaList
    {
        private readonly List<JavaNativeAd> items;

        public JavaList(List<JavaNativeAd> items)
        {
            this.items = items;
        }

        public int size()
        {
            return items.Count;
        }

        public JavaNativeAd get(int index)
        {
            return items[index];
        }
    }

    // The Java-side native ad object, one item of that list.
    public sealed class JavaNativeAd
    {
        private readonly AdSlot slot;

        internal JavaNativeAd(AdSlot slot)
        {
            this.slot = slot;
        }

        public override string ToString()
        {
            return slot.NativeAdType + " " + slot.CodeId;
        }
    }

    // "com.bytedance.android.NativeAdManager": shows native ads on the activity.
    public sealed class NativeAdManager
    {
        private static AndroidJavaObject manager;
        private JavaNativeAd banner;

        public static AndroidJavaObject getNativeAdManager()
        {
            if (manager == null)
            {
                manager = AndroidJavaObject.Wrap(new NativeAdManager());
            }
            return manager;
        }

        public void showNativeBannerAd(UnityActivity activity, JavaNativeAd ad)
        {
            banner = ad;
            Console.WriteLine("[ad] native banner shown (" + ad + ") on " + activity);
        }

        public void showNativeIntersititialAd(UnityActivity activity, JavaNativeAd ad)
        {
            Console.WriteLine("[ad] native interstitial shown (" + ad + ") on " + activity);
        }

        public void destroyBannerAd()
        {
            if (banner == null)
            {
                Console.WriteLine("[ad] no banner to destroy");
                return;
            }
            Console.WriteLine("[ad] banner destroyed (" + banner + ")");
            banner = null;
        }
    }
}
