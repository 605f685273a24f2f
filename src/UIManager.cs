/*
 * Keeps the latest instance in a static field on Awake; CreateWindow scans the prefab list in
 * order, instantiates the first prefab carrying a T component under this object, activates it and
 * returns that component, or default(T) when none matches.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TelbeNex;

public class UIManager : MonoBehaviour
{
    public static  UIManager Instance;

    [Header("===== 游戏UI预制 =====")]
    public UIPreafbData _myUIPrefabsWindow;

    void Awake()
    {
        Instance = this;
    }

    public   T CreateWindow<T>()
    {
        foreach (GameObject item in _myUIPrefabsWindow.UIPerfabArr)
        {
            if (item.GetComponent<T>() != null)
            {
                GameObject element =  GameObject.Instantiate(item);
                // Passing false keeps the prefab's local layout instead of its world position.
                element.transform.SetParent(transform, false);
                element.gameObject.SetActive(true);
                return element.GetComponent<T>();
            }
        }
        return default(T);
    }
}
