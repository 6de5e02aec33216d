/*
 * Row type and sheet asset holding speedProbability and shootRange6 to shootRange8 as raw strings.
 */
using UnityEngine;
[System.Serializable]
public class ShootangleRowData : WRowData {
    public string speedProbability;
    public string shootRange8;
    public string shootRange7;
    public string shootRange6;
}
public class ShootangleSheetData : WSheetData<ShootangleRowData>
{
}
