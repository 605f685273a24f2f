/*
 * Counts frame time toward a target and fires OnTimeEvents each time it is reached, then either
 * stops or rearms for another round. Update adds Time.deltaTime to curTime only while isRunning is
 * set and the component is enabled. OnFinishTimer resets curTime, counts the loop, invokes the
 * event and picks the next end time, optionally jittered by targetTimeRandom.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Behavior/Timer")]
public class BhvTimer : MonoBehaviour {

    [Tooltip("计时器的ID")]
    public string tid;

    public float targetTime = 2;

    [Tooltip("计时器目标循环次数，0 = 无限循环")]
    public int targetLoop;

    private float curTime;

    private float endTime;

    private int loopTime;

    [Tooltip("目标时间随机偏移值")]
    public float targetTimeRandom;

    public UnityEvent OnTimeEvents;

    public bool activeAtStart = true;

    private bool _isRunning;

    public bool isRunning {
        get => this._isRunning;
        private set => this._isRunning = value;
    }

    void Awake() {
        if (this.activeAtStart) {
            this.StartTimer();
        }
    }

    public void StartTimer() {
        this.loopTime = 0;
        this.isRunning = true;
        this.endTime = this.targetTime;
    }

    /// <summary>
    /// A repeat of 0 loops forever, because OnFinishTimer only stops once targetLoop is at least 1.
    /// </summary>
    public void StartTimer(float interval , int repeat = 1 , float timeRnd = 0) {
        this.targetTime = interval;
        this.targetTimeRandom = timeRnd;
        this.targetLoop = repeat;
        this.StartTimer();
    }

    public void StopTimer() {
        this.isRunning = false;
    }

    public float GetProgress() {
        return this.curTime / this.targetTime;
    }

    private void OnFinishTimer() {
        this.curTime = 0;
        this.loopTime++;
        this.OnTimeEvents.Invoke();
        if (this.targetLoop >= 1 && this.loopTime >= this.targetLoop) {
            this.StopTimer();
            return;
        }

        if (this.targetTimeRandom != 0) {
            // Example: targetTime 2 with targetTimeRandom 0.5 gives an end time anywhere from 1.5
            // to 2.5.
            this.endTime = this.targetTime + UnityEngine.Random.Range(-1f , 1f) * this.targetTimeRandom;
        }
        else {
            this.endTime = this.targetTime;
        }
    }

    void Update() {
        if (!this.isRunning) {
            return;
        } 

        if (!this.enabled) {
            return;
        }
        
        this.curTime += Time.deltaTime;
        if (this.curTime >= this.endTime) {
            this.OnFinishTimer();
        }
    }
}
