/*
 * Fills a player or opponent info bar each time OnGameStart is broadcast while the bar is enabled.
 * UID 0 takes level, name, win count and a flag from the device culture; any other UID shows the
 * enemy level from GameManager, a random player name and a random flag. Every widget is optional
 * and skipped when not assigned.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TelbeNex;

public class MUserInfoBar : MonoBehaviour
{
    //0=玩家, 1=敌人
    public int UID;

    public Text userName;
    public Text levelText;
    public Text battleCountText;
    public UIAtlasFrame achIcon;
    public UIAtlasFrame flagIcon;
    private void OnEnable()
    {
        MessageCenter.Instance.On("OnGameStart", OnGameStart);
    }

    private void OnDisable()
    {
        MessageCenter.Instance.Off("OnGameStart", OnGameStart);
    }

    void OnGameStart()
    {
        UpdateInfo();
    }

    string GetCountryName()
	{
        // The flag frame is looked up by the lower-cased installed UI culture name, such as
        // "en-us".
        return CultureInfo.InstalledUICulture.Name.ToLower();
    }

    void UpdateInfo()
    {
        int level = GameData.Instance.level;
        string name = GameData.Instance.userName;
        if (UID == 0)
        {
            if (achIcon)
                achIcon.index = level;
            if(levelText)
                levelText.text = "LV." + level;
            if(userName)
                userName.text = name;
            if (flagIcon)
                flagIcon.frameName = GetCountryName();
            if(battleCountText)
                battleCountText.text = "x" + GameData.Instance.winCount;
        }
        else
        {
            int enemyLv = GameManager.Instance.enemyLevel;
            if (enemyLv < 0)
            {
                // A negative enemy level is shown and used as 0.
                enemyLv = 0;
            }
            if (achIcon)
                achIcon.index = enemyLv;
            if(levelText)
                levelText.text = "LV." + enemyLv;
            if(userName)
                userName.text = "Player" + UnityEngine.Random.Range(10000, 9999999);
            if (flagIcon)
                flagIcon.SetRandomFrameName();
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
