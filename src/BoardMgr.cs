/*
 * Owns the scene's single board: it creates it, forwards the per-frame and physics updates, and
 * shortens it as balls die, using shortening-table rows keyed upward from 10001. Each time the
 * live count falls to the current row's leftBall value, the board takes that row's length and the
 * key moves on; OnReborn and OnGameClean reset the key.
 */
using UnityEngine;
using DG.Tweening;
using FenvaNix;

public class BoardMgr  {
	private readonly StandardGameScene _curScene;
	 
	private BoardshortSheetData _boardShortSheetData;


    private int _curKey = 10001;
	
	public BoardMgr(StandardGameScene scene, BoardshortSheetData boardshortSheet)
	{
		_curScene = scene;
	    _boardShortSheetData = boardshortSheet;
    }

	public void CreateBoard (int key, Vector2 pos, Camera worldCamera) {
		CurBoard = new BoardBase(key, _curScene, worldCamera);
		CurBoard.transform.position = pos;
    }

    public void OnReborn()
    {
        _curKey = 10001;
        CurBoard.ResetBoard(0.8f);
    }

    public BoardBase CurBoard
    { get; set; }

    //球死亡时判断是否应该缩短板
    public void OnBallDead (int leftBallCount) {


        // Example: if row 10001 has leftBall 5, the first call with 5 or fewer balls left shortens
        // the board and moves on to row 10002; at most one row is used per call, and a missing row
        // stops all shortening.
        if (_boardShortSheetData.GetRowData(_curKey) != null && leftBallCount <= _boardShortSheetData.GetRowData(_curKey).leftBall  )
        {
            CurBoard.ShortenBoard(_boardShortSheetData.GetRowData(_curKey).boardLen);
            _curKey = _curKey + 1;
		}
	}

    public void DoUpdate() {
		if (CurBoard != null) {
			CurBoard.DoUpdate ();
		}
	}

	public void DoFixedUpdate (){
		if (CurBoard != null) {
			CurBoard.DoFixedUpdate ();
		}
	}

    public void OnGameClean () {
		CurBoard.DoDestroy ();
        _curKey = 10001;
	}
}
