/*
 * Builds display-only models under boardModelLayer, either a miniature scene skin or a board with
 * its balls, after clearing what was shown before. Awake sets Instance, so other code reaches the
 * most recently awoken manager.
 */
using DG.Tweening;
using UnityEngine;

//静止模型管理(用于展示)
public class StaticModelManager : MonoBehaviour
{
    public GameObject boardModelLayer;
    public BoardGroupData boardGroupData;
    public BhvTextureIndex skinTexture;
    public GameObject[] sceneMiniSkins;

    public static StaticModelManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void SetBallSkin(int index)
    {
        if (skinTexture)
        {
            var skinTransform = skinTexture.transform;
            // Scale is reset to 1 first, so repeated punches start from the same size instead of
            // stacking.
            skinTransform.localScale = new Vector3(1, 1, 1);
            skinTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f);
            skinTexture.index = index;
        }
    }

    public void CreateShowSceneSkin (int id)
    {
        TranformExtend.DestroyChildren(boardModelLayer.transform);

        GameObject go = Instantiate(sceneMiniSkins[id]);
        go.transform.parent = boardModelLayer.transform;
        // Local position and scale are reset after parenting, because the parent setter keeps
        // world values.
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
    }

    public void CreateShowcaseBoard(int id)
    {
        TranformExtend.DestroyChildren(boardModelLayer.transform);

        var boardData = boardGroupData.BoardDataArray[id];
        var dataType = (int)(boardData.boardType);
        GameObject board = Instantiate(boardGroupData.BaseBoardPrefabs[dataType]);

        if (board && boardModelLayer)
        {
            board.transform.parent = boardModelLayer.transform;
        }

        board.transform.localPosition = new Vector3(0, 0, 0);
        board.transform.localEulerAngles = new Vector3(0, 0, 0);

        BallManager.Instance.FillBall(boardData.playerPositions.ToArray(), 0, boardModelLayer);
        BallManager.Instance.FillBall(boardData.enemyPositions.ToArray(), 1, boardModelLayer);

        // The spawned balls lose their Ball and Rigidbody components so they stay still as a
        // static showcase; Destroy takes effect at the end of the frame.
        var balls = boardModelLayer.GetComponentsInChildren<Rigidbody>();

        foreach (var ball in balls)
        {
            Destroy(ball.GetComponent<Ball>());
            Destroy(ball);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
