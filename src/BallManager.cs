/*
 * Spawns and tracks the balls of two sides, with UID 0 meaning the player and any other UID
 * meaning the enemy in spawning and lookups. Each ball is a child of that side's group object.
 * Selecting a control ball picks a random ball of the given side, freezes its rigidbody and puts a
 * tinted marker quad on it. ShootControlBall then unfreezes it, applies an impulse, shows its
 * trail and hides the marker, and ResetControlBall releases it for the next selection. Drop
 * counters grow through OnChildBallDestroy until ClearLastDropBallResult zeroes them. The
 * statistics methods report counts, emptiness and whether every ball has come to rest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SolrotixUtils;

public class BallManager : MonoBehaviour {

    /// <summary>
    /// The ball currently chosen for shooting; null before the first selection and after
    /// ResetControlBall.
    /// </summary>
    private GameObject controlBall;

    public GameObject PlayerBall;
    public GameObject EnemyBall;

    [SerializeField]
    private GameObject selectedQuad;

    [SerializeField]
    private Material selectQuadMaterial;

    [SerializeField]
    private GameObject playerGroup;

    [SerializeField]
    private GameObject enemyGroup;

    /// <summary>
    /// Number of drops reported per side since the last ClearLastDropBallResult.
    /// </summary>
    private int playerBallDropCount;
    private int enemyBallDropCount;

    #region 入口区
    #region 生命周期

    /// <summary>
    /// Assigned in Awake, so it refers to whichever BallManager ran Awake last.
    /// </summary>
    public static BallManager Instance;

    private void Awake()
    {
        Instance = this;
        playerBallDropCount = 0;
        enemyBallDropCount = 0;
    }
 

    #endregion

    #region 生成
    /// <summary>
    /// 清理所有球
    /// </summary>
    public void ClearAllBalls()
    {
        // Empties both sides by removing every child of the two group objects.
        TranformExtend.DestroyChildren( playerGroup.transform);
        TranformExtend.DestroyChildren( enemyGroup.transform);
    }

    /// <summary>
    /// 生成给定数目的球
    /// </summary>
    /// <param name="positions"></param>
    /// <param name="UID"></param>
    public void FillBall(Vector3[] positions , int UID)
    {
        // Only UID 0 goes to the player group; every other value, not just 1, goes to the enemy
        // group.
        GameObject parent = UID == 0 ? playerGroup : enemyGroup;
        FillBall(positions, UID, parent);
    }

    public void FillBall(Vector3[] positions, int UID, GameObject parent)
    {
        // The prefab follows the same rule as the parent: 0 gives PlayerBall, anything else
        // EnemyBall.
        GameObject prefab = UID == 0 ? PlayerBall : EnemyBall;

        for (int index = 0; index < positions.Length; index++)
        {          
            GameObject ball = Instantiate(prefab);
            ball.transform.parent = parent.transform;
            // Each ball gets a random orientation, with whole-degree angles from 0 to 359 on every
            // axis.
            ball.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
            // The position is applied after parenting, so positions are read relative to the
            // parent group rather than in world space.
            ball.transform.localPosition = positions[index];           
        }
    }

    /// <summary>
    /// 子弹的ondestory会广播到manager
    /// </summary>
    /// <param name="UID"></param>
    private void OnChildBallDestroy(int UID)
    {
        print("UID:"+UID + " 球被击落了!");
        // UIDs other than 0 and 1 are logged but not counted.
        if (UID == 0)
        {
            this.playerBallDropCount += 1;
        }
        else if (UID == 1)
        {
            this.enemyBallDropCount += 1;
        }
    }

    /// <summary>
    /// 获取最近掉落的球的数目
    /// </summary>
    /// <param name="UID"></param>
    /// <returns></returns>
    public int GetLastDropBallResult(int UID)
    {
        // Returns the count collected since the last clear; an unknown UID gives 0.
        if (UID == 0)
        {
            return this.playerBallDropCount;
        }
        else if(UID == 1)
        {
            return this.enemyBallDropCount;
        }
        return 0;
    }

    /// <summary>
    /// 清空上一次掉落的球数
    /// </summary>
    public void ClearLastDropBallResult()
    {
        playerBallDropCount = 0;
        enemyBallDropCount = 0;
    }

    #endregion

    #region Control ball

    /// <summary>
    /// 
    /// 还原老的ball状态 取消选择
    /// 选择新的检查状态
    public GameObject SelectControlBall(int UID)
    {
        // An empty side returns null before anything else happens, so the previous control ball
        // stays selected and frozen.
        Ball[] balls = this.GetBallsByUID(UID);
        if(balls == null || balls.Length == 0 )
        {
            return null;
        }

        // The old ball's trail is hidden and its freeze lifted before a new ball is picked.
        ResetControlBall();

        controlBall = GetRandomBall(balls).gameObject;              //随机方式生成

        // Zeroing the velocity and freezing every axis holds the chosen ball in place while the
        // shot is aimed.
        Rigidbody rb  =controlBall.GetComponent<Rigidbody>();
        rb.velocity = new Vector3(0,0,0);
        rb.constraints = RigidbodyConstraints.FreezeAll;


        // The marker quad takes the ball's world position and its local scale.
        selectedQuad.gameObject.SetActive(true);
        selectedQuad.transform.position = controlBall.transform.position;
        selectedQuad.transform.localScale = controlBall.transform.localScale;

        if(selectQuadMaterial)
        {
            // Color takes 0..1 floats, so 255 saturates: the player tint ends up pure red. The
            // enemy tint is light blue (0, 155, 255 in bytes).
            selectQuadMaterial.color = UID == 0 ? new Color(255, 0, 0) : new Color(0, 155 / 255f, 1);
        }

        return controlBall;
    }

    public GameObject GetControlBall()
    {
        return controlBall;
    }

    /// <summary>
    /// Linear scan that keeps the first ball with the lowest hitCount, so ties go to the earlier
    /// array entry. Needs at least one element.
    /// </summary>
    private Ball GetHitLessBall(Ball[] balls)
    {
        Ball result = balls[0];
        int score = result.hitCount;
        for (int i = 1; i < balls.Length; i++)
        {
            Ball cur = balls[i];
            if (cur.hitCount < score)
            {
                score = cur.hitCount;
                result = cur;
            }
        }
        return result;
    }

    private Ball GetRandomBall(Ball[] balls)
    {

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int index = Random.Range(0, balls.Length);
        return balls[index];
    }

    public Ball GetRandomBallByUID(int UID)
    {
        return GetRandomBall(GetBallsByUID(UID));
    }


    /// <summary>
    /// 发射球
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="power"></param>
    public void ShootControlBall(float angle ,float power)
    {
        Vector3 force = new Vector3();
        // The angle is in degrees, measured from +Z toward +X on the ground plane. For example,
        // angle 0 with power 1 gives force (0, 0, 50), and angle 90 gives (50, 0, 0). The force
        // grows linearly with power.
        force.z = 50f * power * Mathf.Cos((angle) * Mathf.Deg2Rad );
        force.x = 50f * power * Mathf.Sin((angle) * Mathf.Deg2Rad );

        AudioManager.Instance.Play("ball_shoot",power);
        ShootControlBall(force);

    }


    private void ShootControlBall(Vector3 force)
    {
        GameObject ball = GetControlBall();        
        Rigidbody rb = controlBall.GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.None;
        // An impulse changes the velocity at once, by force divided by the rigidbody's mass.
        rb.AddForce(force,ForceMode.Impulse);

        // The trail is found as a direct child named "Trail"; a ball without one is still shot.
        Transform trail = ball.transform.Find("Trail");
        if(trail)
        {
            trail.gameObject.SetActive(true);
        }
        selectedQuad.gameObject.SetActive(false);
    }


    /// <summary>
    /// 掉线（一轮结束释放控制球）
    /// </summary>
    public void ResetControlBall()
    {
        // Nothing to release when no ball is selected.
        if(controlBall == null)
        {
            return;
        }
        Transform trail = controlBall.transform.Find("Trail");
        if (trail)
        {
            trail.gameObject.SetActive(false);
        }
        // The freeze from selection is lifted, so a ball that was not shot moves freely again.
        controlBall.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        controlBall = null;
    }
    #endregion

    #region 统计

    /// <summary>
    /// childCount counts every direct child of the group. GetBallsByUID counts Ball components at
    /// any depth, so the two counts can differ.
    /// </summary>
    public int GetBallCount(int UID)
    {
        if (UID == 0)
        {
            return playerGroup.transform.childCount;
        }
        else if (UID == 1)
        {
            return enemyGroup.transform.childCount;
        }
        return 0;
    }

    /// <summary>
    /// Any UID other than 0 returns the enemy side's balls.
    /// </summary>
    public Ball[] GetBallsByUID(int UID)
    {
        if (UID == 0)
        {
            return playerGroup.GetComponentsInChildren<Ball>();
        }
        else
        {
            return enemyGroup.GetComponentsInChildren<Ball>();
        }
    }

    /// <summary>
    ///  球全不见了
    /// </summary>
    /// <param name="UID"></param>
    /// <returns></returns>
    public bool IsBallEmpty(int UID)
    {
        Ball[] balls = GetBallsByUID(UID);
        // True when the side has no Ball components left under its group.
        if (balls == null || balls.Length == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 冻结所有球
    /// </summary>
    public void FreezeBall()
    {
        // Searches beneath this manager's own transform, not the two group fields, so it reaches
        // only balls placed under this object.
        Ball[] balls = this.GetComponentsInChildren<Ball>();
        foreach(Ball ball in balls)
        {
            ball.FreezeBall();
        }
    }

    public void UnFreezeBall()
    {
        Ball[] balls = this.GetComponentsInChildren<Ball>();
        foreach (Ball ball in balls)
        {
            ball.UnFreezeBall();
        }
    }

    /// <summary>
    /// 睡眠
    /// </summary>
    /// <returns></returns>
    public bool IsAllBallSleep()
    {
        // Returns false at the first ball whose isSleeping is false. With no balls at all the
        // result is true.
        Ball[] balls = this.GetComponentsInChildren<Ball>();
        foreach (Ball ball in balls)
        {
            if (ball.isSleeping == false)
                return false;
        }
        return true;
    }
    #endregion
    #endregion
}
