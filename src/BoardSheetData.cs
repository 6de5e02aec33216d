/*
 * Row type and sheet asset for board resource paths, width, height and movement speed.
 */
using UnityEngine;
[System.Serializable]
public class BoardRowData : WRowData {
    public string resPath;
    public float boardWidth;
    public float boardHeight;
    public float moveSpeed;
}
public class BoardSheetData : WSheetData<BoardRowData>
{
}
