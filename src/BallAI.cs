/*
 * Chooses shot angle and power for the computer-controlled side. SetBallAI fixes a strategy from
 * the AI level; GetAIResult turns RANDOM and SMART into a concrete strategy and hands off to one
 * of four shot builders, each aiming a ball from GetControlBall at a chosen UID 0 ball with
 * GetAngleFrom and GetPowerFrom before CheckShootMiss may spoil the shot. The probe helpers cast
 * Physics rays and write into the shared result lists, clearing the ones they use at the start, so
 * each list only holds the latest probe's findings. Angles are yaw degrees about the up axis, 0
 * meaning +Z.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolrotixUtils;

public class BallAI : Singleton<BallAI>
{
    
    /// <summary>
    /// Scratch lists filled by the probe methods and emptied by ClearResult.
    /// </summary>
    private List<float> resSafeAngleArray = new List<float>();
    private List<float> resDangerAngleArray = new List<float>();
    private List<int> _cacheIdArray = new List<int>();
    private List<GameObject> resPickedBalls = new List<GameObject>();
    Vector3 resForce;

    // ReSharper disable once InconsistentNaming
    public static int AILevel;

    public enum AI_TYPE
    {
        RANDOM = 0,
        ATTACK = 1,
        DEFENCE = 2,
        BREAK = 3,
        SKILL = 4,
        SMART = 5,
    }
    
    public static AI_TYPE aiType;

    /// <summary>
    /// Random.Range with ints excludes the upper bound: level 7 and up draws ATTACK..SMART (1..5),
    /// levels 4 to 6 draw RANDOM..BREAK (0..3), lower levels RANDOM..DEFENCE (0..2).
    /// </summary>
    public static void SetBallAI(int aiLevel)
    {
        if (aiLevel >= 7)
        {
            aiType = (AI_TYPE) (UnityEngine.Random.Range(1, 6));
        }else if (aiLevel >= 4)
        {
            aiType = (AI_TYPE)(UnityEngine.Random.Range(0, 4));
        }
        else
        {
            aiType = (AI_TYPE)UnityEngine.Random.Range(0, 3);
        }
        AILevel = aiLevel;
    }

    void CheckShootMiss(ref float angle, ref float power)
    {
        // Miss chance per roll is (10 - level) * 0.05 limited to 0..0.7: level 4 gives 0.3, level
        // 10 or above gives 0, so no mistakes.
        float gamma = (10 - AILevel) * 0.05f;
        gamma = Mathf.Clamp(gamma, 0f, 0.7f);

        //随机角度误差
        if (UnityEngine.Random.Range(0f, 1f) > (1-gamma))
        {
            Debug.Log("[AI]操作失误了,发射角度偏移:" + angle);
            // Angle and power are rolled independently, so both can go off in the same shot.
            angle = angle + UnityEngine.Random.Range(-10f, 10f);
        }
        //随机力登误差
        if (UnityEngine.Random.Range(0f, 1f) > (1-gamma))
        {
            Debug.Log("[AI]操作失误了,力度偏移:" + power);
            // Power is replaced, not offset, by a value in -0.3..0.5, and a non-positive draw
            // becomes 0.3.
            power = UnityEngine.Random.Range(-0.3f, 0.5f);
            if (power <= 0)
                power = 0.3f;
        }
    }

    // 防守模式
    private void GetAIGuardian(out float angle, out float power)
    {
        //找出最近的敌方球
        GameObject myBall = BallManager.Instance.GetControlBall();
        // The target is a random UID 0 ball; power is then scaled by 0.9..1.2, so a 0.9 base can
        // reach 1.08 since this path has no cap.
        Ball enemyBall = BallManager.Instance.GetRandomBallByUID(0);
        GetClosedBall(myBall, BallManager.Instance.GetBallsByUID(0));

        angle = GetAngleFrom(myBall.transform, enemyBall.transform);
        power = GetPowerFrom(myBall.transform, enemyBall.transform);
        power = power * UnityEngine.Random.Range(0.9f, 1.2f);

        CheckShootMiss(ref angle, ref power);
    }

    //特殊模式
    private void GetAIBerserker(out float angle, out float power)
    {
        GameObject myBall = BallManager.Instance.GetControlBall();
        Ball enemyBall = BallManager.Instance.GetRandomBallByUID(0);

        var balls = BallManager.Instance.GetBallsByUID(0);

        // Picks the UID 0 ball with the most UID 0 neighbours within 2 units; ties keep the
        // earlier ball and, if every count is 0, the random ball stays the target.
        int maxCount = 0;
        for (int i = 0; i < balls.Length; i++)
        {
            Ball b = balls[i];
            int current = GetBallsCloseBall(b.transform, true, 0);
            if (current > maxCount)
            {
                maxCount = current;
                enemyBall = b;
            }
        }

        angle = GetAngleFrom(myBall.transform, enemyBall.transform);
        angle = angle + UnityEngine.Random.Range(-5f, 5f);
        // Power ignores distance here and is drawn from 0.8..1, then capped at 1 after a possible
        // miss.
        power = UnityEngine.Random.Range(0.8f, 1f);

        CheckShootMiss(ref angle, ref power);

        if (power >= 1)
            power = 1f;

    }

    // 最大化审计模式
    private void GetAIAssassin(out float angle, out float power)
    {
        GameObject myBall = BallManager.Instance.GetControlBall();
        Ball enemyBall = BallManager.Instance.GetRandomBallByUID(0);

        var balls = BallManager.Instance.GetBallsByUID(0);

        // Picks the UID 0 ball with the fewest ray hits along a line five times the distance;
        // starting at 10 means a ball needs fewer than 10 hits to be chosen.
        int min = 10;
        for (int i = 0; i < balls.Length; i++)
        {
            Ball b = balls[i];
            int current = CheckBallToBall(myBall.transform, b.transform, 5f);
            if (current < min)
            {
                min = current;
                enemyBall = b;
            }
        }

        angle = GetAngleFrom(myBall.transform, enemyBall.transform);
        power = GetPowerFrom(myBall.transform, enemyBall.transform);
        // Each counted hit adds 10% power: a min of 2 scales 0.6 to 0.72; the result is capped at
        // 1.
        power = power * (1 + min * 0.1f);

        CheckShootMiss(ref angle, ref power);
        if (power >= 1)
            power = 1f;
    }

    private void GetAIAttacker(out float angle, out float power)
    {
        GameObject myBall = BallManager.Instance.GetControlBall();
        Ball enemyBall = BallManager.Instance.GetRandomBallByUID(0);

        //防止撞墙的角度随机偏移
        angle = GetAngleFrom(myBall.transform, enemyBall.transform);
        // One bound is a float, so the float overload is used and the offset is continuous in
        // -10..10 degrees.
        angle = angle + UnityEngine.Random.Range(-10, 10f);

        power = GetPowerFrom(myBall.transform, enemyBall.transform);
        power = power * UnityEngine.Random.Range(0.8f, 1.2f);

        CheckShootMiss(ref angle, ref power);
        // A Floor-layer hit along the shot line within twice the distance doubles power, still
        // capped at 1 below.
        if (CheckBallToWall(myBall.transform, enemyBall.transform))
        {
            Debug.Log("[AI]贴近墙壁,非常安全,全力击球!");
            power = power * 2;
        }

        if (power >= 1)
            power = 1f;
    }


    /// <summary>
    /// 得到发射自动决策(Angle, Power)
    /// </summary>
    public void GetAIResult(out float angle, out float power)
    {
        AI_TYPE currentType = aiType;
        if (currentType == AI_TYPE.RANDOM)
        {
            // Range(0, 6) can give any of the six values; RANDOM and SMART land in the default
            // branch and use the attacker.
            currentType = (AI_TYPE)UnityEngine.Random.Range(0, 6);
        }else if (currentType == AI_TYPE.SMART)
        {
            int enemyBallCount = BallManager.Instance.GetBallsByUID(1).Length;
            int playerBallCount = BallManager.Instance.GetBallsByUID(0).Length;
            // Four or more UID 0 balls favours the cluster shot; otherwise one or no UID 1 ball
            // left favours defence; all other cases use the fewest-hits shot.
            if (playerBallCount >= 4)
            {
                currentType = AI_TYPE.BREAK;
            }
            else if (enemyBallCount <= 1)
            {
                currentType = AI_TYPE.DEFENCE;
            }
            else
            {
                currentType = AI_TYPE.SKILL;
            }
        }

        switch (currentType)
        {
            case AI_TYPE.ATTACK:
                GetAIAttacker(out angle, out power);
                break;
            case AI_TYPE.DEFENCE:
                GetAIGuardian(out angle, out power);
                break;
            case AI_TYPE.SKILL:
                GetAIAssassin(out angle, out power);
                break;
            case AI_TYPE.BREAK:
                GetAIBerserker(out angle, out power);
                break;
            default:
                GetAIAttacker(out angle, out power);
                break;
        }
    }
    
    /// <summary>
    /// 依据力度计算所需力度
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="power"> 1=max=10距离 </param>
    /// <returns></returns>
    public float GetPowerFrom(Transform from, Transform to)
    {
        // Power is one tenth of the distance plus 0.1: 4 units gives 0.5, and 9 units or more
        // gives 1.
        float power = ((to.position - from.position).magnitude / 10f) + 0.1f;
        if (power >= 1)
            power = 1f;
        return power;
    }
    /// <summary>
    /// 依据球的位置计算发射角度
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="angle">0是正前方 角度-180,180</param>
    /// <returns></returns>
    public float GetAngleFrom(Transform from, Transform to)
    {
        Vector3 dir = (to.position - from.position).normalized;
        // Positive angles turn toward +X: a target straight along +X gives 90, along -X gives -90.
        return Vector3.SignedAngle(Vector3.forward, dir, Vector3.up);
    }

    /// <summary>
    /// Returns null for an empty array and the only ball for one; otherwise compares squared
    /// distances, avoiding square roots, and keeps the first of equal ones.
    /// </summary>
    public GameObject GetClosedBall(GameObject myBall, Ball[] balls)
    {
        if (balls.Length == 0)
        {
            return null;
        }

        if (balls.Length == 1)
        {
            return balls[0].gameObject;
        }

        GameObject result = balls[0].gameObject;
        float disSqr = float.MaxValue;
        for (int i = 0; i < balls.Length; i++)
        {
            Ball b = balls[i];
            var distancetSqr = (myBall.transform.position - b.transform.position).sqrMagnitude;
            if (distancetSqr < disSqr)
            {
                disSqr = distancetSqr;
                result = b.gameObject;
            }
        }

        return result;
    }
    
    /// <summary>
    /// 检测射击方向是否有墙壁隔开
    /// </summary>
    /// <param name="to"></param>
    /// <param name="from"></param>
    /// <param name="angle"></param>
    /// <param name="power"></param>
    public bool CheckBallToWall(Transform from, Transform to)
    {
        Vector3 center = new Vector3();
        float dAngle = Vector3.SignedAngle(Vector3.forward, (to.position - from.position), Vector3.up);
        // Sine and cosine of the yaw rebuild a flat direction, dropping any height difference
        // between the two balls before the ray is cast.
        center.x = Mathf.Sin(dAngle * Mathf.Deg2Rad) * 2;
        center.z = Mathf.Cos(dAngle * Mathf.Deg2Rad) * 2;
        float dis = (to.position - from.position).magnitude;

        int mask = 1 << LayerMask.NameToLayer("Floor");
        // Only the Floor layer is tested, along twice the distance between the balls.
        return Physics.Raycast(from.position, center.normalized, dis * 2f, mask);
    }

    public bool CheckBallLineSafe()
    {
        return false;
    }
    
    /// <summary>
    /// 检测射击方向是否有墙壁隔开
    /// </summary>
    /// <param name="to"></param>
    /// <param name="from"></param>
    /// <param name="angle"></param>
    /// <param name="power"></param>
    public bool CheckBallWillStopByWall(Transform from, Transform to)
    {
        resPickedBalls.Clear();
        Vector3 center = new Vector3();
        float dAngle = Vector3.SignedAngle(Vector3.forward, (to.position - from.position), Vector3.up);
        center.x = Mathf.Sin(dAngle * Mathf.Deg2Rad) * 2;
        center.z = Mathf.Cos(dAngle * Mathf.Deg2Rad) * 2;

        float dis = (to.position - from.position).magnitude;
        
        int mask = 1 << LayerMask.NameToLayer("Floor");
        // Same flat direction as CheckBallToWall, but the ray stops at the target's distance.
        return Physics.Raycast(from.position, center.normalized, dis, mask);
    }
    
    /// <summary>
    /// 检测自己到目标的路线有多少对方的球
    /// </summary>
    /// <param name="to"></param>
    /// <param name="from"></param>
    /// <param name="angle"></param>
    public int CheckBallToBall(Transform from, Transform to , float disScaler = 1f)
    {
        resPickedBalls.Clear();
        Vector3 center = new Vector3();
        float dAngle = Vector3.SignedAngle(Vector3.forward, (to.position - from.position), Vector3.up);
        center.x = Mathf.Sin(dAngle * Mathf.Deg2Rad) * 2;
        center.z = Mathf.Cos(dAngle * Mathf.Deg2Rad) * 2;

        float dis = (to.position - from.position).magnitude * disScaler;
        // No layer mask, so every collider on the line is returned.
        RaycastHit[] res = Physics.RaycastAll(from.position, center.normalized, dis);
        for (int i = 0; i < res.Length; i++)
        {
            RaycastHit hit = res[i];
            GameObject temp = hit.transform.gameObject;
            // Hits are walked in the returned order; the walk stops at the first Floor-tagged one
            // and only Ball-tagged hits before it go into resPickedBalls.
            if (temp.CompareTag("Floor"))
                break;

            if (temp.CompareTag("Ball"))
            {
                resPickedBalls.Add(temp);
            }
        }
        // The return counts every hit regardless of tag, minus one: 3 hits give 2, while 0 or 1
        // hit gives 0.
        if (res.Length >= 2)
        {
            Debug.Log("中间穿过的球数");
            return res.Length - 1;
        }
        return 0;
    }

    /// <summary>
    /// 检测球附近空旷的距离
    /// </summary>
    public  int GetBallsCloseBall(Transform transform, bool pickByUID= false, int UID = 0)
    {
        resSafeAngleArray.Clear();
        resDangerAngleArray.Clear();
        _cacheIdArray.Clear();
        resPickedBalls.Clear();
        Vector3 center = new Vector3();
        float dAngle = 0;
        int checkCount = 0;

        int mask = 1 << LayerMask.NameToLayer("Ball");

        //16个射线
        for (int i = 0; i < 16; i++)
        {
            // Sixteen directions 22.5 degrees apart, each ray 2 units long on the Ball layer,
            // keeping only its nearest hit.
            dAngle = 360f / 16 * i;
            center.x = Mathf.Sin(dAngle * Mathf.Deg2Rad) * 2;
            center.z = Mathf.Cos(dAngle * Mathf.Deg2Rad) * 2;

            if (Physics.Raycast(new Ray(transform.position, center.normalized), out RaycastHit _hit, 2f, mask))
            {
                GameObject temp = _hit.collider.gameObject;

                if (temp.tag == "Ball")
                {
                    //ai检测附近的球并帮助计算轨迹
                    Ball ball = temp.GetComponent<Ball>();

                    if (pickByUID)
                    {
                        if (ball)
                        {
                            if (ball.BallID == UID)
                            {
                                //防止重复
                                if (!_cacheIdArray.Contains(ball.GetInstanceID()))
                                {
                                    checkCount++;
                                    _cacheIdArray.Add(ball.GetInstanceID());
                                    resPickedBalls.Add(temp);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (ball)
                        {
                            checkCount++;
                            resPickedBalls.Add(temp);
                        }
                    }

                }
            }
        }
        Debug.Log("贴近球的有" + checkCount + "个球");
        return checkCount;
    }

    /// <summary>
    /// 检测球附近空旷的距离
    /// </summary>
    public float GetEmptyAreaFromBall(Transform transform)
    {
        resSafeAngleArray.Clear();
        resDangerAngleArray.Clear();
        Vector3 center = new Vector3();
        float dAngle = 0;
        int checkCount = 0;
        //8个射线
        for (int i = 0; i < 8; i++)
        {
            // Integer division gives exactly 45 degrees between the eight directions.
            dAngle = 360 / 8 * i;
            bool findBall = false;
            // y takes -1 and 0, so each direction is tried at 15 degrees left and straight on; any
            // collider within 2 units marks it crowded.
            for (int y = -1; y < 1; y++)
            {
                center.x = Mathf.Sin((dAngle+y * 15) * Mathf.Deg2Rad) * 2;
                center.z = Mathf.Cos((dAngle+y * 15) * Mathf.Deg2Rad) * 2;
                if (Physics.Raycast(transform.position, center.normalized, 2f))
                {
                    findBall = true;
                    break;
                }
            }
            if (findBall)
            {
                checkCount++;
                resDangerAngleArray.Add(dAngle);
            }
            else
            {
                resSafeAngleArray.Add(dAngle);
            }
            if (checkCount >= 4)
            {
                Debug.Log("此处比较拥挤");
            }
        }
        // Returns the free share: 3 crowded directions give 1 - 3/8 = 0.625.
        return 1 - (checkCount / 8f);
    }

    /// <summary>
    /// 检测球附近空旷的距离
    /// </summary>
    public float GetSafeAreaOnFloor(Transform transform)
    {
        resSafeAngleArray.Clear();
        resDangerAngleArray.Clear();
        Vector3 center = new Vector3();
        float dAngle = 0;
        int checkCount = 0;
        //8个射线
        int mask = 1 << LayerMask.NameToLayer("Floor");

        for (int i = 0; i < 8; i++)
        {
            dAngle = 360 / 8 * i;
            center.x = Mathf.Sin(dAngle * Mathf.Deg2Rad) * 2;
            center.z = Mathf.Cos(dAngle * Mathf.Deg2Rad) * 2;
            // Checks for floor 2 units down from a point 2 units out, and for a Floor-layer
            // collider along the horizontal ray; either one counts.
            bool hasGround = Physics.Raycast(transform.position + center, Vector3.down, 2f, mask);
            bool hasWall = Physics.Raycast(transform.position, center.normalized, 2f, mask);
            if (hasGround | hasWall)
            {
                checkCount++;
                //当前是安全的区域
                resSafeAngleArray.Add(dAngle);
            }
            else
            {
                //当前比较危险
                resDangerAngleArray.Add(dAngle);
            }
        }
        if (checkCount <= 5)
        {
            Debug.Log("很危险！！！");
        }
        // Returns the share of directions with neither: all 8 supported give 0, 5 supported give
        // 0.375.
        return 1 - (checkCount / 8f);
    }

    /// <summary>
    /// Empties all four scratch lists, including the id cache that only GetBallsCloseBall fills.
    /// </summary>
    public void ClearResult()
    {
        _cacheIdArray.Clear();
        resSafeAngleArray.Clear();
        resDangerAngleArray.Clear();
        resPickedBalls.Clear();
    }
}
