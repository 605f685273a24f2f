namespace AlneNo.Vibrations
{
    /// <summary>
    /// Kinds of haptic feedback. Handheld.Vibrate has a single pattern, so every kind vibrates the
    /// same way.
    /// </summary>
    public enum HapticTypes
    {
        LightImpact
    }
}
