/*
 * Row type and sheet asset for buffs: path, type, min and max continuous time, existProbability.
 */
using UnityEngine;
[System.Serializable]
public class BuffRowData : WRowData {
    public string buffPath;
    public int buffType;
    public float minContinousTime;
    public float maxContinousTime;
    public float existProbability;
}
public class BuffSheetData : WSheetData<BuffRowData>
{
}
