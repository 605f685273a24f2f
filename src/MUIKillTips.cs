/*
 * Shows a kill-bonus banner for each "OnGameKillBonus" message, listening only while enabled. The
 * count is capped at 6; it picks the icon and number frames, with the text frame 0 up to 5 and 1
 * at 6.
 */
using UnityEngine;

public class MUIKillTips : MonoBehaviour {
    public UIFrameIndex     killIcon;
    public UIFrameIndex     killNumber;
    public UIFrameIndex     killText;
    public Animation        killAnimation;
    public GameObject       content;

    void Awake()
    {
        content.SetActive(false);
    }

    void OnEnable()
    {
        TelbeNex.MessageCenter.Instance.On("OnGameKillBonus", OnGameKillBonus);
    }

    void OnDisable()
    {
        TelbeNex.MessageCenter.Instance.Off("OnGameKillBonus", OnGameKillBonus);
    }

    void OnGameKillBonus(object _index, object _uid)
    {
        // Unboxing requires the message to carry an int.
        int index = (int)_index;
        if (index > 6)
            index = 6;

        content.gameObject.SetActive(true);
        // The sound index is also raised to at least 1, while the frames use the value as it is.
        AudioManager.Instance.Play("shoot_good" + Mathf.Clamp(index,1,6));

        killIcon.index = index;
        killNumber.index = index;
        killText.index = index <= 5 ? 0 : 1;
        // Stopping first restarts the animation when kills arrive in quick succession.
        killAnimation.Stop();
        killAnimation.Play();
    }
}
