/*
 * Reveals a skin won from the gashapon. Init unlocks a new skin, or for one already owned queues a
 * refund of rate*50+50 coins, then saves. ShowSkinInfo schedules the reveal: title, stars and
 * rarity text are staggered, and the title tween's completion plays tinted particles, the light,
 * the continue button and any refund. The refund is added to coins after Init's save.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MUIGetSkin : MonoBehaviour
{
    public Text                 titleText;
    public Text                 rareText;
    public UISwitchChild        starGroup;
    public Animation            gashaponBall;
    public GameObject           continueButton;
    public GameObject           achLight;
    public UIFrameIndex         gashaponBallColor;
    public ParticleSystem       particle;
    public GameObject           changeToGold;
    public UIRollNumber         changeToGoldText;

    /// <summary>
    /// Pending refund; zero means none. It is cleared after payment so it is paid only once.
    /// </summary>
    private int                 _back_gold;

    public void PlayGetParticle(int star)
    {
        // Includes the particle system itself as well as its children. The main module is a
        // handle, so setting startColor on the local copy still changes the system.
        foreach (ParticleSystem ps in particle.transform.GetComponentsInChildren<ParticleSystem>())
        {
            ParticleSystem.MainModule main = ps.main;
            main.startColor = new ParticleSystem.MinMaxGradient(GetRareColor(star));
        }
        particle.Play();
    }

    void ReturnPlayerGold()
    {
        AudioManager.Instance.Play("reward_coin");
        changeToGold.gameObject.SetActive(true);
        changeToGold.transform.localScale = Vector3.zero;
        changeToGoldText.targetValue = _back_gold;
        GameData.Instance.coins += _back_gold;
        changeToGold.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.InOutBack);
        _back_gold = 0;
    }

    public void Init(int skinId)
    {
        achLight.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(false);

        if (GameData.Instance.IsSkinUnlock(skinId))
        {
            titleText.text = "";
            // For example, a 3-star duplicate refunds 3*50+50 = 200 coins.
            int limitBreakingCoin = GameConfig.GetBallRate(skinId) * 50 + 50;
            _back_gold = limitBreakingCoin;
        }
        else
        {
            GameData.Instance.UnlockSkin(skinId, true);
        }

        gashaponBallColor.index = GameConfig.GetBallRate(skinId) - 1;
        ShowSkinInfo(skinId);
        
        GameData.Instance.SaveGameData();
    }

    void ShowSkinInfo(int skinId)
    {
        StaticModelManager.Instance.SetBallSkin(skinId);

        int star = GameConfig.GetBallRate(skinId);
        starGroup.index = star;

        // The title tween starts at 1.0 s and ends at about 1.2 s, which triggers the reveal.
        // Stars grow from 1.7 s at 0.1 s steps, their sounds start from 1.5 s, and the rarity text
        // grows at 1.9 s.
        float showDelay = 1.5f;

        titleText.DOColor(Color.white, 0.5f).SetDelay(showDelay-0.5f).From(Color.yellow, true);
        titleText.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutBack).From(new Vector3(4, 0, 0), true).SetDelay(showDelay - 0.5f).onComplete = () =>
        {
            AudioManager.Instance.Play("gashapon_open");

            PlayGetParticle(star);

            achLight.gameObject.SetActive(true);
            achLight.transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.5f).From(Vector3.zero, true);

            // Only 3-star and higher skins get the extra star sound.
            if (star > 2)
            {
                AudioManager.Instance.DelayPlay(0.5f, "get_star" + star);
            }

            continueButton.gameObject.SetActive(true);

            continueButton.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 10);

            if (_back_gold > 0)
            {
                ReturnPlayerGold();
            }
        };

        // Assumes starGroup has at least star children.
        for (int i = 0; i < star; i++)
        {
            starGroup.transform.GetChild(i).transform.DOScale(new Vector3(1, 1, 1), 0.4f).
                SetEase(Ease.OutBack).SetDelay(i * 0.1f + showDelay + 0.2f).
                From(Vector3.zero, true);
            
            AudioManager.Instance.DelayPlay((i * 0.1f + showDelay), "point_up" + i);
        }
        rareText.text = GetRareText(star);
        rareText.color = Color.white;

        rareText.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack).SetDelay(showDelay + 0.4f).
            From(Vector3.zero, true);

        rareText.DOColor(GetRareColor(star), 0.5f)
                .SetEase(Ease.OutBack).From(Color.white, true);
    }

    /// <summary>
    /// Ratings 1 to 5 map to localisation keys; any other value returns "???" without a lookup.
    /// </summary>
    string GetRareText(int star)
    {
        string text = "";
        switch (star)
        {
            case 1:
                text = "^normal";
                break;
            case 2:
                text = "^rare";
                break;
            case 3:
                text = "^super_rare";
                break;
            case 4:
                text = "^ultra_rare";
                break;
            case 5:
                text = "^legend";
                break;
            default:
                return "???";
        }
        return Honeti.I18N.instance.getValue(text);
    }

    Color GetRareColor(int star)
    {
        switch (star)
        {
            case 1:
                return Color.white;
            case 2:
                return new Color(0f,0.7f,1f);
            case 3:
                return new Color(0.5f, 0.8f, 0.3f);
            case 4:
                return new Color(0.9f, 0.15f, 0.8f);
            case 5:
                return new Color(1.0f, 0.8f, 0.2f);
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// "buy" is accepted but does nothing here.
    /// </summary>
    public void OnButtonDown(string type)
    {
        switch (type)
        {
            case "buy":
                break;
            case "close":
                AudioManager.Instance.DelayPlay(0.1f, "pop_end", 0.5f);
                GetComponent<UIPopAnimate>().PopEnd();
                break;
        }
    }
}
