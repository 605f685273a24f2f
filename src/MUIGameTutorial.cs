/*
 * Tutorial popup that logs a tutorial-start event and disables arrow drawing while it is open,
 * then re-enables drawing and logs completion when closed.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class MUIGameTutorial : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        AnalyticsEvent.TutorialStart("first_tutorial");
        MUIArrowDraw.Instance.enabled = false;
    }

    public void OnButtonDown(string type)
    {
        if (type == "close")
        {
            MUIArrowDraw.Instance.enabled = true;
            AnalyticsEvent.TutorialComplete("first_tutorial");
            GetComponent<UIPopAnimate>().PopEnd();
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
