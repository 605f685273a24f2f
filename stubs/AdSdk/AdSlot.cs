// Stand-in for the ad SDK's AdSlot, its Builder, AdSlotType and AdOrientation: what an ad request asks for.
namespace ByteDance.Union
{
    public enum AdSlotType
    {
        Banner,
        InteractionAd,
    }

    public enum AdOrientation
    {
        Horizontal,
        Vertical,
    }

    public sealed class AdSlot
    {
        internal string CodeId;
        internal bool SupportDeepLink;
        internal int ImageWidth;
        internal int ImageHeight;
        internal AdSlotType NativeAdType;
        internal int AdCount = 1;
        internal string RewardName;
        internal int RewardAmount;
        internal string UserID;
        internal string MediaExtra;
        internal AdOrientation Orientation;

        private AdSlot()
        {
        }

        public sealed class Builder
        {
            private readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId) { slot.CodeId = codeId; return this; }
            public Builder SetSupportDeepLink(bool support) { slot.SupportDeepLink = support; return this; }
            public Builder SetImageAcceptedSize(int width, int height) { slot.ImageWidth = width; slot.ImageHeight = height; return this; }
            public Builder SetNativeAdType(AdSlotType type) { slot.NativeAdType = type; return this; }
            public Builder SetAdCount(int count) { slot.AdCount = count; return this; }
            public Builder SetRewardName(string name) { slot.RewardName = name; return this; }
            public Builder SetRewardAmount(int amount) { slot.RewardAmount = amount; return this; }
            public Builder SetUserID(string userId) { slot.UserID = userId; return this; }
            public Builder SetMediaExtra(string extra) { slot.MediaExtra = extra; return this; }
            public Builder SetOrientation(AdOrientation orientation) { slot.Orientation = orientation; return this; }

            public AdSlot Build()
            {
                AdSlot built = (AdSlot)slot.MemberwiseClone();
                return built;
            }
        }
    }
}
