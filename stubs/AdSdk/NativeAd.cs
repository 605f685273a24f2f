// Stand-in for the ad SDK's NativeAd: the C# handle of a loaded native ad (the game shows it through the Java side).
namespace ByteDance.Union
{
    public sealed class NativeAd
    {
        private readonly AdSlot slot;

        internal NativeAd(AdSlot slot)
        {
            this.slot = slot;
        }

        public override string ToString()
        {
            return "NativeAd(" + slot.NativeAdType + " " + slot.CodeId + ")";
        }
    }
}
