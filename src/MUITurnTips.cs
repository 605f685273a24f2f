/*
 * Shows a short banner when a turn changes. While enabled it listens for OnGameTurnChange through
 * MessageCenter; each message shows localized your-turn or enemy-turn text, colours it and turns
 * the indicator for player 0 or 1, then fades the panel in, grows the background and finally fades
 * out and hides the parts again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TelbeNex;

public class MUITurnTips : MonoBehaviour
{
    
    //ui component
    public CanvasGroup canvasGroup;
    public Image background;
    public Text tipsText;
    public UIFrameIndex targetIndex;
    void Awake()
    {
        background.gameObject.SetActive(false);
        tipsText.gameObject.SetActive(false);
        targetIndex.index = 0;
    }

    private void OnEnable()
    {
        MessageCenter.Instance.On("OnGameTurnChange", OnGameTurnChange);
    }

    private void OnDisable()
    {
        MessageCenter.Instance.Off("OnGameTurnChange", OnGameTurnChange);
    }

    void OnGameTurnChange(object _text, object _uid)
    {
        background.gameObject.SetActive(true);
        tipsText.gameObject.SetActive(true);

        // The second message argument must be a boxed int, or this cast throws.
        int _id= (int)_uid;
        string str = Honeti.I18N.instance.getValue(_id == 0 ? "^your_turn": "^enemy_turn" );
        print(str);
        tipsText.GetComponent<UITextType>().SetText(str, -1);
        // Ids other than 0 and 1 get the enemy text but keep the previous colour and indicator.
        if (_id == 0)
        {
            tipsText.color = new Color(1,0,0);  //红色
            targetIndex.index = 1;
            targetIndex.transform.DOLocalRotate(new Vector3(0,0, -90), 0.5f);
        }            
        else if (_id == 1)
        {
            tipsText.color = new Color(0, 0.8f, 1);   //蓝色
            targetIndex.index = 2;
            targetIndex.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.5f);
        }
            
        
        //open
        canvasGroup.DOFade(1, 0.5f).From(0, true);

        // The fade-out is chained on completion: 0.5 seconds of growth, a 0.5 second delay, then a
        // 0.5 second fade, about 1.5 seconds before the parts are hidden.
        background.transform.DOScaleY(1, 0.5f).From(0, true).SetEase(Ease.InOutBack).onComplete = () =>
        {
            canvasGroup.DOFade(0, 0.5f).SetDelay(0.5f).onComplete = () =>
            {
                background.gameObject.SetActive(false);
                tipsText.gameObject.SetActive(false);
            };
        };
    }
}
