/*
 * Plays a short punch-scale on this GameObject each time its Button is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonTween : MonoBehaviour
{
    public enum TweenType
    {
        PunchScale  			//缩放
    }

    private Button button;
    private bool isTween = false;
    public TweenType type = TweenType.PunchScale;

    // Use this for initialization
    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClickTween);
    }

    void OnClickTween()
    {
        // Clicks during a running punch are ignored; the tween's onComplete clears the flag.
        if (isTween)
        {
            return;
        }

        isTween = true;

        Tween tween;
        switch (type)
        {
            case TweenType.PunchScale:
            default:
                // Scale is reset to 1 so that each punch starts from the base size.
                transform.localScale = new Vector3(1, 1, 1);
                tween = transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f);
                break;
        }

        tween.onComplete = () => 
        {
            isTween = false;
        };
    }

    // Update is called once per frame
    void Update()
    {

    }
}
