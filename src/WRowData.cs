using UnityEngine;

/// <summary>
/// 单行数据,继承图表类自动反射获赋值
/// </summary>
[System.Serializable]
public class WRowData {

    //* ID
    public int key;

    /// <summary>
    ///  检测字符串是否有效 ("" & 0代表无效)
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool isValidString(string str) {
        // An empty string and "0" both count as unset table values.
        return (!string.IsNullOrEmpty(str) && str != "0");
    }
}
