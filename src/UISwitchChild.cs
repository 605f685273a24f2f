/*
 * Drives the children of a parent transform from one clamped integer index. Assigning index clamps
 * it, then visits every child and works out an on/off state from the mode. That state is applied
 * either as the child's active flag or as 1 or 0 on its UIFrameIndex. isReverse makes the visit
 * start from the last child.
 */
using UnityEngine;
[AddComponentMenu("UI/Behavior/SwitchChild")]
public class UISwitchChild : MonoBehaviour {
	public enum MODE
	{
		SELECT_ONE,
		DISPLAY_COUNT,
		HIDE_COUNT
	}

	public enum ACTION
	{
		OBJECT_ACTIVE,
		FRAME_INDEX
	}

	[Tooltip("应用的父对象, 默认为自身")]
	public Transform parent;

	[Tooltip("比较模式,SELECT_ONE = 显示等于index 的子节点,\n DISPLAY_COUNT = 显示指定数量的子节点,\n HIDE_COUNT = 隐藏指定数量的子节点")]
	public MODE mode;

	[Tooltip("比较模式,OBJECT_ACTIVE = 显示或隐藏,\n FRAME_INDEX = 设置 FRAME_INDEX 的值")]
	public ACTION action;

	[SerializeField]
	private int _index;

	[Tooltip("是否翻转序号,适合反向改变子节点的状态,比如格斗游戏中左右两边方向不同的条")]
	public bool isReverse;
	void Awake(){
		if (parent == null)
			parent = transform;
	}
	public int index{
		get {
			return _index;
		}
		set {
			// SELECT_ONE names a single child, so its ceiling is childCount - 1, while the count
			// modes allow childCount. With 5 children, 7 becomes 4 or 5, and -2 becomes 0.
			int maxIndex = mode == MODE.SELECT_ONE ? parent.childCount - 1 : parent.childCount;
			if (value > maxIndex)
				value = maxIndex;
			if (value < 0)
				value = 0;
			// Children are refreshed only here, before the field is stored, so editing _index
			// directly leaves them unchanged.
			UpdateFromIndex (value);
			_index = value;		
		}
	}

	public Vector3 GetChildPosition(int index){
		int maxIndex = parent.childCount - 1;
		if (index > maxIndex)
			index = maxIndex;
		if (index < 0)
			index = 0;
		Transform child =  parent.GetChild(isReverse ? (maxIndex - index) : index);
		Vector3 vec = new Vector3 ();
		if (child)
			vec = child.position;
		return vec;
	}

	/// <summary>
	/// This equals the setter's ceiling in the count modes but is one above it for SELECT_ONE.
	/// </summary>
	public int GetMaxIndex(){
		return parent.childCount;
	}

	//更新显示
	void UpdateFromIndex(int value){
		for (int i = 0; i < parent.childCount; i++) {
			bool displayFrame = false;
			// With isReverse and 4 children, i = 0 visits child 3, so counts fill from the end.
			Transform target = parent.GetChild(isReverse ? (parent.childCount-1 -i) : i);
			switch (mode) {
			case MODE.SELECT_ONE:
				displayFrame = i == value;
				break;
			case MODE.HIDE_COUNT:
				// This is the inverse of DISPLAY_COUNT: value 2 turns off the first two visited
				// children and turns on the rest.
				displayFrame = i < value ? false : true;
				break;
			case MODE.DISPLAY_COUNT:
				displayFrame = i < value;
				break;
			}
			switch (action) {
			case ACTION.OBJECT_ACTIVE:
				target.gameObject.SetActive (displayFrame);
				break;
			case ACTION.FRAME_INDEX:
				UIFrameIndex UIF = target.GetComponent<UIFrameIndex> ();
				// Children without a UIFrameIndex are skipped.
				if (UIF)
					UIF.index = displayFrame ? 1 : 0;
				break;
			}
		}
	}
	
}
