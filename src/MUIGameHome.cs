/*
 * Home screen that shows the player's level, name and tip badges, and routes button presses. The
 * tip badges on the button group are recomputed whenever the parent's child count changes. Each
 * button type either opens a window, saves the name, or starts the game after the closing
 * animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MUIGameHome : MonoBehaviour
{
    public GameObject   buttonGroup;
    public UIAtlasFrame achIcon;
    public UIRollNumber achLevelRoller;
    public UIRollNumber goldRoller;
    public InputField   inputField;
    /// <summary>
    /// -1 never equals a child count, so the first Update always runs the badge check.
    /// </summary>
    private int         _ui_panel_count = -1;
    void Start()
    {
        UpdateGameData();
    }

    private void UpdateGameData()
    {
        achIcon.index = GameData.Instance.level;
        achLevelRoller.targetValue = GameData.Instance.level;
        inputField.text = GameData.Instance.userName;
    }

    private void CheckButtonGroupTips()
    {
        for (int i=0; i<buttonGroup.transform.childCount; ++i)
        {
            Transform tf = buttonGroup.transform.GetChild(i);
            bool isActive = false;
            string key = tf.name;
            switch (key)
            {
                case "shop":
                    // The shop badge shows when a gashapon is affordable or the free gift wait has
                    // passed. The wait in seconds is multiplied by 1000 before it is compared with
                    // the timestamp difference.
                    if (GameData.Instance.coins >= GameConfig.GashaponPrice)
                    {
                        isActive = true;
                    }
                    else if ((GameData.Instance.GetTimeStamp() - GameData.Instance.freeGiftTimeStamp) >= GameConfig.FreeGiftTimeSecond * 1000)
                    {
                        isActive = true;
                    }
                    break;
                case "skin":
                    isActive = GameData.Instance.hasNewSkin;
                    break;
                // no_ads and any unlisted names keep isActive false, so their badges fade out.
                case "no_ads":
                    break;
                default:
                    break;

            }

            Transform tips = tf.Find("Tips");
            if (tips)
            {
                // Activation is set only after the 0.3 second fade finishes.
                tips.GetComponent<Image>().DOFade((isActive ? 1 : 0), 0.3f).onComplete += delegate ()
                {
                    tips.gameObject.SetActive(isActive);
                };
            }
        }
    }

    void Update()
    {
        // Adding or removing a sibling under the same parent changes the count and refreshes the
        // badges.
        if(_ui_panel_count != transform.parent.childCount)
        {
            _ui_panel_count = transform.parent.childCount;
            CheckButtonGroupTips();
        }
    }

    public void OnButtonDown(string type)
    {
        AudioManager.Instance.Play("btn_click");
        if (type == "rank")
        {
            
        }
        else if(type == "shop")
        {
            UIManager.Instance.CreateWindow<MUIGameShop>();
        }
        else if (type == "skin")
        {
            UIManager.Instance.CreateWindow<MUIHomeSkin>();
        }else if(type == "no_ads")
        {
        }
        else if (type == "close")
        {
        }
        else if (type == "mod_name")
        {
            GameData.Instance.userName = inputField.text;
            GameData.Instance.SaveGameData();
        }
        else if (type == "start")
        {
            // The name is copied here but, unlike mod_name, not saved with SaveGameData. The game
            // starts only after the pop-out animation ends.
            GameData.Instance.userName = inputField.text;
            GetComponent<UIPopAnimate>().PopEnd(delegate ()
            {
                GameManager.Instance.StartGame();
            });
        }else if(type == "settings")
        {
            UIManager.Instance.CreateWindow<MPopSetting>();
        }
    }
}
