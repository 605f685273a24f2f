/*
 * Runs the gashapon shop window. Start randomises the decorative balls, logs a store-opened
 * analytics event and refreshes the ad cooldown. A paid or ad-rewarded draw picks a random skin
 * from the drop list, plays the machine animations, and after one second opens MUIGetSkin with
 * that id. lastGetSkinId carries the id from GetGashapon to OnGashaponFinished.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MUIGameShop : MonoBehaviour
{
    //UI
    public GameObject       balls;
    public Animation        gashaponAni;
    public Animation        gashaponBallAni;
    public UIFrameIndex     dropBall;
    public Button           buyButton;
    public GameObject       adButton;

    private int lastGetSkinId = 0;

    void Start()
    {
        for (int i = 0; i < balls.transform.childCount; i++)
        {
            // Random.Range with integers excludes the upper bound, so frames 0 to 4.
            balls.transform.GetChild(i).GetComponent<UIFrameIndex>().index = UnityEngine.Random.Range(0, 5);
        }
        AnalyticsEvent.StoreOpened(StoreType.Soft, new Dictionary<string, object>
        {
            {"name", this.gameObject.name}
        });
        OnUpdateAdWaitTime();
    }

    void Update()
    {
    }

    public void GetGashapon()
    {
        AudioManager.Instance.Play("gashapon_collide");

        gashaponAni.Play();
        gashaponBallAni.Play();

        int rndSkinId = SolrotixUtils.MyRandom.Instance.GetListRandom(GameConfig.GetSkinDropList());
        lastGetSkinId = rndSkinId;
        // Frames are zero-based while rates start at 1, so a 1-star skin shows frame 0.
        dropBall.index = GameConfig.GetBallRate(rndSkinId) - 1;

        // Kept off until OnGashaponFinished, so a second draw cannot overwrite lastGetSkinId
        // before the first is shown.
        buyButton.interactable = false;

        Invoke("OnGashaponFinished", 1.0f);
    }

    public void OnGashaponFinished()
    {
        AudioManager.Instance.Play("gashapon_drop");

        buyButton.interactable = true;
        
        UIManager.Instance.CreateWindow<MUIGetSkin>().Init(lastGetSkinId);
    }

    public void OnUpdateAdWaitTime()
    {
        long diffTimeStampNow = GameData.Instance.GetTimeStampOffsetNow(GameData.Instance.freeGiftTimeStamp);
        // A difference above the int range is capped, so a long absence counts as the full period
        // passed; one below it is treated as zero elapsed time, which means waiting the full period.
        if (diffTimeStampNow > int.MaxValue)
            diffTimeStampNow = int.MaxValue;
        else if (diffTimeStampNow < int.MinValue)
            diffTimeStampNow = 0;

        int diffTimeStamp = (int)diffTimeStampNow;

        int maxTimeStamp = 1000 * GameConfig.FreeGiftTimeSecond;

        UITextTimer timer = UITextTimer.Find(gameObject, "ads");

        // If no timestamp was ever stored, the cooldown starts now and counts as zero elapsed, so
        // the full wait is shown.
        if (GameData.Instance.freeGiftTimeStamp <= 0)
        {
            GameData.Instance.freeGiftTimeStamp = GameData.Instance.GetTimeStamp();
            diffTimeStamp = 0;
        }

        // Index 0 shows the ready state. Index 1 shows a countdown in whole seconds, where integer
        // division truncates: for a maximum of 300000 ms and 120500 ms elapsed, the countdown is
        // 179 s.
        if (diffTimeStamp >= maxTimeStamp)
        {
            adButton.GetComponent<UISwitchChild>().index = 0;
        }
        else
        {
            adButton.GetComponent<UISwitchChild>().index = 1;
            if (timer)
                timer.StartTimer((maxTimeStamp-diffTimeStamp) / 1000);
        }
    }

    public void OnRewardVideoAdFinish()
    {
        // Resetting the timestamp before OnUpdateAdWaitTime makes the recomputed wait the full
        // period.
        GameData.Instance.freeGiftTimeStamp = GameData.Instance.GetTimeStamp();
        adButton.GetComponent<UISwitchChild>().index = 1;
        OnUpdateAdWaitTime();
        GetGashapon();
    }

    public void OnButtonDown(string type)
    {
        switch (type)
        {
            case "ads":
                break;
            case "buy":

                // The deduction is not saved here; it is stored when MUIGetSkin.Init saves game
                // data after the draw.
                if (GameData.Instance.coins >= GameConfig.GashaponPrice)
                {
                    GameData.Instance.coins -= GameConfig.GashaponPrice;
                    AudioManager.Instance.Play("btn_buy");
                    AnalyticsEvent.Custom("BUY_BALL");
                    GetGashapon();
                }
                else
                {
                    AudioManager.Instance.Play("btn_error");
                }

                break;
            case "close":
                AudioManager.Instance.Play("btn_click");
                GetComponent<UIPopAnimate>().PopEnd();
                break;
        }
    }
}
