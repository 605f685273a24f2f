/*
 * Runs a coin-toss animation once on Start and reports the result. The coin scales in and spins,
 * then two child pieces slide away along z. Finally the object destroys itself and emits
 * OnThrowCoin with 0 for up and 1 otherwise.
 */
using DG.Tweening;
using UnityEngine;
using TelbeNex;

/// <summary>
/// 抛硬币
/// </summary>
public class ThrowCoin : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Throw();
    }

    void Throw()
    {
        var isUp = Random.Range(0f, 1f) > 0.5;

        // At level 2 or below the result is always up.
        if(GameData.Instance.level <= 2)
        {
            isUp = true;
        }
        AudioManager.Instance.Play("coin_rotate");
        transform.DOScale(new Vector3(3, 3, 3), 0.5f).From(new Vector3(0, 0, 0)).SetEase(Ease.InOutBack).onComplete = () =>
        {
            // FastBeyond360 makes the coin turn the full 2160 degrees, or 2340 when not up,
            // instead of taking the shortest path.
            transform.DORotate(new Vector3(0, 0, 360f * 6 + (isUp ? 0 : 180)), 1.1f, RotateMode.FastBeyond360).SetEase(Ease.OutCirc).onComplete = () =>
                    {
                        transform.GetChild(0).transform.DOMoveZ(isUp ? -15 : 15, 0.5f).SetEase(Ease.InOutBack).SetDelay(0.5f);
                        //上下锯条碰幕动画同步
                        transform.GetChild(1).transform.DOMoveZ(isUp ? -15 : 15, 0.5f).SetEase(Ease.InOutBack).SetDelay(0.5f).onComplete = () =>
                        {
                                Destroy(gameObject);

                                MessageCenter.Instance.Emit("OnThrowCoin", isUp ? 0 : 1);
                        };
                    };
        };
    }

    // Update is called once per frame
    void Update()
    {
    }
}
