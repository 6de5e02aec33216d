using UnityEngine;
//*  车道球分数表

public class BallshootSheetData : WSheetData<BallshootRowData>{
}
