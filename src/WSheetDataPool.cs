/*
 * Loads sheet assets like the base pool, but picks the first ScriptableObject in each bundle. Each
 * loaded sheet is indexed by its runtime type, so GetSheet can find it by type or by asset name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表格池: the sheet assets (WSheetData subclasses), looked up by their type once loaded.
/// </summary>
public class WSheetDataPool : WPool {

    private Dictionary<Type, ScriptableObject> _type2sheet = new Dictionary<Type, ScriptableObject>();

    public T GetSheet<T>() where T : ScriptableObject {
        return GetSheet<T>(string.Empty);
    }

    //sheetName 为空时按类型取
    public T GetSheet<T>(string sheetName) where T : ScriptableObject {
        ScriptableObject sheet;
        // Keys are exact runtime types, so asking for a base class of a sheet finds nothing.
        _type2sheet.TryGetValue(typeof(T), out sheet);
        if (!string.IsNullOrEmpty(sheetName)) {
            sheet = null;
            foreach (UnityEngine.Object asset in _assets.Values) {
                // Matching ignores case; if several loaded sheets share the name, the last one
                // enumerated wins.
                if (asset is T && string.Equals(asset.name, sheetName, StringComparison.OrdinalIgnoreCase)) {
                    sheet = (T)asset;
                }
            }
        }
        if (sheet == null) {
            Debug.LogError("表格未加载: " + typeof(T) + " " + sheetName);
        }
        return sheet as T;
    }

    protected override UnityEngine.Object PickAsset(AssetBundle bundle) {
        ScriptableObject[] sheets = bundle.LoadAllAssets<ScriptableObject>();
        return sheets.Length > 0 ? sheets[0] : null;
    }

    protected override void OnAssetLoadBack(string path, UnityEngine.Object asset) {
        if (asset is ScriptableObject) {
            // A later sheet of the same type replaces the earlier entry.
            _type2sheet[asset.GetType()] = (ScriptableObject)asset;
        }
    }
}
