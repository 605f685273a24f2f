// Stand-in for the ad SDK's entry point: makes the AdNative that loads ads, and registers the Java class stand-ins.
using System;
using UnityEngine;
using ByteDance.Union.Java;

namespace ByteDance.Union
{
    public static class SDK
    {
        static SDK()
        {
            // The Java side is only reached after a native ad was loaded through CreateAdNative,
            // so registering here puts the classes in place before anyone asks for them.
            AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
            AndroidJavaClass.Register("com.bytedance.android.NativeAdManager", typeof(NativeAdManager));
        }

        public static AdNative CreateAdNative()
        {
            Console.WriteLine("[ad] ad native created");
            return new AdNative();
        }
    }
}
