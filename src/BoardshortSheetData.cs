/*
 * Row type and sheet asset pairing a leftBall count with a boardLen value.
 */
using UnityEngine;
[System.Serializable]
public class BoardshortRowData : WRowData {
    public int leftBall;
    public float boardLen;
}
public class BoardshortSheetData : WSheetData<BoardshortRowData>
{
}
