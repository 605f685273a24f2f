/*
 * Sets the colour of this GameObject's Image, or the effect colour of its Shadow, to
 * colors[index], as chosen by type.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// 颜色切换器
/// 主要作用：通过制定的数组切换某个组件的颜色
/// 使用方式：将组件挂载到Image 或 Shadow 上 指定color数组
/// </summary>

[AddComponentMenu("UI/Behavior/ColorIndex")]
public class UIColorIndex : MonoBehaviour
{
    public Color[] colors;
    [SerializeField] int _index;
    public TYPE type;

    public enum TYPE
    {
        Image,
        Shadow,
    }

    public int index
    {
        set
        {
            // Clamped to 0..colors.Length-1 before use, e.g. with 3 colours, 5 becomes 2 and -1
            // becomes 0.
            if (value > colors.Length - 1)
            {
                value = colors.Length - 1;
            }

            if (value < 0)
            {
                value = 0;
            }

            // The colour is applied on every set, even when the index is unchanged.
            UpdateFromIndex(value);
            _index = value;
        }
        get { return _index; }
    }

    private void UpdateFromIndex(int value)
    {
        switch (type)
        {
            case TYPE.Image:
                var img = GetComponent<Image>();
                // A missing Image or Shadow is skipped, but _index is still stored.
                if (img != null)
                {
                    img.color = colors[value];
                }

                break;
            case TYPE.Shadow:
                var shw = GetComponent<Shadow>();
                if (shw != null)
                {
                    shw.effectColor = colors[value];
                }

                break;
            default:
                break;
        }
    }
}
