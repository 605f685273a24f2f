using DG.Tweening;
using UnityEngine;

/// <summary>
/// Horizontal pages: each child of content is one page, pageWidth apart. Showing page n moves
/// content to x = -n * pageWidth.
/// </summary>
public class UIPageView : MonoBehaviour
{
    private const float PAGE_TIME = 0.3f;

    public Transform content;

    /// <summary>
    /// The page shown, 0 being the first child of content.
    /// </summary>
    public int page;

    public float pageWidth = 1080;

    /// <summary>
    /// Clamps page to the pages there are, then slides content to it, or jumps there when
    /// immediately is set.
    /// </summary>
    public void PageTo(int page, bool immediately)
    {
        int lastPage = Mathf.Max(0, content.childCount - 1);
        this.page = Mathf.Clamp(page, 0, lastPage);

        float x = -this.page * pageWidth;
        if (immediately)
        {
            Vector3 position = content.localPosition;
            position.x = x;
            content.localPosition = position;
        }
        else
        {
            content.DOLocalMoveX(x, PAGE_TIME);
        }
    }
}
