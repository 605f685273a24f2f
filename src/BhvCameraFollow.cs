/*
 * Smoothly moves and turns a camera behind a target. The position is the offset rotated by the
 * target's yaw and added to the target's position. Each frame the camera lerps toward that point
 * and toward the target's yaw, with fixed pitch and roll from defaultRotation, or looks straight
 * at the target while isLookAt is set. Follow and UnFollow switch tracking. Two timed methods
 * raise the turn speed or force look-at, and Invoke switches each back after its delay.
 */
using UnityEngine;


public class BhvCameraFollow : MonoBehaviour {


    public Vector3 pinOffset;       //偏移
    public Vector3 defaultRotation;     //附加的偏移角度

    public Transform followTarget;

    public float followLerpSpeed = 2;
    /// <summary>
    /// Multiplier on followLerpSpeed: 1 normally, 5 during SetRotateSpeedUp.
    /// </summary>
    float followLerpSpeedPlus = 1;

    public bool isLookAt;

    public bool followAtStart = true;

    bool isFollow;
    void Start()
    {
        if (followAtStart && followTarget)
        {
            // Following at start passes a zero offset, so any pinOffset set in the inspector is
            // replaced.
            Follow(followTarget, new Vector3(0, 0, 0));
        }

    }

    #region 入口区
    public void Follow(Transform target , Vector3 offset)
    {
        followTarget = target;
        pinOffset = offset;
        isFollow = true;
    }

    public void UnFollow() {
        followTarget = null;
        pinOffset = new Vector3( 0,0 ,0 );
        isFollow = false;
    }

    public void ForceSetPostion()
    {
        // Snaps straight to the follow point without lerping; followTarget must be set.
        Vector3 pos = Quaternion.AngleAxis(followTarget.eulerAngles.y, Vector3.up) * pinOffset
                    + followTarget.position;

        transform.position = pos;
    }

    /// <summary>
    /// 面向某一个方向一段时间除非手动停止
    /// </summary>
    public void SetLookAtDelay( float time)
    {        
        isLookAt = true;
        // Invoke calls SetLookAtDefault by name after the given number of seconds.
        Invoke( "SetLookAtDefault" , time );

    }

    /// <summary>
    /// 加速转向一段时间
    /// </summary>
    /// <param name="time"></param>
    public void SetRotateSpeedUp(float time)
    {
        // Makes turning and moving five times faster until SetRotateLerpDefault runs.
        followLerpSpeedPlus = 5f;
        Invoke("SetRotateLerpDefault", time);
    }

    void SetLookAtDefault()
    {
        isLookAt = false;
    }

    void SetRotateLerpDefault()
    {
        followLerpSpeedPlus = 1;
    }
    #endregion

    void Update()
    {
        if (!followTarget || isFollow == false)
            return;

        // 站位
        Vector3 position = Quaternion.AngleAxis(followTarget.eulerAngles.y, Vector3.up) * pinOffset
             + followTarget.position;

        //角度
        //杯子自身角度 取 forward 方向
        Vector3 rot = Quaternion.LookRotation(followTarget.forward, Vector3.up).eulerAngles;
        // The lerp factor is deltaTime times speed. At speed 2 and 60 fps the camera covers about
        // 3% of the remaining gap each frame, so it eases in rather than snapping. Only the yaw is
        // rotated into the offset: for example, offset (0, 2, -5) with target yaw 90 becomes (-5,
        // 2, 0).
        float speed = followLerpSpeed * followLerpSpeedPlus;
        if (isLookAt) {
            transform.LookAt(followTarget, Vector3.up);
        }
        else {
            // Yaw follows the target's forward direction, while pitch and roll stay at
            // defaultRotation.
            Vector3 invRot = new Vector3(defaultRotation.x, rot.y, defaultRotation.z);
            // LerpAngle takes the shortest way around, so 350 to 10 turns through 0 instead of
            // back through 180.
            transform.eulerAngles = new Vector3(
                Mathf.LerpAngle(transform.eulerAngles.x, invRot.x, Time.deltaTime * speed),
                Mathf.LerpAngle(transform.eulerAngles.y, invRot.y, Time.deltaTime * speed),
                Mathf.LerpAngle(transform.eulerAngles.z, invRot.z, Time.deltaTime * speed));
        }

        //位置
        transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * speed);
    }
}
