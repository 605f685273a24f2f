/*
 * Keeps this object lined up with a slider's fill rect every frame, in edit mode too. It moves
 * only along the slider's axis and leaves the other two coordinates as they are.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
[AddComponentMenu("UI/Behavior/SliderPin")]
public class UISliderPin : MonoBehaviour {

	public Slider slider;

	// Update is called once per frame
	void Update () {
		// Without an assigned slider the pin stays where it is.
		if (!slider)return;
		float newPos;
		switch (slider.direction)
		{
		case Slider.Direction.LeftToRight:
			// The pin goes to the fill rect's world pivot plus a quarter of its rect width, so a
			// 200-wide fill puts it 50 units past the pivot. The reverse directions subtract that
			// quarter instead.
			newPos = slider.fillRect.position.x + slider.fillRect.rect.width/4;
			transform.position = new Vector3(newPos, transform.position.y, transform.position.z);
			break;
		case Slider.Direction.RightToLeft:
			newPos = slider.fillRect.position.x - slider.fillRect.rect.width/4;
			transform.position = new Vector3(newPos, transform.position.y, transform.position.z);
			break;
		case Slider.Direction.BottomToTop:
			newPos = slider.fillRect.position.y + slider.fillRect.rect.height/4;
			transform.position = new Vector3(transform.position.x, newPos, transform.position.z);
			break;
		case Slider.Direction.TopToBottom:
			newPos = slider.fillRect.position.y - slider.fillRect.rect.height/4;
			transform.position = new Vector3(transform.position.x, newPos, transform.position.z);
			break;
		}
	}
}
