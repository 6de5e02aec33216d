/*
 * Row type and sheet asset for scenes: path, gravityScale, music, initBallCount and gameType.
 */
using UnityEngine;
[System.Serializable]
public class SceneRowData : WRowData {
    public string scenePath;
    public float gravityScale;
    public int music;
    public int initBallCount;
    public int gameType;
}
public class SceneSheetData : WSheetData<SceneRowData>
{
}
