/*
 * Drives one page of the ball-skin collection grid. Init runs its setup only once: it fixes the
 * page's first skin index at ten per page, names each cell with its global skin index and wires
 * its button to read that name back and send OnCellBallSelected to ancestors. Every Init call,
 * first or later, ends in OnUpdateData, which places the selection marker over the equipped skin
 * when it is on this page, shows only unlocked cells, turns on shine for high-rated skins and
 * refreshes the unlocked count text. The pop-in animation runs only during the first Init and only
 * on the current page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TelbeNex;

public class MUIPanelBallCtrl : MonoBehaviour {
    
    // ui component
    public UISwitchChild gridSlot;  //摆放ball的位置
    public UISwitchChild gridBall;  //使用中的ball
    public Text collectionText;
    public GameObject selectQuad;

    public int boxIndex;     //第几页
    public int cellIndexOffset; //第几页中的偏移量
    public int cellCount;   //每一页显示的数量
    public bool hasInited;

    private bool isCurrentPage;

    public void Init(int _boxIndex,int _curPage)
    {
        // Recomputed on every call, before the early return, so later refreshes know whether this
        // page is shown.
        isCurrentPage =  _boxIndex == _curPage;
        if (hasInited)
        {
            OnUpdateData();
            return;
        }

        boxIndex = _boxIndex;

        // Page size is fixed at ten here regardless of how many cells the grid holds: page 2
        // starts at skin 20.
        cellIndexOffset = (boxIndex * 10);

        //取消当前装备
        selectQuad.gameObject.SetActive(false);

        //展示可装备(已解锁)的格子列表
        cellCount = gridBall.transform.childCount;
        for (int i = 0; i < cellCount; i++)
        {
            Transform cellObj = gridBall.transform.GetChild(i);
            cellObj.name = (i + cellIndexOffset).ToString();  
            cellObj.GetComponent<UIAtlasFrame>().index = i + cellIndexOffset;

            // cellObj is declared inside the loop, so each handler captures its own cell; an
            // unparsable name would select skin 0.
            cellObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                int index = 0;
                int.TryParse(cellObj.name, out index);
                OnCellIndexTouch(index);
            });
        }

        // Runs before hasInited is set, which is what lets the first-time animation play.
        OnUpdateData();

        hasInited = true;
    }

    private void OnUpdateData()
    {
        int curEquip = GameData.Instance.selectSkin;

        if (curEquip >= cellIndexOffset && curEquip < cellIndexOffset + cellCount)
        {
            selectQuad.gameObject.SetActive(true);
            // Marker sits over the slot at the skin's position within the page, raised 2 world
            // units.
            selectQuad.transform.position = gridSlot.GetChildPosition(curEquip - cellIndexOffset) +  new Vector3(0,2,0);
        }
        else
        {
            selectQuad.gameObject.SetActive(false);
        }

        int equipCount = 0;
        
        for (int i = 0; i < cellCount; i++)
        {
            Transform cellObj = gridBall.transform.GetChild(i);

            int index = i + cellIndexOffset;
            bool isUnlock = GameData.Instance.IsSkinUnlock(index);

            cellObj.transform.gameObject.SetActive(isUnlock);

            if (isUnlock)
            {
                equipCount++;
            }

            int rate = GameConfig.GetBallRate(index);

            //颜色越高，光泽越亮
            cellObj.GetComponent<Coffee.UIExtensions.UIShiny>().enabled = rate >= 5;

            //第一页中的球 有解锁播放动画
            if (isCurrentPage & isUnlock && !hasInited)
            {
                cellObj.transform.localScale = new Vector3(0,0,0);
                // Each unlocked cell waits 0.1 seconds longer than the previous one: the third
                // starts after 0.4 seconds.
                cellObj.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.1f + equipCount * 0.1f).SetEase(Ease.OutBack);
            }
        }

        // Shows unlocked cells over all cells on the page, such as 7/10.
        collectionText.text = "Collection - " + equipCount + "/" + cellCount;
    }

    void OnCellIndexTouch(int index)
    {
        //发送给父类 接受通知
        SendMessageUpwards("OnCellBallSelected", index);
        AudioManager.Instance.Play("btn_click");
    }

    void Update()
    {

    }
}
