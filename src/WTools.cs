/*
 * Static helpers for localized text lookup, list copying, per-project bundle folder names and
 * recursive layer setting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 工具方法
/// </summary>
public static class WTools {

    //多语言文本: 中文取 chinese 列, 其它语言取 english 列
    public static string GetLanguageText(int id, SystemLanguage language) {
        TextRowData row = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<TextSheetData>().GetRowData(id);
        // A missing row yields an empty string rather than an error.
        if (row == null) {
            return string.Empty;
        }
        switch (language) {
        case SystemLanguage.Chinese:
        case SystemLanguage.ChineseSimplified:
        case SystemLanguage.ChineseTraditional:
            return row.chinese;
        default:
            return row.english;
        }
    }

    //可修改的副本
    public static List<T> ToDynList<T>(IEnumerable<T> source) {
        // Returns a new list, so adding or removing items leaves source unchanged.
        return new List<T>(source);
    }

    //工程的资源包目录(相对资源根目录, 不带末尾的 "/")
    public static string GetAssetPathPrefix(EResourcesProject project) {
        if (project == EResourcesProject.Resources) {
            return WDefine.project_resources_bundle_folder_name;
        }
        // Every project other than Resources uses its enum name in lower case as its folder.
        return project.ToString().ToLower();
    }

    public static void SetLayer(GameObject go, int layer, bool recursive) {
        go.layer = layer;
        // Descends through every child, so the whole hierarchy below go gets the layer.
        if (recursive) {
            foreach (Transform child in go.transform) {
                SetLayer(child.gameObject, layer, true);
            }
        }
    }
}
