using UnityEngine;

/// <summary>
/// 车道球分数表
/// </summary>
[System.Serializable]
public class BallshootRowData : WRowData {

    //* 当前分数
    public string curScore;
    //* 出球规则
    public string   shootRule;
    //* 出球间隔
    public string shootInteval;
}
