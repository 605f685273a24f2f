/*
 * Pushes the coin total into the rolling counter only when it changes, so a starting total of 0
 * sets no target.
 */
using DG.Tweening;
using UnityEngine;

public class MCoinBar : MonoBehaviour
{
    public UIRollNumber   rollNumber;

    private int _old_coin;

    void Update()
    {
        if (_old_coin != GameData.Instance.coins)
        {
            _old_coin = GameData.Instance.coins;
            if (rollNumber)
            {
                rollNumber.targetValue = _old_coin;
            }
        }
    }
}
