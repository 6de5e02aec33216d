using UnityEngine;

/// <summary>
/// 车道球球表
/// </summary>
[System.Serializable]
public class BallRowData : WRowData {

    //* 球体部分路径
    public string ballPath;
    //* 球体名字
    public string ballName;
    //* 标准尺寸
    public int standardSize;
    //* 大尺寸
    public int bigSize;
    //* 标准基础分
    public int standardScore;
    //* 大尺寸基础分
    public int bigScore;
    //* 碰撞类型
    public int hitType;
    //* 结尾类型
    public int tailType;
    //* 金币
    public int gold;
}
