using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One board layout: the start positions of both sides' balls (local to the ball groups), the
/// base board it is played on and the player level needed before it can be picked.
/// </summary>
public class BoardData : ScriptableObject
{
    /// <summary>
    /// The base board shapes, one per base board prefab. The prefab arrays (MapGenerator.boardPrefabs,
    /// BoardGroupData.BaseBoardPrefabs) are indexed by these values, and EditorBoardLevel finds the
    /// type from a child named after it.
    /// </summary>
    public enum BoardType
    {
        Square,
        Long,
        Cross,
        Twin
    }

    public List<Vector3> playerPositions = new List<Vector3>();

    public List<Vector3> enemyPositions = new List<Vector3>();

    public BoardType boardType;

    public int levelLimit;

    /// <summary>
    /// The type with exactly this name, e.g. "Cross"; an unknown name throws.
    /// </summary>
    public static BoardType GetBoardTypeFromString(string name)
    {
        return (BoardType)Enum.Parse(typeof(BoardType), name);
    }
}
