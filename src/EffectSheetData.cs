/*
 * Row type and sheet asset for effect resource paths with delayTime, lastTime and originTime.
 */
using UnityEngine;
[System.Serializable]
public class EffectRowData : WRowData {
    public string resPath;
    public float delayTime;
    public float lastTime;
    public float originTime;
}
public class EffectSheetData : WSheetData<EffectRowData>
{
}
