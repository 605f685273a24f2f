/*
 * Runs the end-of-match result screen. Init sets the title for a win or loss, builds one ball icon
 * per ball, credits and saves the coin reward, and updates the streak and win-rate displays. Start
 * then tweens each ball icon in turn. On a win, each finished tween adds one experience point and
 * calls OnCheckPlayerLevelUp, which raises at most one level per screen. Start walks the children
 * of ballPanel, so it relies on Init having already cloned the balls.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MUIGameResult : MonoBehaviour
{
    [Header("=====  标题控制 =====")]
    public UIColorIndex[]   titleColorIndexArr;
    public UIFrameIndex[]   titleFrameIndexArr;
    public Animation        titleAnim;

    [Header("=====  等级控制 =====")]
    public GameObject       levelPanel;
    public UIAmountBar      levelAmountBar;
    public Text             levelText;
    public GameObject       levelupStateBar;
    public UIAtlasFrame     achIconFrame;
    public GameObject       achLight;

    [Header("=====  赢球输球数 =====")]
    public UISwitchChild    ballCountTextIndex;
    public GameObject       ballPanel;

    [Header("=====  战斗评价 =====")]
    public UIRollNumber     textStreakRollNumber;
    public UIFrameIndex     arrowStreak;
    public UIRollNumber     textRateRollNumber;
    public UIFrameIndex     arrowRate;

    [Header("=====  控制金钱奖励 =====")]
    public GameObject       rewardPanel;
    public GameObject       winPrizePanel;
    public UIRollNumber     winPrizeNumber;

    /// <summary>
    /// Counts finished ball tweens modulo 5 to pick the sound suffix; OnCheckPlayerLevelUp compares
    /// it with _delayGetBallCountMax.
    /// </summary>
    private int _delayGetBallCount          = 0;
    private int _delayGetBallCountMax       = 0;
    private bool isGameWin                  = true;
    /// <summary>
    /// Once true, later balls still add to levelExp in Start, but the bar and level are no longer
    /// updated.
    /// </summary>
    private bool isLevelUpFinish            = false;

    /// <summary>
    /// Static, so these keep the previous result screen's values for the arrow comparison; they
    /// start at zero.
    /// </summary>
    private static int _last_win_streak;
    private static float _last_win_rate;

    public GameObject bonusFreeGift;

    void Awake()
    {
        // Hidden at zero scale so CheckFreeGiftShow can grow it from nothing.
        if (bonusFreeGift)
        {
            bonusFreeGift.gameObject.SetActive(false);
            bonusFreeGift.transform.localScale = Vector3.zero;
        }
    }

    public void Init(bool isWin, int ballCount)
    {
        isGameWin = isWin;

        for (int i = 0; i < titleColorIndexArr.Length; i++)
            titleColorIndexArr[i].index = isWin ? 1 : 0;

        for (int i = 0; i < titleFrameIndexArr.Length; i++)
            titleFrameIndexArr[i].index = isWin ? 1 : 0;

        titleAnim.Play();

        ballCountTextIndex.index = isWin ? 1 : 0;
        Transform ballTransform = ballPanel.transform.GetChild(0);
        // The ball frame index runs opposite to the title: 0 on a win, 1 on a loss.
        ballTransform.GetComponent<UIFrameIndex>().index = isWin ? 0 : 1;

        // 生成额外的球
        for (int i = 1; i < ballCount; i++)
        {
            // The first child serves as the template and counts as one ball, so ballCount 3 adds
            // two clones for three icons; a count of 1 or less adds none.
            Transform newObj = Instantiate(ballTransform);
            newObj.SetParent(ballPanel.transform);
            newObj.GetComponent<UIFrameIndex>().index = isWin ? 0 : 1;
        }
        // With no balls the template is hidden and level-up checks are switched off at once.
        if (ballCount == 0)
        {
            ballTransform.gameObject.SetActive(false);
            isLevelUpFinish = true;
        }

        // 起始化等级条
        levelAmountBar.curCount = GameData.Instance.levelExp;
        levelAmountBar.maxCount = GameConfig.GetLevelUpNeedCount();

        // 初始化等级
        levelText.text = "Lv." + GameData.Instance.level;
        achIconFrame.index = GameData.Instance.level;
        achLight.gameObject.SetActive(false);
        achIconFrame.GetComponent<Coffee.UIExtensions.UIShiny>().enabled = false;

        // 初始化金钱奖励
        int rewardCoins = GameConfig.GetBattleRewardCoin(isGameWin, GameManager.Instance.enemyLevel, GameData.Instance.level, ballCount);
        winPrizeNumber.targetValue = rewardCoins;
        GameData.Instance.coins += rewardCoins;
        GameData.Instance.SaveGameData();

        // 初始化动画
        for (int i=0; i < rewardPanel.transform.childCount; i++)
        {
            // Each child is placed at x=100 (even index) or x=-100 (odd index) and slides to 0, so
            // neighbouring rows come in from opposite sides.
            rewardPanel.transform.GetChild(i).transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.InOutBack).From(i%2==0 ? 100 : -100, true);
        }

        // 更新战斗数据
        OnBattleDataUpdate();

        // Invoked by method name after 0.5 s, so a rename must keep this string in step.
        Invoke("CheckFreeGiftShow", 0.5f);
    }

    void Start()
    {
        int ballIndex = 0;
        _delayGetBallCount = 0;
        foreach (Transform child in ballPanel.transform)
        {
            ballIndex++;
            // The delay is index*0.2+0.5 s, so the third ball starts growing at 1.1 s.
            child.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(ballIndex * 0.2f + 0.5f).SetEase(Ease.InOutBack).From(Vector3.zero, true).onComplete = () =>
            {
                if (isGameWin)
                {
                    // The suffix cycles 0 to 4, giving a rising sound over five balls before it
                    // repeats.
                    AudioManager.Instance.Play("point_up" + _delayGetBallCount);
                    _delayGetBallCount = (_delayGetBallCount + 1) % 5;

                    GameData.Instance.levelExp += 1;
                    OnCheckPlayerLevelUp();
                }
            };
        }
        // Holds the number of children in ballPanel, including a hidden template.
        _delayGetBallCountMax = ballIndex;
    }

    void CheckFreeGiftShow()
    {
        // Both timestamps are in milliseconds, which is why the configured seconds are multiplied
        // by 1000; the gift stays hidden while the wait period is still running.
        if (GameData.Instance.GetTimeStamp() - 
            GameData.Instance.freeGiftTimeStamp < (GameConfig.FreeGiftTimeSecond * 1000))
            return;
        
        bonusFreeGift.gameObject.SetActive(true);
        bonusFreeGift.transform.DOScale(new Vector3(1, 1, 1), 0.5f).From(Vector3.zero, true).SetEase(Ease.InOutBack);
    }

    /// <summary>
    /// Looks up the new level's reward by its string key. A value containing "scene:" or "board:"
    /// has that prefix removed and the rest parsed as an id, so "scene:3" opens an unlock-scene tip
    /// for 3. A missing key, a value that fails to parse or any other value shows nothing.
    /// </summary>
    void LevelUpUnlock(int level)
    {
        var itemsDict = GameConfig.LevelUpReward;

        if (!itemsDict.ContainsKey(level.ToString()))
            return;

        string value = itemsDict[level.ToString()];

        if (value.Contains("scene:"))
        {
            string sceneIdStr = value.Trim().Replace("scene:","");
            int sceneId = 0;
            if (int.TryParse(sceneIdStr, out sceneId))
            {
                UIManager.Instance.CreateWindow<MUITipsUnlock>().
                    Init(MUITipsUnlock.TipsType.UnlockScene, sceneId);
            }
        }
        else if (value.Contains("board:"))
        {
            string boardIdStr = value.Trim().Replace("board:", "");
            int boardId = 0;
            if (int.TryParse(boardIdStr, out boardId))
            {
                UIManager.Instance.CreateWindow<MUITipsUnlock>().
                    Init(MUITipsUnlock.TipsType.UnlockBoard, boardId);
            }
        }
    }

    /// <summary>
    /// The caller has already added the point. When the threshold is reached, experience resets to
    /// 0 with no carry-over, and the level is saved and unlocks are shown before the visual
    /// feedback. Setting isLevelUpFinish stops further levels on this screen.
    /// </summary>
    void OnCheckPlayerLevelUp()
    {
        if (isLevelUpFinish)
            return;

        levelAmountBar.curCount = GameData.Instance.levelExp;
        if (GameData.Instance.levelExp >= GameConfig.GetLevelUpNeedCount())
        {
            GameData.Instance.levelExp = 0;
            GameData.Instance.level++;

            LevelUpUnlock(GameData.Instance.level);

            GameData.Instance.SaveGameData();

            levelText.text = "Lv." + GameData.Instance.level.ToString();
            achIconFrame.index = GameData.Instance.level;

            levelupStateBar.gameObject.SetActive(true);
            achLight.gameObject.SetActive(true);

            AudioManager.Instance.Play("levelup");

            for (int i = 0; i < levelPanel.transform.childCount; i++)
                levelPanel.transform.GetChild(i).transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 10);

            achIconFrame.transform.DOPunchRotation(new Vector3(0, 0, 30), 0.5f, 10);
            achIconFrame.GetComponent<Coffee.UIExtensions.UIShiny>().enabled = true;

            isLevelUpFinish = true;
        }
        else
        {
            // Below the threshold the bar only gets a short punch.
            levelAmountBar.transform.DOPunchPosition(new Vector3(0, 2, 0), 0.1f, 10);
            levelAmountBar.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.1f, 10);
        }

        // Ends further checks once the tween counter reaches the ball count.
        if (_delayGetBallCount >= _delayGetBallCountMax)
            isLevelUpFinish = true;
    }

    /// <summary>
    /// "shop" opens the shop and hides the gift badge. "close" and "home" both play the pop-out
    /// first, then reset the game, passing true only for "close".
    /// </summary>
    public void OnButtonDown(string type)
    {
        switch (type)
        {
            case "shop":
                UIManager.Instance.CreateWindow<MUIGameShop>();
                bonusFreeGift.gameObject.SetActive(false);
                break;
            case "close":
            case "home":
                GetComponent<UIPopAnimate>().PopEnd(()=>
                {
                    GameManager.Instance.ResetGame(type == "close");
                });
                break;
        }
    }

    void OnBattleDataUpdate()
    {
        float wins = GameData.Instance.winCount;
        float fights = GameData.Instance.playCount;
        // This is float division, so a playCount of zero gives NaN or infinity rather than an
        // exception.
        float rate = wins / fights;
        int streak = GameData.Instance.winStreak;

        textStreakRollNumber.targetValue = streak;
        textRateRollNumber.targetValue = rate;

        // An arrow appears only when the value changed: index 2 for a drop, 1 for a rise. For
        // example, a last rate of 0.5 and a new rate of 0.6 shows index 1.
        arrowRate.gameObject.SetActive(_last_win_rate != rate);
        arrowRate.index = _last_win_rate > rate ? 2 : 1;

        arrowStreak.gameObject.SetActive(_last_win_streak != streak);
        arrowStreak.index = _last_win_streak > streak ? 2 : 1;

        _last_win_streak = streak;
        _last_win_rate = rate;
    }
}
