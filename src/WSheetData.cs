/*
 * Holds one table of row records as a Unity asset and looks rows up by their key. Rows are
 * serialized in a list, and the key-to-row dictionary is built lazily from that list on first
 * lookup and cleared when rows are taken from another sheet, so the next lookup rebuilds from the
 * current list. The virtual Get helpers turn a raw cell value into a typed value, returning a
 * default such as 0, false, a zero vector or white instead of throwing. The list helpers split
 * text on the characters of one or two separator strings.
 */
using UnityEngine;


using System.Collections.Generic;
/// <summary>
/// T must derive from WRowData and have a parameterless constructor; each concrete sheet subclass
/// fixes T to its own row type.
/// </summary>
public abstract class WSheetData<T> : ScriptableObject where T : WRowData, new()
{
    /// <summary>
    /// Cache of rows by key, empty until key2RowDataDict first fills it from the rows list.
    /// </summary>
    Dictionary<int, T> _key2RowDataDict = new Dictionary<int, T>();
    public Dictionary<int, T> key2RowDataDict
    {
        get
        {
            // An empty cache triggers a rebuild, so a sheet with no rows rescans its empty list on
            // every access. Duplicate keys are logged and skipped, keeping the first row: for rows
            // with keys 5, 7, 5 the dictionary holds two entries and the third row cannot be
            // reached by key.
            if(_key2RowDataDict.Count == 0)
            {
                for(int i = 0, max = _rows.Count; i < max; i++)
                {
                    if (_key2RowDataDict.ContainsKey(_rows[i].key))
                    {
                        Debug.LogError(this.GetType() + ",数据表包含重复ID项目,ID " + _rows[i].key);
                        continue;
                    }
                    _key2RowDataDict.Add(_rows[i].key, _rows[i]);
                }
            }
            return _key2RowDataDict;
        }
    }
    public void CopyDataFromOther(WSheetData<T> holder) {
        // Clearing first makes key2RowDataDict rebuild from the new rows; without it lookups would
        // keep returning the previous rows. The list is shared with holder by reference, not
        // copied.
        _key2RowDataDict.Clear();
        _rows = holder.rows;
    }
    /// <summary>
    /// Private but serialized so Unity stores the rows inside the asset; rows returns this same
    /// list object.
    /// </summary>
    [SerializeField]
    List<T> _rows = new List<T>();
    public List<T> rows
    {
        get
        {
            return _rows;
        }
    }
    //通过id读取对应一行数据
    public T GetRowData(uint key)
    {
        // The key is cast to int for the lookup. A missing key returns null, and the warning is
        // skipped for key 0, so 0 can be passed to mean no row without logging.
        T rowData = null;
        key2RowDataDict.TryGetValue((int)key, out rowData);
        if(rowData == null && key != 0)
        {
            Debug.LogWarning("can't find id:" + key +" in staticdata:" + this.GetType());
        }
        return rowData;
    }
    public T GetRowData(int key)
    {
        // Same lookup as the uint overload without the cast; a missing key gives null, with a
        // warning unless the key is 0.
        T rowData = null;
        key2RowDataDict.TryGetValue(key, out rowData);
        if(rowData == null && key != 0)
        {
            Debug.LogWarning("can't find id:" + key + " in staticdata:" + this.GetType());
        }
        return rowData;
    }


    public virtual byte GetByte(object s,string separator1 = null, string separator2 = null) {
        try
        {
            // Any conversion failure, such as 300 overflowing a byte or text that is not a number,
            // returns 0; the separator parameters are not used by the single-value readers.
            return System.Convert.ToByte(s);
        }
        catch
        {

        }

        return 0;
    }
    public virtual float GetFloat(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // Non-numeric or out-of-range input falls through to 0, so a bad cell and a real 0
            // look the same to the caller.
            return System.Convert.ToSingle(s);
        }
        catch
        {

        }

