// Stand-in for Unity's UI components (UnityEngine.UI) and SpriteAtlas: values are kept for the host to show; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// This gives null here when the object carries a plain Transform; in Unity a Graphic
        /// always has its required RectTransform.
        /// </summary>
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// This is empty here; Unity's Image resizes the RectTransform to the sprite's native pixel
        /// size.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn = true;

        /// <summary>A change of value invokes onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        public Direction direction;
        public RectTransform fillRect;
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> sprites = new List<Sprite>();

        /// <summary>Not Unity API: an atlas of placeholder sprites.</summary>
        public SpriteAtlas(params Sprite[] sprites)
        {
            this.sprites.AddRange(sprites);
        }

        public int spriteCount => sprites.Count;

        /// <summary>A copy of the sprite of that name, or null.</summary>
        public Sprite GetSprite(string name)
        {
            Sprite s = sprites.Find(x => x.name == name);
            return s == null ? null : new Sprite(s.name);
        }

        /// <summary>Fills the array with copies named "...(Clone)"; answers how many.</summary>
        public int GetSprites(Sprite[] result)
        {
            int n = Math.Min(result.Length, sprites.Count);
            for (int i = 0; i < n; i++)
            {
                result[i] = new Sprite(sprites[i].name + "(Clone)");
            }
            return n;
        }
    }
}
