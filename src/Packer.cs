/*
 * Packs two to four values in 0..1 into one integer stored in a float. Each overload uses 24 bits
 * in total, which a float holds exactly.
 */
using UnityEngine;

public static class Packer
{
    /// 全ての要素は正規化されています。
    public static float ToFloat(float x, float y, float z, float w)
    {
        x = x < 0f ? 0f : (1f < x ? 1f : x);
        y = y < 0f ? 0f : (1f < y ? 1f : y);
        z = z < 0f ? 0f : (1f < z ? 1f : z);
        w = w < 0f ? 0f : (1f < w ? 1f : w);

        // Each value becomes 6 bits, so x=1, w=1 and the rest 0 gives 63 + (63 << 18) = 16515135.
        return (Mathf.FloorToInt(w * 63) << 18) + (Mathf.FloorToInt(z * 63) << 12) + (Mathf.FloorToInt(y * 63) << 6) + Mathf.FloorToInt(x * 63);
    }

    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0f ? 0f : (1f < x ? 1f : x);
        y = y < 0f ? 0f : (1f < y ? 1f : y);
        z = z < 0f ? 0f : (1f < z ? 1f : z);

        // Three 8-bit channels, 0 to 255 each.
        return (Mathf.FloorToInt(z * 255) << 16) + (Mathf.FloorToInt(y * 255) << 8) + Mathf.FloorToInt(x * 255);
    }

    public static float ToFloat(float x, float y)
    {
        x = x < 0f ? 0f : (1f < x ? 1f : x);
        y = y < 0f ? 0f : (1f < y ? 1f : y);

        // Two 12-bit values, 0 to 4095 each.
        return (Mathf.FloorToInt(y * 4095) << 12) + Mathf.FloorToInt(x * 4095);
    }
}