        return 0;
    }
    public virtual int GetInt32(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // Failure gives 0; for example the text 12.5 cannot be parsed as an integer and yields
            // 0.
            return System.Convert.ToInt32(s);
        }
        catch
        {

        }

        return 0;
    }
    public virtual string GetString(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // Convert.ToString of a null object gives an empty string, so a missing cell comes
            // back as string.Empty.
            return System.Convert.ToString(s);
        }
        catch
        {

        }

        return string.Empty;
    }
    public virtual bool GetBoolean(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            string _s = System.Convert.ToString(s);
            // Only null, empty or exactly 0 read as false; any other text, including false or 00,
            // reads as true.
            if (string.IsNullOrEmpty(_s) || _s == "0")
            {
                return false;
            }

            return true;
        }
        catch
        {

        }

        return false;
    }
    public virtual Vector2 GetVector2(object arg, string separator1 = null, string separator2 = null)
    {
        string _s = System.Convert.ToString(arg);
        // Empty or 0 means a zero vector. Each character of separator1 is a separator, and any
        // part count other than two also gives zero: with a comma, 1.5,2 gives (1.5, 2) but 1,2,
        // splits into three parts and gives zero.
        if (string.IsNullOrEmpty(_s) || _s.Equals("0"))
        {
            return Vector2.zero;
        }

        string[] _strArr = _s.Split(separator1.ToCharArray());
        if (_strArr.Length != 2)
        {
            return Vector2.zero;
        }

        float x = GetFloat(_strArr[0]);
        float y = GetFloat(_strArr[1]);
        return new Vector2(x, y);
    }
    public virtual Vector3 GetVector3(object arg, string separator1 = null, string separator2 = null)
    {
        string _s = System.Convert.ToString(arg);
        if (string.IsNullOrEmpty(_s) || _s.Equals("0"))
        {
            return Vector3.zero;
        }

        // Needs exactly three parts, so 1,2,3 gives (1, 2, 3); each part goes through GetFloat, so
        // one bad part becomes 0 instead of failing the whole vector.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        if (_strArr.Length != 3)
        {
            return Vector3.zero;
        }

        float x = GetFloat(_strArr[0]);
        float y = GetFloat(_strArr[1]);
        float z = GetFloat(_strArr[2]);
        return new Vector3(x, y, z);
    }
    public virtual Color GetColor(object arg, string separator1 = null, string separator2 = null)
    {

        // Starts from white so alpha stays 1; empty input, 0 or a part count other than three
        // returns white.
        Color color = Color.white;
        string _s = System.Convert.ToString(arg);
        if (string.IsNullOrEmpty(_s) || _s.Equals("0"))
        {
            return Color.white;
        }
        
        string[] _strArr = _s.Split(separator1.ToCharArray());

        if (_strArr.Length != 3)
        {
            return color;
        }

        // Parts are 0 to 255 channel values scaled to Unity's 0 to 1 range: 255,128,0 gives r 1, g
        // about 0.502, b 0.
        color.r = GetFloat(_strArr[0]) / 255;
        color.g = GetFloat(_strArr[1]) / 255;
        color.b = GetFloat(_strArr[2]) / 255;
        return color;
    }
    public virtual List<byte> GetByteList(object arg, string separator1 = null, string separator2 = null)
    {
        List<byte> _list = new List<byte>();
        string _s = System.Convert.ToString(arg);
        // Empty segments are skipped, so 1,,2 gives [1, 2] and empty input gives an empty list; a
        // segment that fails conversion still adds 0.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        int i = 0;
        for (int max = _strArr.Length; i < max; i++)
        {
            if (string.IsNullOrEmpty(_strArr[i]))
            {
                continue;
            }

            _list.Add(GetByte(_strArr[i]));
        }
        return _list;
    }
    public virtual List<int> GetIntList(object arg, string separator1 = null, string separator2 = null)
    {
        List<int> _list = new List<int>();
        string _s = System.Convert.ToString(arg);
        // Same splitting as GetByteList, with each non-empty segment parsed by GetInt32.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        int i = 0;
        for (int max = _strArr.Length; i < max; i++)
        {
            if (string.IsNullOrEmpty(_strArr[i]))
            {
                continue;
            }

            _list.Add(GetInt32(_strArr[i]));
        }
        return _list;
    }
    public virtual List<float> GetFloatList(object arg, string separator1 = null, string separator2 = null)
    {
        List<float> _list = new List<float>();
        string _s = System.Convert.ToString(arg);
        // Same rules as the other numeric list readers; a segment like abc adds 0 rather than
        // being dropped.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        int i = 0;
        for(int max = _strArr.Length; i < max; i++)
        {
			if(string.IsNullOrEmpty(_strArr[i]))
			{
				continue;
			}

            _list.Add( GetFloat(_strArr[i]));
        }
        return _list;
    }
    public virtual List<string> GetStringList(object arg, string separator1 = null, string separator2 = null)
    {
        List<string> _list = new List<string>();
        string _s = System.Convert.ToString(arg);
        // Unlike the numeric lists, empty segments are kept: a,,b gives three entries and empty
        // input gives a list holding one empty string.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        int i = 0;
        for(int max = _strArr.Length; i < max; i++)
        {
            _list.Add( _strArr[i]);
        }

        return _list;
    }
    public List<BaseByteList> GetByteListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseByteList> _list = new List<BaseByteList>();
        string _s = System.Convert.ToString(arg);
        // separator1 splits the outer groups and separator2 the items inside each group. Every
        // group adds one BaseByteList even when all its items are empty, so with ; and , the text
        // 1,2;;3 gives [[1,2],[],[3]].
        string[] _strArr = _s.Split(separator1.ToCharArray());
        for(int i = 0; i < _strArr.Length; i++)
        {
            string[] _strArr2 = _strArr[i].Split(separator2.ToCharArray());
            BaseByteList _byteList = new BaseByteList();
            _byteList.list = new List<byte>();
            for(int j = 0; j < _strArr2.Length; j++)
            {
                if (string.IsNullOrEmpty(_strArr2[j]))
                    continue;

                _byteList.list.Add(GetByte(_strArr2[j]));
            }
            _list.Add(_byteList);
        }
        return _list;
    }
    public virtual List<BaseIntList> GetIntListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseIntList> _list = new List<BaseIntList>();
        string _s = System.Convert.ToString(arg);
        // Same two-level split as GetByteListList, with inner items parsed by GetInt32.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        for(int i = 0; i < _strArr.Length; i++)
        {
            string[] _strArr2 = _strArr[i].Split(separator2.ToCharArray());
            BaseIntList _intList = new BaseIntList();
            _intList.list = new List<int>();
            for(int j = 0; j < _strArr2.Length; j++)
            {
                if (string.IsNullOrEmpty(_strArr2[j]))
                    continue;

                _intList.list.Add(GetInt32(_strArr2[j]));
            }
            _list.Add(_intList);
        }
        return _list;
    }
    public virtual List<BaseStringList> GetStringListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseStringList> _list = new List<BaseStringList>();
        string _s = System.Convert.ToString(arg);
        // Two-level split like the numeric versions; here empty inner items are dropped, unlike in
        // GetStringList.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        for(int i = 0; i < _strArr.Length; i++)
        {
            string[] _strArr2 = _strArr[i].Split(separator2.ToCharArray());
            BaseStringList _stringList = new BaseStringList();
            _stringList.list = new List<string>();
            for(int j = 0; j < _strArr2.Length; j++)
            {
                if (string.IsNullOrEmpty(_strArr2[j]))
                    continue;

                _stringList.list.Add(GetString(_strArr2[j]));
            }
            _list.Add(_stringList);
        }
        return _list;
    }
    public virtual List<BaseFloatList> GetFloatListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseFloatList> _list = new List<BaseFloatList>();
        string _s = System.Convert.ToString(arg);
        // Same as GetIntListList but with floats; an unparsable item still adds 0.
        string[] _strArr = _s.Split(separator1.ToCharArray());
        for(int i = 0; i < _strArr.Length; i++)
        {
            string[] _strArr2 = _strArr[i].Split(separator2.ToCharArray());
            BaseFloatList _floatList = new BaseFloatList();
            _floatList.list = new List<float>();
            for(int j = 0; j < _strArr2.Length; j++)
            {
                if (string.IsNullOrEmpty(_strArr2[j]))
                    continue;

                _floatList.list.Add(GetFloat(_strArr2[j]));
            }
            _list.Add(_floatList);
        }
        return _list;
    }
}

/// <summary>
/// Unity's serializer cannot store a list of lists directly, so each inner list is wrapped in a
/// serializable class like this one.
/// </summary>
[System.Serializable]
public class BaseStringList
{
    public List<string> list;
}

[System.Serializable]
public class BaseIntList
{
    public List<int> list;
}

[System.Serializable]
public class BaseFloatList
{
    public List<float> list;
}

[System.Serializable]
public class BaseByteList
{
    public List<byte> list;
}

/// <summary>
/// Adds a third nesting level with the same wrapper approach, holding a list of wrapped string
/// lists.
/// </summary>
[System.Serializable]
public class BaseStringListList
{
    public List<BaseStringList> list;
}

[System.Serializable]
public class BaseIntListList
{
    public List<BaseIntList> list;
}

[System.Serializable]
public class BaseFloatListList
{
    public List<BaseFloatList> list;
}
