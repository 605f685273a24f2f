using UnityEngine;

/// <summary>
/// All board layouts, and the base board prefabs in the order of BoardData.BoardType, for the
/// showcase (StaticModelManager.CreateShowcaseBoard).
/// </summary>
public class BoardGroupData : ScriptableObject
{
    public BoardData[] BoardDataArray;

    public GameObject[] BaseBoardPrefabs;
}
