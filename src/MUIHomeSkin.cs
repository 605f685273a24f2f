/*
 * Skin picker with ten skins per page. Awake pads the page view to SKIN_MAX/10 pages by cloning
 * the first page. Start selects the saved skin and jumps to its page. A selection takes effect
 * only for unlocked skins, and every selection re-initialises all cells with their index and the
 * current page.
 */
using System;
using UnityEngine;

public class MUIHomeSkin : MonoBehaviour
{
    public UIPageView ballPageView;
    public UnityEngine.UI.Image ballViewer;
    public UISwitchChild ballStar;

    private void Awake()
    {
        // Integer division drops any remainder: SKIN_MAX 45 gives 4 pages.
        int maxPages = (GameConfig.SKIN_MAX / 10);
        int childCount = ballPageView.content.childCount;
        if (childCount < maxPages)
        {
            Transform pickTemplate = ballPageView.content.GetChild(0);
            for (int i = 0; i < maxPages-childCount; i++)
            {
                UnityEngine.Object.Instantiate(pickTemplate).SetParent(pickTemplate.parent);
            }
        }
    }

    void UpdatePages()
    {
        MUIPanelBallCtrl[] cellScripts = ballPageView.GetComponentsInChildren<MUIPanelBallCtrl>();
        for (int i=0; i< cellScripts.Length; i++)
        {
            cellScripts[i].Init(i, ballPageView.page);
        }
    }

    void Start ()
    {
        OnCellBallSelected(GameData.Instance.selectSkin);
        // Ten skins per page, so skin 23 opens page 2.
        int id = GameData.Instance.selectSkin / 10;
        ballPageView.PageTo(id, true);
    }

    public void OnCellBallSelected(int index)
    {
        if (GameData.Instance.IsSkinUnlock(index))
        {
            GameData.Instance.selectSkin = index;
            ballStar.index = GameConfig.GetBallRate(index);
            StaticModelManager.Instance.SetBallSkin(index);
            GameData.Instance.hasNewSkin = false;
        }

        UpdatePages();
    }

    public void OnButtonDown(string type)
    {
        switch (type)
        {
            case "shop":
                // The picker pops out before the shop window is created.
                GetComponent<UIPopAnimate>().PopEnd();
                AudioManager.Instance.Play("btn_click");
                UIManager.Instance.CreateWindow<MUIGameShop>();
                break;
            case "close":
                AudioManager.Instance.Play("btn_click");
                GetComponent<UIPopAnimate>().PopEnd();
                break;
        }
    }

}
