using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pops a window in when it starts (scales up from zero to its own scale) and out on PopEnd
/// (scales down to zero), after which the window is destroyed and the callback runs.
/// </summary>
public class UIPopAnimate : MonoBehaviour
{
    private const float POP_IN_TIME = 0.3f;
    private const float POP_OUT_TIME = 0.2f;

    private bool _isPoppingOut;

    void Start()
    {
        // A window closed before its first frame skips the pop in.
        if (_isPoppingOut)
        {
            return;
        }
        transform.DOScale(transform.localScale, POP_IN_TIME).SetEase(Ease.OutBack).From(Vector3.zero, true);
    }

    public void PopEnd()
    {
        PopEnd(null);
    }

    /// <summary>
    /// The callback runs once the window is shrunk and its Destroy is issued (the object goes at
    /// the end of that frame). A second call while popping out is ignored, callback included.
    /// </summary>
    public void PopEnd(System.Action callback)
    {
        if (_isPoppingOut)
        {
            return;
        }
        _isPoppingOut = true;

        transform.DOScale(Vector3.zero, POP_OUT_TIME).onComplete = () =>
        {
            Destroy(gameObject);
            if (callback != null)
            {
                callback();
            }
        };
    }
}
