using UnityEngine;

/// <summary>
/// The window prefabs of the game UI; UIManager.CreateWindow&lt;T&gt; instantiates the first one
/// that carries a T.
/// </summary>
public class UIPreafbData : ScriptableObject
{
    public GameObject[] UIPerfabArr;
}
