using UnityEngine;

/// <summary>
/// 球球颜色转换表
/// </summary>
[System.Serializable]
public class BallcolorRowData : WRowData {

    //* 颜色等级
    public int colorLevel;
    //* 颜色R
    public float colorR;
    //* 颜色G
    public float colorG;
    //* 颜色B
    public float colorB;
}
