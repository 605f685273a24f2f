/*
 * Counts a float timer down to zero once per frame while it is unpaused. It writes the value to a
 * Text label in the chosen format and fires finishEvents on reaching zero. StartTimer sets the
 * target and unpauses, and StopTimer pauses and can fire the events early. Find locates a timer by
 * its tag among an object's children.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITextTimer : MonoBehaviour {
	static System.Collections.Generic.Dictionary<string ,UITextTimer> _timer_dics = new System.Collections.Generic.Dictionary<string, UITextTimer>();
	public enum TIMER_TYPE
	{
		INTER,					//整数
		PERCENTAGE,				//百分比
		TIMER_MINUTE,			//计时
		TIMER_SECOND,			//计时
		TIMER_MS,				//计时
	}

	public Text textLabel;

	string finishLabelString = "";

	[Tooltip("tooltip: 显示时间类型,NUMBER = 普通，TIMER_MINUTE =显示到分钟，TIMER_SECOND=显示到秒钟")]
	public TIMER_TYPE timeType = TIMER_TYPE.TIMER_SECOND;

	[Tooltip("用于搜索的标签，可以被BhvTextTimer 搜索到(未实装)")]
	public string timerTag = "";
	public float targetTimer = 9.9f;        //时间封顶值
	public float timer = 0f;

	public UnityEvent finishEvents;

	public bool isPause = true;				//是否暂停, 上电默认 = true

	public bool activeAtStart = false;      //上电时开始计时
	void Awake(){
		if (textLabel == null)
			textLabel = GetComponent<Text>();
		// This starts from the inspector's targetTimer; otherwise isPause stays true until
		// StartTimer is called.
		if (activeAtStart)
			StartTimer (targetTimer, finishLabelString);
	}

	//寻找包含标签的计时器
	public static UITextTimer Find(GameObject obj, string tag){
		// The search includes obj itself and returns the first tag match, or null when none
		// matches.
		UITextTimer[] ds = obj.GetComponentsInChildren<UITextTimer> ();
		foreach (UITextTimer d in ds) {
			if (d.timerTag == tag) {
				return d;
			}
		}
		return null;
	}

	public void StartTimer(float timeSecond, string finishText = "", string tag = "" ){		//计时开始
		// Empty arguments keep the previous tag and finish text.
		if (tag != "")
			timerTag = tag;
		if (finishText != "")
			finishLabelString = finishText;
		targetTimer = timeSecond;
		timer = targetTimer;
		isPause = false;
	}
	public void StopTimer( bool forceTrigger = false){	//时间停止
		isPause = true;
		if(forceTrigger)
			OnFinishTimer ();
	}
	public float getPercentage(){
		// This is the fraction of time elapsed: a target of 10 and a timer of 2.5 give 0.75.
		return	Mathf.Clamp(1 - (timer / targetTimer),0,1);
	}
	// Update is called once per frame
	void Update () {
		if (isPause)
			return;
		timer -= Time.deltaTime;
		// On the finishing frame the label is not refreshed, so it keeps the last value shown.
		if (timer <= 0) {
			isPause = true;
			//到点了
			OnFinishTimer();
			return;
		}
		UpdateText ();
	}

	void OnFinishTimer(){
		finishEvents.Invoke ();
	}

	void UpdateText(){
		if(textLabel == null)
			return;
		string displayTimer = "";
		switch(timeType){
		case TIMER_TYPE.INTER:
			displayTimer = Mathf.RoundToInt(timer).ToString();
			break;
		case TIMER_TYPE.PERCENTAGE:
			// The elapsed percent is floored, so 0.756 shows as "75%".
			displayTimer = Mathf.Floor(getPercentage() * 100).ToString() + "%";
			break;
		case TIMER_TYPE.TIMER_MINUTE:
			displayTimer = ParseTimeStamp(timer,"min");
			break;
		case TIMER_TYPE.TIMER_SECOND:
			displayTimer = ParseTimeStamp(timer,"sec");
			break;
		case TIMER_TYPE.TIMER_MS:
			displayTimer = ParseTimeStamp(timer,"ms");
			break;
		}
		textLabel.text = displayTimer;
	}

	static string ParseTimeStamp(float timeStamp, string timerUnit = "sec"){
		// For example, 3725.5 seconds is 3725500 ms, which splits into 500 ms, 5 s, 2 min and 1 h.
		// That shows as "01:02:05" for "sec", "01:02" for "min" and "01:02:05:500" for "ms". Hours
		// wrap at 24, and unknown units use the "sec" layout.
		float ms = timeStamp * 1000;
		string hmsString = "";
		float miliSec = Mathf.Floor(ms % 1000);
		float second = Mathf.Floor((ms / 1000) % 60);
		float minute = Mathf.Floor((Mathf.Floor(ms / 1000 / 60)) % 60);
		float hour = Mathf.Floor((Mathf.Floor(ms / 1000 / 60 / 60)) % 24);
		string mSec = ((miliSec < 10) ? "00" : (miliSec < 100) ? "0" : "") + miliSec;
		string sec = ((second < 10) ? "0" : "") + second;
		string min = ((minute < 10) ? "0" : "") + minute;
		string ho = ((hour < 10) ? "0" : "") + hour;
		switch (timerUnit) {
		case "ms":
			hmsString = ho + ":" + min + ":" + sec + ":" + mSec;
			break;
		case "min":
			hmsString = ho + ":" + min;
			break;
		case "sec":
			hmsString = ho + ":" + min + ":" + sec;
			break;
		default:
			hmsString = ho + ":" + min + ":" + sec;
			break;
		} 
		
		return hmsString;
	}
}
