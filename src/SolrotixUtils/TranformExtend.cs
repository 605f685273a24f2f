using UnityEngine;

/// <summary>
/// In the global namespace: StaticModelManager calls it without importing SolrotixUtils.
/// </summary>
public static class TranformExtend
{
    /// <summary>
    /// Destroys every child of the transform (the transform itself stays). Destroy takes effect
    /// at the end of the frame, so the children are still counted until then.
    /// </summary>
    public static void DestroyChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
