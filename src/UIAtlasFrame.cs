/*
 * Shows a sprite from a SpriteAtlas on this GameObject's Image, chosen by name through frameName
 * or by number through index. Setting index clamps it to 0..indexMax, builds a name from the
 * template and assigns frameName, whose setter loads the sprite.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 图集切换器
/// 主要作用：通过name切换图集内置帧图
/// 使用方式：将组件挂载到Image上
/// </summary>

[AddComponentMenu("UI/Behavior/AtlasFrame")]
public class UIAtlasFrame : MonoBehaviour
{
    public SpriteAtlas atlas;  //一个需要播放的图集

    [Tooltip("icon_*  可以获取 icon_1, icon_3 的帧图名和 index")]
    public string atlasNameTemplate = "*";	//模板名  当atlas名字统一时使用
    public Sprite defaultSprite;
    [HideInInspector]
    [Tooltip("索引模式，启用后可以使用模板名称字符来设置 index")]
    public bool indexMode;
    [HideInInspector] public int indexMax = 99999;
    bool afterAwake = false; 
    [HideInInspector] string _frameName = "";
    [HideInInspector]
    private int _index;

    [HideInInspector]
    public int index
    {
        set {
            if (value < 0)
            {
                value = 0;
            }

            if (value > indexMax)
            {
                value = indexMax;
            }

            // _index is written again after frameName because ResetImageSprite sets it to 0 when
            // it falls back to defaultSprite; this way the clamped value wins.
            _index = value;
            frameName = GetNameFromTemplate(value);

            _index = value;
		}
        get { return _index; }
    }

    //公开的属性进行名称匹配
    [HideInInspector]
    public string frameName
    {
        get
        {
            return _frameName;
        }
        set
        {
            ResetImageSprite(value);
            _frameName = value;
        }
    }

	void Awake()
    {
        afterAwake = true;
    }

    string ResetImageSprite(string name)
    {
        Sprite s = atlas.GetSprite(name);
        // A name missing from the atlas shows defaultSprite if one is set, and otherwise clears
        // the Image sprite.
        if (s == null && defaultSprite) {
            s = defaultSprite;
            _index = 0;
        }
        var image = GetComponent<Image>();
        image.sprite = s;
        
        
        if(s && afterAwake)
        {
            image.SetNativeSize();
        }

        return s ? s.name : "";
    }

    //依据模板匹配
    string GetNameFromTemplate(int index)
    {
        // Every * is replaced, e.g. template "icon_*" with index 3 gives "icon_3".
        return atlasNameTemplate.Replace("*", index + "");
    }

    public void SetRandomIndex(int min, int max)
    {
        index = Random.Range(min, max);
	}

    public void SetRandomFrameName()
    {
        int index = Random.Range(0, atlas.spriteCount);

        Sprite[] sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        if (index >= atlas.spriteCount)
        {
            index = atlas.spriteCount - 1;
        }
        // GetSprites returns clones whose names end in (Clone), so the suffix is stripped to get
        // the atlas name.
        frameName = sprites[index].name.Replace("(Clone)", "");
    }
}
