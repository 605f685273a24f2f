/*
 * Extension methods on Text that pass typing, the skip check and skipping to a UITextType on the
 * same GameObject. Each one first adds that component if it is missing, even the IsSkipable query.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UITextTypeUtility {
	public static void TypeText(this Text label, string text, float speed = 0.05f, UITextType.OnComplete onComplete = null){
		UITextType textType = label.GetComponent<UITextType> ();
		if (textType == null)
			textType = label.gameObject.AddComponent <UITextType> ();
		// Text and speed are set before the completion callback.
		textType.SetText (text, speed);
		textType.SetOnComplete (onComplete);
	}

	public static bool IsSkipable(this Text label){
		UITextType textType = label.GetComponent<UITextType> ();
		if (textType == null)
			textType = label.gameObject.AddComponent <UITextType> ();
		return textType.IsSkipable();
	}

	public static void SkipTypeText(this Text label){
		UITextType textType = label.GetComponent<UITextType> ();
		if (textType == null)
			textType = label.gameObject.AddComponent <UITextType> ();
		textType.SkipTypeText();
	}
}
