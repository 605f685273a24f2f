/*
 * Runs one match as a state machine stepped from Update: home screen, camera move to the board, a
 * coin throw that picks the first shooter, alternating shots, a check after each shot, and a
 * result window. The state setter resets stateFirstEnter and stateStayTime on each real change.
 * Each case does its one-time setup on its first frame and times its delays from entry. Shots
 * arrive from the arrow UI through OnArrowDragFinish or from the AI. ResetGame saves and reloads
 * the scene, and a static flag lets the reload skip the menu.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using TelbeNex;
using AlneNo.Ads;
using AlneNo.Vibrations;

public class GameManager : MonoBehaviour{

    /// <summary>
    /// True until the current state's first Update pass uses it; also true at startup for the
    /// initial state.
    /// </summary>
    private bool stateFirstEnter = true;

    [SerializeField] private STATE _state = STATE.GAME_HOME;

    private float stateStayTime = 0;

    public STATE lastState = STATE.GAME_HOME;

    public enum STATE : int {
        GAME_HOME,
        GAME_READY,
        GAME_START,
        PLAYER_TURN,
        PLAYER_WAIT,
        RESULT_CHECK,
        ENEMY_TURN,
        ENEMY_WAIT,
        GAME_OVER
    }

    public STATE state {
        get {
            return this._state;
        }
        set {
            if (this._state != value) {
                this.stateFirstEnter = true;
                this.stateStayTime = 0;
            }

            // lastState is overwritten on every assignment, even one to the same state, so it
            // holds whatever was set before the most recent write.
            this.lastState = this._state;
            this._state = value;
        }
    }

    [SerializeField] private GameObject ballLayer;

    [SerializeField] private GameObject throwCoin;
    
    [SerializeField] private GameObject mainCamera;

    [SerializeField] private GameObject uiGameHome;

    public MUIArrowDraw uiArrowDraw;
    
    public GameObject bannerAd;

    public bool isAiMode = true;

    public int enemyLevel = 1;

    /// <summary>
    /// Static, so it survives scene reloads; loading save data, vibration and ads happens only in
    /// the first Awake of the process.
    /// </summary>
    private static bool firstEnterGameLoad = false;
    
    public static GameManager Instance;

    /// <summary>
    /// Cleared by the next Start, which then destroys the home UI and begins a match directly.
    /// </summary>
    private static bool AutoStartSkipMenu = false;

    void Awake() {
        Instance = this;
        if (!firstEnterGameLoad) {
            firstEnterGameLoad = true;
            GameData.Instance.LoadGameData();
            VibrationController.Instance.Init();
            OpenAdManager.Instance.LoadNativeBannerAd();
            OpenAdManager.Instance.LoadRewardAd();
            OpenAdManager.Instance.LoadFullScreenVideoAd();
        }
    }

    [ContextMenu("获得1000金币")]
    void GetGold() {
        GameData.Instance.coins += 1000;
    }

    [ContextMenu("初始化游戏存档")]
    void InitSaveData() {
        GameData.Instance.Init();
    }

    /// <summary>
    /// Wipes stored prefs, then unlocks boards 0 to 20 and scenes 0 to 5 in memory and saves;
    /// coins, level and skins keep their in-memory values.
    /// </summary>
    [ContextMenu("完整化游戏存档")]
    void FinishSaveData() {
        GameData.Instance.Init();
        for (int i = 0; i < 21; i++) {
            GameData.Instance.UnlockBoard(i);
        }

        for (int i = 0; i < 6; i++) {
            GameData.Instance.UnlockScene(i);
        }
        GameData.Instance.SaveGameData();
    }

    void OnEnable() {
        MessageCenter.Instance.On("OnArrowDragFinish" , this.OnUserShoot);
        MessageCenter.Instance.On("OnThrowCoin" , this.OnThrowCoin);
    }

    void OnDisable() {
        MessageCenter.Instance.Off("OnArrowDragFinish" , this.OnUserShoot);
        MessageCenter.Instance.Off("OnThrowCoin" , this.OnThrowCoin);
    } 

    /// <summary>
    /// A uid of 0 gives the first turn to the player; any other value gives it to the enemy.
    /// </summary>
    void OnThrowCoin(object _uid) {
        if ((int) _uid == 0) {
            state = STATE.PLAYER_TURN;
        }
        else {
            state = STATE.ENEMY_TURN;
        }
    }

    /// <summary>
    /// Shoots for whichever side's turn it is; from any other state the ball is still shot, but the
    /// state stays.
    /// </summary>
    private void OnUserShoot(object _power , object _angle) {
        float power = (float) _power;
        float angle = (float) _angle;

        BallManager.Instance.UnFreezeBall();
        BallManager.Instance.ShootControlBall(angle, power);
        this.uiArrowDraw.gameObject.SetActive(false);
        if (this.state == STATE.PLAYER_TURN) {
            this.state = STATE.PLAYER_WAIT;
        } else if (this.state == STATE.ENEMY_TURN) {
            this.state = STATE.ENEMY_WAIT;
        }
        
    }

    /// <summary>
    /// Called on every frame of ENEMY_TURN once a second has passed; the switch to ENEMY_WAIT stops
    /// further calls.
    /// </summary>
    private void AIDecision() {
        float outAngle = 0 , outPower = 0;
        
        BallManager.Instance.UnFreezeBall();
        
        BallAI.Instance.GetAIResult(out outAngle , out outPower);
        
        BallManager.Instance.ShootControlBall(outAngle , outPower);
        if (this.state == STATE.ENEMY_TURN) {
            this.state = STATE.ENEMY_WAIT;
        }
    }

    void Start() {
        StaticModelManager.Instance.SetBallSkin(GameData.Instance.selectSkin);
        if (AutoStartSkipMenu) {
            AutoStartSkipMenu = false;
            Destroy(this.uiGameHome);
            this.StartGame();
        }
        else {
            AudioManager.Instance.PlayBGM("home" , 0.6f , true , 0.5f);
        }
    }

    public void StartGame() {
        UIManager.Instance.CreateWindow<MUIGameMain>();
        this.uiArrowDraw = UIManager.Instance.CreateWindow<MUIArrowDraw>();
        this.uiArrowDraw.gameObject.SetActive(false);
        this.Invoke(nameof(StartGameDelay) , 1.5f);
    }

    public void StartGameDelay() {
        this.bannerAd.gameObject.SetActive(true);
        int playerLevel = GameData.Instance.level;
        // The int Random.Range excludes 5, so the enemy is 5 below to 4 above the player, floored
        // at 1; player 3 can meet levels 1 to 7.
        this.enemyLevel = playerLevel + UnityEngine.Random.Range(-5 , 5);
        if (this.enemyLevel < 1) {
            this.enemyLevel = 1;
        }

        int levelGap = playerLevel - this.enemyLevel;
        
        // 当关卡小于5 的时候 : 随机难度
        if (playerLevel <= 5) {
            // Example: player level 3 gets an AI level of 0, 1 or 2.
            BallAI.SetBallAI(UnityEngine.Random.Range(0, playerLevel));
        }
        else {
            // Above level 5 the AI level sits around 5: 5 to 9 when the player outranks the enemy,
            // 3 to 6 at equal levels.
            if (levelGap > 0) {
                BallAI.SetBallAI(5 + UnityEngine.Random.Range(0, 5));
            }
            else if(levelGap < 0) {
                BallAI.SetBallAI(5 + UnityEngine.Random.Range(5, 0));
            }
            else {
                BallAI.SetBallAI(5+UnityEngine.Random.Range(-2,2));
            }
        }

        // The analytics level is the index of the last generated map, not the player level.
        int level = MapGenerator.lastGenerateIndex;
        AnalyticsEvent.LevelStart(level, new Dictionary<string, object>() {
            {"ai_level" , BallAI.AILevel},
        });
        MessageCenter.Instance.Emit("OnGameStart");
        this.ChangeCameraToBoard();
    }

    private void ChangeCameraToBoard() {
        Vector3 originPos = new Vector3(0 , 18.32f , -4f);
        Vector3 originAngle = new Vector3(85.2f , 0 , 0);
        AudioManager.Instance.StopBGM(true , 1f);
        // Each tween has two steps: the camera first overshoots to z 2 and 1.5 degrees past its
        // pitch, then settles on the board view.
        this.mainCamera.transform.DOMove(new Vector3(originPos.x, originPos.y, 2f), 1f)
            .SetEase(Ease.InOutSine).onComplete = () => {
            this.mainCamera.transform.DOMove(originPos, 0.6f);
        };
        
        this.mainCamera.transform.DORotate(new Vector3(originAngle.x + 1.5f , 0 , 0), 1f , RotateMode.FastBeyond360)
            .SetEase(Ease.InOutSine).onComplete = () => {
                this.mainCamera.transform.DORotate(originAngle , 0.8f ,RotateMode.Fast)
                    .SetEase(Ease.OutSine).onComplete = () => {
                        // GAME_START is entered only when the settling rotation completes, so the
                        // coin is spawned after the camera arrives.
                        this.state = STATE.GAME_START;
                        AudioManager.Instance.PlayBGM("level" , 0.3f , true , 0.5f);
                        VibrationController.Instance.Impact();
                };
            };


    }

    void ChangeTurn(int UID) {
        AudioManager.Instance.Play(UID == 0 ? "player_turn" : "enemy_turn" , 1f);
        MessageCenter.Instance.Emit("OnGameTurnChange" , UID == 0 ? "YOUR TURN" : "BLUE TURN" , UID);
        // The tutorial opens on the first player turn of a profile; the flag is saved at once so
        // it never opens again.
        if (UID == 0 && GameData.Instance.tutorialFlag == 0) {
            GameData.Instance.tutorialFlag = 1;
            UIManager.Instance.CreateWindow<MUIGameTutorial>();
            GameData.Instance.SaveGameData();
        }
        
    }

    /// <summary>
    /// Updates the play, win and streak counters in memory only; they reach storage on the next
    /// save, such as the one in ResetGame.
    /// </summary>
    void OnGameResult(bool playerWin = true) {
        this.bannerAd.gameObject.SetActive(false);
        AudioManager.Instance.StopBGM(true , 0.3f);
        // The winner's remaining balls go to analytics and to the result window.
        int ballRemain = 0;
        GameData.Instance.playCount++;
        if (playerWin) {
            GameData.Instance.winCount++;
            GameData.Instance.winStreak++;
            ballRemain = BallManager.Instance.GetBallCount(0);
            int level = MapGenerator.lastGenerateIndex;
            AnalyticsEvent.LevelComplete(level, new Dictionary<string, object> {
                {"ball", ballRemain}
            });
            BhvQuickMsgCenter.Emit("GameFinish" , "");
            AudioManager.Instance.Play("round_win" , 1f);
        }
        else {
            GameData.Instance.winStreak = 0;
            ballRemain = BallManager.Instance.GetBallCount(1);
            int level = MapGenerator.lastGenerateIndex;
            AnalyticsEvent.LevelFail(level , new  Dictionary<string , object>() {
                {"ball" , ballRemain}
            });
            AudioManager.Instance.Play("round_lose" , 1f);
        }

        MUIGameResult ui = UIManager.Instance.CreateWindow<MUIGameResult>();
        ui.Init(playerWin , ballRemain);
        
    }

    void Update()
    {
        // Stay time grows in every state and is zeroed by the setter, so each wait below is
        // measured from entering the current state.
        this.stateStayTime += Time.deltaTime;
        switch (state) {
            case STATE.GAME_READY:
                if (this.stateFirstEnter) {
                    this.stateFirstEnter = false;
                }
                break;

            case STATE.GAME_START: {
                if (this.stateFirstEnter) {
                    this.stateFirstEnter = false;
                    // Spawned once; the match stays in this state until OnThrowCoin picks a turn.
                    GameObject obj = Instantiate(this.throwCoin);
                    obj.transform.position = new Vector3(0 , 2, 0);
                }
                break;
            }

            case STATE.PLAYER_TURN: {
                if (this.stateFirstEnter) {
                    this.stateFirstEnter = false;
                    // Freezes the balls before selecting the shooter, then places the arrow at the
                    // chosen ball and shows it for aiming.
                    BallManager.Instance.FreezeBall();
                    GameObject ball = BallManager.Instance.SelectControlBall(0);
                    this.uiArrowDraw.SetArrowStartPosition(ball.transform.position);
                    this.uiArrowDraw.gameObject.SetActive(true);
                    this.ChangeTurn(0);
                }

                // If the enemy has no balls left during the player's turn, go straight to the
                // result check without waiting for a shot.
                if (this.stateStayTime >= 0.3f && BallManager.Instance.IsBallEmpty(1)) {
                    this.state = STATE.RESULT_CHECK;
                }
                break;
            }

            case STATE.PLAYER_WAIT: {
                // The 0.3 s minimum means a shot is never judged in the frames right after it is
                // fired.
                if (this.stateStayTime >= 0.3f && BallManager.Instance.IsAllBallSleep()) {
                    this.state = STATE.RESULT_CHECK;
                }
                break;
            }

            case STATE.RESULT_CHECK: {
                // Runs once, 0.2 s in. After a player shot, the dropped enemy balls count toward
                // the kill bonus. With none, 0.8 s is added, so the 1.2 s decision below comes
                // about 0.4 s in rather than 1.2 s. Drop results are cleared after either side's
                // shot.
                if (this.stateStayTime >= 0.2F && this.stateFirstEnter) {
                    this.stateFirstEnter = false;
                    if (this.lastState == STATE.PLAYER_WAIT) {
                        BallManager.Instance.GetLastDropBallResult(0);
                        int killCountEnemy = BallManager.Instance.GetLastDropBallResult(1);
                        if (killCountEnemy >= 1) {
                            MessageCenter.Instance.Emit("OnGameKillBonus" , killCountEnemy, 0);
                        }
                        else {
                            this.stateStayTime += 0.8f;
                        }
                        
                    }
                    BallManager.Instance.ClearLastDropBallResult();
                }
                // Side 0 with no balls loses and side 1 with no balls wins. If both are empty, the
                // side that just shot wins; otherwise the turn passes to the other side.
                if (this.stateStayTime >= 1.2f) {
                    bool empty0 = BallManager.Instance.IsBallEmpty(0);
                    bool empty1 = BallManager.Instance.IsBallEmpty(1);
                    if (empty0 && !empty1) {
                        this.state = STATE.GAME_OVER;
                        this.OnGameResult(false);
                    }
                    else if (empty1 && !empty0) {
                        this.state = STATE.GAME_OVER;
                        this.OnGameResult(true);
                    }
                    else if (empty0 && empty1) {
                        // Read before the state change, which overwrites lastState.
                        this.OnGameResult(this.lastState == STATE.PLAYER_WAIT);
                        this.state = STATE.GAME_OVER;
                    }
                    else {
                        if (this.lastState == STATE.PLAYER_WAIT) {
                            this.state = STATE.ENEMY_TURN;
                        } else if (this.lastState == STATE.ENEMY_WAIT) {
                            this.state = STATE.PLAYER_TURN;
                        }
                    }
                }
                break;
            }

            case STATE.ENEMY_TURN: {
                // In AI mode the arrow UI stays hidden for the enemy; otherwise the enemy is aimed
                // by hand, and its shot arrives through OnUserShoot.
                if (this.isAiMode) {
                    if (this.stateFirstEnter) {
                        this.stateFirstEnter = false;
                        BallManager.Instance.FreezeBall();
                        BallManager.Instance.SelectControlBall(1);
                        this.ChangeTurn(1);
                    
                    }

                    if (this.stateStayTime >= 1f) {
                        this.AIDecision();
                    }
                } else {
                    if (this.stateFirstEnter) {
                        this.stateFirstEnter = false;
                        GameObject ball = BallManager.Instance.SelectControlBall(1);
                        this.uiArrowDraw.SetArrowStartPosition(ball.transform.position);
                        this.uiArrowDraw.gameObject.SetActive(true);
                        this.ChangeTurn(1);
                    }
                }
                break;
            }

            case STATE.ENEMY_WAIT: {
                if (this.stateStayTime >= 0.3f && BallManager.Instance.IsAllBallSleep()) {
                    this.state = STATE.RESULT_CHECK;
                }
                break;
            }
        }
    }

    /// <summary>
    /// LoadScene destroys this object, so the flag is static and the save runs first so that
    /// counters and unlocks survive the reload.
    /// </summary>
    public void ResetGame(bool ignoreMenuStart=false) {
        AutoStartSkipMenu = ignoreMenuStart;
        GameData.Instance.SaveGameData();
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    void OnGUI() { }
}
