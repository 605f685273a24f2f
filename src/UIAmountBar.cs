/*
 * Shows a bar of slots through two UISwitchChild components: maxCount sets how many slots show and
 * how wide the bar is, and curCount sets the highlighted index. Both setters clamp the value and
 * push it to the children only when it changes, so counts set only in the inspector are not
 * applied until a setter runs.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Behavior/AmountBar")]
public class UIAmountBar : MonoBehaviour
{
    [SerializeField] private int _maxCount = 10;
    [SerializeField] private int _curCount = 10;

    public float minWidth = 100;
    public float offsetWidth = 40;

    public int maxCountLimit = 10;//最大数量限制 防止数组越界

    public UISwitchChild amountSwitchChild;
    public UISwitchChild indexSwitchChild;

    public int maxCount
    {
        get { return _maxCount; }
        set
        {
            if (value >= maxCountLimit)
            {
                value = maxCountLimit;
            }

            if (value < 0)
            {
                value = 0;
            }

            if (value != _maxCount)
            {
                _maxCount = value;
                UpdateMaxCountChange(value);
            }
        }
    }

    public int curCount
    {
        get { return _curCount; }
        set
        {
            // Clamped to 0.._maxCount, e.g. with maxCount 4, setting 7 stores 4.
            if (value >= _maxCount)
            {
                value = _maxCount;
            }

            if (value < 0)
            {
                value = 0;
            }

            if (value != _curCount)
            {
                _curCount = value;
                UpdateCurCountChange(value);
            }
        }
    }

    public Vector3 GetChildPosition (int index)
    {
        if (amountSwitchChild == null)
        {
            return Vector3.zero;
        }

        return amountSwitchChild.GetChildPosition(index);
    }

    private void UpdateMaxCountChange (int count)
    {
        amountSwitchChild.index = count;

        var rect = GetComponent<RectTransform>();
        // The width grows linearly: with the defaults and 5 slots, 100 + 40 * 5 = 300.
        rect.sizeDelta = new Vector2(minWidth + offsetWidth * count, rect.sizeDelta.y);
    }

    private void UpdateCurCountChange (int count)
    {
        indexSwitchChild.index = count;
    }

    private void Update()
    {
    }
}
