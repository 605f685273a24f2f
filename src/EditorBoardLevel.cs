using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EditorBoardLevel : MonoBehaviour
{
    public GameObject enemyBall;
    public GameObject playerBall;

    public BoardData boardData;

    [ContextMenu("保存坐标到当前的BoardData")]
    public void SaveDataToBoarData()
    {
        if (boardData)
        {
            // The lists are cleared first, so a save fully replaces the earlier data.
            boardData.playerPositions.Clear();
            boardData.enemyPositions.Clear();
            List<Ball> playerBallList = GetBallsByUID(0);
            for (int i = 0; i < playerBallList.Count; i++)
            {
                // Local positions are stored, so the saved data is relative to each ball's parent,
                // not the world.
                boardData.playerPositions.Add(playerBallList[i].transform.localPosition);
            }

            List<Ball> enemyBallList = GetBallsByUID(1);
            for (int i = 0; i < enemyBallList.Count; i++)
            {
                boardData.enemyPositions.Add(enemyBallList[i].transform.localPosition);
            }
#if UNITY_EDITOR
            // Marks the asset changed, so the editor writes the saved positions to disk.
            UnityEditor.EditorUtility.SetDirty(boardData);
#endif
            
            Debug.Log(DateTime.Now + "[" +boardData.name+ "] SAVED!!我方>" + playerBallList.Count + "敌方>" + enemyBallList.Count + "棋盘类型>" + boardData.boardType );

        }
        else
        {
            Debug.LogWarning("Cant find Board");
        }
    }

    [ContextMenu("数据重置,恢复最初的状态")]
    public void LoadDataFromBoard()
    {
        if (boardData)
        {
            List<Ball> playerBallList = GetBallsByUID(0);
            // Balls are matched to saved slots by index in child order. Reordering children moves
            // balls into other slots, and balls beyond the saved count keep their current
            // position.
            for (int i = 0; i < playerBallList.Count; i++)
            {
                if (i >= boardData.playerPositions.Count)
                {
                    break;
                }
                playerBallList[i].transform.localPosition = boardData.playerPositions[i];
            }

            List<Ball> enemyBallList = GetBallsByUID(1);
            for (int i = 0; i < enemyBallList.Count; i++)
            {
                if (i >= boardData.enemyPositions.Count)
                {
                    break;
                }
                enemyBallList[i].transform.localPosition = boardData.enemyPositions[i];
            }
            Debug.Log(DateTime.Now + "[" + boardData.name + "] LOADED!! - " + boardData.boardType );
        }
        else
        {
            Debug.LogWarning("Cant find Board");
        }
    }
    
    public void FindSetBoardType()
    {
        string[] names = Enum.GetNames(typeof(BoardData.BoardType));
        for (int i = 0; i < names.Length; i++)
        {
            // The first enum name that matches a direct child's name wins. When boardData is unset
            // it still stops there.
            if (transform.Find(names[i]))
            {
                if (boardData)
                {
                    boardData.boardType = BoardData.GetBoardTypeFromString(names[i]);
                }

                return;
            }
        }

        MonoBehaviour.print("未设置对应的棋盘，请在Prefab内放任意一个棋盘Prefab");
    }

    public List<Ball> GetBallsByUID(int UID)
    {
        // Inactive balls are skipped, because GetComponentsInChildren excludes them by default.
        Ball[] ballComponents = transform.GetComponentsInChildren<Ball>();
        List<Ball> resultPlayerBalls = new List<Ball>();
        List<Ball> resultEnemyBalls = new List<Ball>();
        for (int i = 0; i < ballComponents.Length; i++)
        {
            Ball ball = ballComponents[i];
            if (ball.GetComponent<Ball>())
            {
                int ballUID = ball.GetComponent<Ball>().BallID;
                // BallID 0 is the player side and 1 the enemy; balls with any other ID go in
                // neither list.
                if (ballUID == 0)
                {
                    resultPlayerBalls.Add(ball.GetComponent<Ball>());
                }
                else if (ballUID == 1)
                {
                    resultEnemyBalls.Add(ball.GetComponent<Ball>());
                }
            }
        }
        
        // Any UID other than 0 returns the enemy list.
        if( UID == 0){
            return  resultPlayerBalls;
        }
        else{
            return resultEnemyBalls;
        }
    }
}
