/*
 * Builds the play area when the scene starts. Start first runs CreateScene, which picks an
 * unlocked background skin and sets the fog and floor colours. It then runs CreateBoard, which
 * picks an unlocked board and instantiates its base prefab under floorLayer, and then fills the
 * player's balls. Enemy balls are added when the OnGameStart message arrives, reading the same
 * curBoardData, so CreateBoard must run first. A board or scene index set in GameData's
 * lastNewBoard or lastNewScene overrides the random pick once and is reset to -1.
 */
using UnityEngine.Events;
using DG.Tweening;
using SolrotixUtils;
using TelbeNex;
using UnityEngine;
using System.Collections.Generic;

public class MapGenerator : MonoBehaviour
{
    [Header("===== 场景皮肤切换 =====")]
    public GameObject[] skinPrefab;  //场景皮肤
    public Material floorMaterial;

    [Header("===== 棋盘 =====")]
    public BoardData curBoardData;
    [Header("===== 棋盘数据库 =====")]
    public GameObject[] boardPrefabs;  //基础棋盘预制体
    public BoardData[] boardDataArr;   //棋盘数据包

    [Header("===== 管理生成的图层 =====")]
    public GameObject bgLayer;  //背景图层
    public GameObject floorLayer;  //地板图层
    public GameObject ballLayer;   //球图层

    /// <summary>
    /// Static, so it keeps the last board index across instances and scene reloads.
    /// </summary>
    public static int lastGenerateIndex = -1;  //最后生成的索引

    /// <summary>
    /// Four groups of three floor colours, one group for each background case in CreateScene.
    /// </summary>
    static Color[] SceneBoardColors = new Color[]
    {
        new Color(0.5f, 0.8f, 0.2f),
        new Color(0.34f, 0.78f, 0.92f),
        new Color(0.92f, 0.63f, 0.28f),

        new Color(0.92f, 0.63f, 0.28f),
        new Color(0.81f, 0.92f, 0.28f),
        new Color(0.75f, 0.75f, 0.75f),

        new Color(1f, 0.53f, 0.16f),
        new Color(1f, 0.75f, 0.54f),
        new Color(1f, 0.75f, 0.54f),

        new Color(0.22f, 0.69f, 0.92f),
        new Color(0.92f, 0.63f, 0.28f),
        new Color(0.27f, 0.64f, 0.3f),

    };

    //解锁所有棋盘
    public void UnlockAllBoard ()
    {
        var gameData = GameData.Instance;
        for (int i = 0; i < boardDataArr.Length; i++)
        {
            // Unlocks by position, so board i here is boardDataArr[i].
            gameData.UnlockBoard(i);
        }
    }

    void CreateBoard ()
    {
        var gameData = GameData.Instance;

        var myRandom = MyRandom.Instance;

        List<int> boardUnlockList = gameData.boardUnlock;

        // The returned value is used directly as an index into boardDataArr.
        int index = myRandom.GetListRandom(boardUnlockList);

        if(GameData.Instance.lastNewBoard != -1)
        {
            index = GameData.Instance.lastNewBoard;
            GameData.Instance.lastNewBoard = -1;
        }

        print("选择的ID:" + index + "/" + boardUnlockList.Count);

        //防止相临的场景一样
        if (lastGenerateIndex == index)
        {
            index = myRandom.GetListRandom(boardUnlockList);
        }
        lastGenerateIndex = index;

        curBoardData = boardDataArr[index];

        TranformExtend.DestroyChildren(floorLayer.transform);

        // boardType, cast to int, selects the base prefab in boardPrefabs.
        int dataType = (int)(curBoardData.boardType);
        GameObject board = GameObject.Instantiate(boardPrefabs[dataType]);
        if (board && floorLayer)
        {
            // The parent setter keeps the board's world position, so it is not moved into the
            // layer's local space.
            board.transform.parent = floorLayer.transform;
        }
    }

    BoardData GetBoardRandom()
    {
        var level = GameData.Instance.level;
        var canUseList = new List<BoardData>();

        // Boards whose levelLimit is above the player's level are skipped, and the rest are
        // equally likely.
        for (int i = 0; i < boardDataArr.Length; i++)
        {
            BoardData bdata = boardDataArr[i];

            //未达到要求等级
            if (level < bdata.levelLimit)
            {
                continue;
            }

            canUseList.Add(bdata);
        }
        var rand = UnityEngine.Random.Range(0, canUseList.Count);

        return canUseList[rand];
    }

    private void OnEnable()
    {
        // Paired with Off in OnDisable, so a disabled generator does not add enemy balls.
        MessageCenter.Instance.On("OnGameStart", OnGameStart);
    }

    private void OnDisable()
    {
        MessageCenter.Instance.Off("OnGameStart", OnGameStart);
    }

    void CreateScene ()
    {
        //清除旧的背景 始终保持一个
        TranformExtend.DestroyChildren(bgLayer.transform);

        var gameData = GameData.Instance;
        List<int> sceneUnlockList = new List<int>();
        bool[] sceneUnlock = gameData.sceneUnlock;
        // Turns the unlocked flags into a list of scene indices, e.g. {true, false, true} gives
        // [0, 2].
        for(int i=0;i<sceneUnlock.Length;i++)
        {
            if(sceneUnlock[i])
            {
                sceneUnlockList.Add(i);
            }
        }

        int index = MyRandom.Instance.GetListRandom(sceneUnlockList);

        if (GameData.Instance.lastNewScene != -1)
        {
            index = GameData.Instance.lastNewScene;
            GameData.Instance.lastNewScene = -1;
        }
        print("场景的ID:" + index + "/" + sceneUnlockList.Count);


        GameObject bg = Instantiate(skinPrefab[index]);
        // Set before parenting, so this is the world origin, and the parent setter keeps it there.
        bg.transform.localPosition = new Vector3(0, 0, 0);
        bg.transform.parent = bgLayer.transform;

        Color fogColor = new Color();

        var rd = UnityEngine.Random.Range(0f, 1f);

        // Each background index picks a fog colour and a random floor colour from its group;
        // Range(int, int) excludes the max, so Range(0, 3) gives 0, 1 or 2. Any other index leaves
        // the fog as an all-zero Color and the floor colour unchanged.
        switch (index)
        {
            case 0:
            case 4:
                fogColor = new Color(0.75f, 0.93f, 1f);
                floorMaterial.color = SceneBoardColors[UnityEngine.Random.Range(0, 3)];
                break;
            case 1:
            case 3:
                fogColor = new Color(0.26f, 0.55f, 0.19f);
                floorMaterial.color = SceneBoardColors[UnityEngine.Random.Range(3, 6)];
                break;
            case 2:
                fogColor = new Color(0.9f, 0.77f, 0.62f);
                floorMaterial.color = SceneBoardColors[UnityEngine.Random.Range(6, 9)];
                break;
            case 5:
                fogColor = new Color(1f, 0.93f, 0.75f);
                floorMaterial.color = SceneBoardColors[UnityEngine.Random.Range(9, 12)];
                break;
            default:
                break;
        }

        RenderSettings.fogColor = fogColor;
    }

    private void Start ()
    {
        CreateScene();
        CreateBoard();

        // Player balls use side 0; OnGameStart adds the enemy positions with side 1.
        BallManager.Instance.FillBall(curBoardData.playerPositions.ToArray(),0);
    }

    private void OnGameStart()
    {
        BallManager.Instance.FillBall(curBoardData.enemyPositions.ToArray(), 1);
    }

    // Update is called once per frame
    void Update ()
    {

    }
}
