/*
 * Removes its GameObject in one of three ways: after a countdown, on an OnAutoDestroy message, or
 * when its particle system stops. In every case it either hands the object back to the assigned
 * pool or destroys it. CheckRecovery is the single exit point and restores the countdown so a
 * pooled object starts fresh when reused.
 */
using UnityEngine;


/// <summary>
/// 自已销毁掉
/// </summary>
[AddComponentMenu("Behavior/AutoDestroy")]
public class BhvAutoDestroy : MonoBehaviour
{
    [Tooltip("使用自动回收对象池来进行回收,不设置就会默认被销毁掉")]
    public BhvEasyPool easePool;


    [Tooltip(
        "LifeTime- 生命周期时间到了就自动销毁\n" +
        " SendMessage - 收到消息自动销毁\n " +
        "ParticleSystem - 粒子系统回调自动销毁(回收用)\n"
        )]
    public TYPE type;


    /// <summary>
    /// The countdown in seconds for LifeTime mode; lifeTimeMax is the full duration it restarts
    /// from.
    /// </summary>
    public float lifeTime = 1;

    public float lifeTimeMax = 1;

    public enum TYPE
    {
        LifeTime,
        SendMessage,
        ParticleSystem,
        
    }



    public void ResetLifeTime()
    {
        lifeTime = lifeTimeMax;
    }

    #region 生命周期Update


    // Use this for initialization
    void Start()
    {
        // SendMessage mode needs no setup here, because the message handlers below respond in
        // every mode.
        switch (type)
        {
            case TYPE.LifeTime:
                this.lifeTime = lifeTimeMax;
                break;

            case TYPE.ParticleSystem:
                ParticleSystem ps = GetComponent<ParticleSystem>();
                if (ps)
                {
                    ParticleSystem.MainModule main = ps.main;
                    // Turning off looping and setting the Callback stop action makes Unity call
                    // OnParticleSystemStopped once the effect has finished.
                    main.loop = false;
                    main.stopAction = ParticleSystemStopAction.Callback;
                }
                break;
        }
    }

    void Update()
    {
        if (type == TYPE.LifeTime)
        {

            // The countdown runs until it drops below zero, so recovery happens on the first frame
            // after lifeTimeMax has elapsed.
            if (lifeTime >= 0)
            {
                lifeTime -= Time.deltaTime;
            }
            else
            {
                CheckRecovery();
            }
        }
    }
    #endregion

    #region 消息接口
    //消息回收
    void OnAutoDestroy()
    {
        // Not gated by type, so any mode reacts to this message.
        CheckRecovery();
    }
    void OnAutoDestroy(string tag)
    {
        // The tagged variant recovers only when this object's tag matches.
        if (CompareTag(tag))
        {
            CheckRecovery();
        }
    }

    //粒子系统自动回收
    void OnParticleSystemStopped()
    {
        CheckRecovery();
    }
    #endregion


    #region private method

    /// <summary>
    /// 检查对象池
    /// </summary>
    private void CheckRecovery()
    {
        // Start runs only once per object, so the countdown is reset here for a pooled object to
        // get its full lifetime on reuse.
        lifeTime = lifeTimeMax;

        //回收
        if (easePool)
        {
            easePool.Put(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #endregion
}
