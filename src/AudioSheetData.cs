using UnityEngine;
//*  音效表

public class AudioSheetData : WSheetData<AudioRowData>{


}
