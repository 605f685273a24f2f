/*
 * Records an unlock of a scene or a board in GameData and creates its showcase model for the given
 * index; Start plays an unlock sound after 0.3 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using TelbeNex;

public class MUITipsUnlock : MonoBehaviour
{

    public enum TipsType
    {
        UnlockScene,
        UnlockBoard
    }

    public void Init(TipsType type, int index)
    {
        if (type == TipsType.UnlockScene)
        {
            GameData.Instance.UnlockScene(index);
            StaticModelManager.Instance.CreateShowSceneSkin(index);
        }else if (type == TipsType.UnlockBoard)
        {
            GameData.Instance.UnlockBoard(index);
            StaticModelManager.Instance.CreateShowcaseBoard(index);
        }
    }

    private void Start()
    {
        AudioManager.Instance.DelayPlay(0.3f, "get_star4");
    }

}
