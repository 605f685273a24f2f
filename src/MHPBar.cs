/*
 * Shows one side's ball count. Update polls BallManager, and a change moves the switch child to
 * that index. A drop also fires a pooled particle, tinted by side, and shakes the bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MHPBar : MonoBehaviour
{
    public UISwitchChild    switchChild;
    public int              UID;
    public Text             extraText;
    public BhvEasyPool      easyPool;

    private bool            isShake;
    private int             lastSaveHp;
    private void OnHPChange(int newValue, int oldValue)
    {
        var pos = switchChild.GetChildPosition(newValue);
        switchChild.index = newValue;

        // Only losses play the effect. lastSaveHp starts at 0, so a first nonzero count just sets
        // the index.
        if (oldValue > newValue)
        {
            var particle = easyPool.Get().GetComponent<ParticleSystem>();
            var main = particle.main;
            main.startColor = new ParticleSystem.MinMaxGradient((UID == 1) ? new Color(0, 0.7254902f, 1) : new Color(1, 0, 0));
            particle.transform.position = pos;
            particle.Stop();
            particle.Play();
            // isShake blocks overlapping shakes until the current one ends.
            if (!isShake)
            {
                isShake = true;
                transform.DOShakePosition(0.5f, 10, 50, 90, false, true).onComplete += delegate() { isShake = false; };
            }
        }
    }

    void Update()
    {
        int count = BallManager.Instance.GetBallCount(UID);
        if (lastSaveHp != count)
        {
            OnHPChange(count, lastSaveHp);
            lastSaveHp = count;
        }

        if(count >= 7)
        {
            // From 7 balls up, the text shows count minus 5, so 9 balls shows 4.
            extraText.text = (count - 5).ToString();
        }
        else
        {
            extraText.text = "";
        }
    }
}
