/*
 * Switches this GameObject's Image to sprites[index] and resizes it to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// 帧图切换器
/// 主要作用：通过索引直接切换到组件上的图片
/// 使用方式：将组件挂载到Image 或 Shadow 上 同时指定sprite数组
/// </summary>
[AddComponentMenu("UI/Behavior/FrameIndex")]
public class UIFrameIndex : MonoBehaviour
{
    public Sprite[] sprites;

    bool afterAwake = false;
    [SerializeField] int _index;

    public int index
    {
        set
        {
            // Clamped to 0..sprites.Length-1, e.g. with 4 sprites, 9 becomes 3.
            if (value > sprites.Length - 1)
            {
                value = sprites.Length - 1;
            }

            if (value < 0)
            {
                value = 0;
            }

            UpdateFromIndex(value);
            _index = value;
        }
        get { return _index; }
    }

    void Awake()
    {
        afterAwake = true;
    }

    private void UpdateFromIndex(int value)
    {
        var img = GetComponent<Image>();
        // A null entry, or a set made before Awake, only records _index and leaves the Image as it
        // is.
        if (sprites[value] && afterAwake)
        {
            img.sprite = sprites[value];
            img.SetNativeSize();
        }
    }
}
