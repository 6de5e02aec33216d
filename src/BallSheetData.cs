using UnityEngine;
//*  车道球球表

public class BallSheetData : WSheetData<BallRowData>{


}
