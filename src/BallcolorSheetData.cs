using UnityEngine;
//*  球球颜色转换表

public class BallcolorSheetData : WSheetData<BallcolorRowData>{


}
