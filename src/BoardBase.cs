/*
 * A player-dragged paddle that loads its prefab from a board sheet row and sets the sprite and box
 * collider to a base size of 1.2 by 0.2. OnBeginMov and OnEndMov bracket a drag, and the first
 * drag also starts the game through the scene. On each DoFixedUpdate the board's y is pinned if it
 * has sunk, and while dragging its x follows the mouse through a weighted blend kept inside
 * BoardDragLimitVec, whose x is the left limit and y the right. ResetBoard and ShortenBoard
 * rescale the board from its base size.
 */
using DG.Tweening;
using FenvaNix;
using UnityEngine;

public class BoardBase : CBallEntity
{
    private StandardGameScene _curScene;
    private BoardRowData _boardRowData;
    private Camera _curCamera;
    private bool _bMove = false;
    private Collision2DDivertor _collision2DDivertor;
    private BoxCollider2D _curBoxCollider2D;
    
    /// <summary>
    /// World x offset between the mouse and the board at drag start, so the grab point stays under
    /// the cursor.
    /// </summary>
    private float _begin_Mov_Mouse_Board_Dis = 0;

    private Bounds _curBounds;
    private float _curTruePosX;
    private float _deltaX;
    private float _curMovTargetPosX;
    private float _lastMovTargetPosX;//暂存上一帧位置
    
    private float _resultMovTargetPosX;
    
    private Vector2 _originalSpriteSize = new Vector2(1.2f, 0.2f);
    
    /// <summary>
    /// Set once at construction; if the fixed step were 0.02 and BoardMovSpeed 10, the weight would
    /// be 0.2.
    /// </summary>
    private readonly float _dragFollowWeight = Time.fixedDeltaTime * MyDefine.BoardMovSpeed;
    private float _originalPosY;
    /// <summary>
    /// Current size as a fraction of the base size, where 1 is full width.
    /// </summary>
    private float _curPercent = 1f;

    private bool bEnableLeftDrag = true;
    private bool bEnableRightDrag = true;

    public BoardBase(int key, StandardGameScene curscene, Camera curCamera)
        : base(curscene)
    {
        _curCamera = curCamera;
        _boardRowData =
            WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BoardSheetData>(string.Empty).GetRowData(key);
        _curScene = curscene;
        transform.gameObject.layer = MyDefine.LayerBoard;
        if (_boardRowData != null)
        {
            LoadGameObject(_boardRowData.resPath);
            transform.localScale = Vector3.one;
        }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            CurSpriteRenderer.size = _originalSpriteSize; 
            if (collider2D != null)
            {
                _curBoxCollider2D = (BoxCollider2D) collider2D;
                _curBoxCollider2D.size = _originalSpriteSize;

                if ((_collision2DDivertor = collider2D.gameObject.GetComponent<Collision2DDivertor>()) == null)
                {
                    _collision2DDivertor = collider2D.gameObject.AddComponent<Collision2DDivertor>();
                }
                _collision2DDivertor.onCollisionStay2D += _collision2DDivertor_onCollisionStay2D;
            }

            _originalPosY = loadGameobject.transform.position.y;
        }
    }

    public void OnBeginMov()
    {
        _bMove = true;
        // MyDefine.IsFirstDrag is shared state, so only the first drag after it is set calls
        // GameBegin.
        if (MyDefine.IsFirstDrag)
        {
            Debug.Log(" first drag now");
            _curScene.GameBegin();
            MyDefine.IsFirstDrag = false;
        }

        _begin_Mov_Mouse_Board_Dis = _curCamera.ScreenToWorldPoint(Input.mousePosition).x - transform.position.x;
    }

    public void OnEndMov()
    {
        _bMove = false;
        _begin_Mov_Mouse_Board_Dis = 0;
    }

    /// <summary>
    /// Computes the target x from the mouse minus the grab offset and compares it with the last
    /// accepted target. The leading sprite edge is tested against the limits: the right edge when
    /// moving right, the left edge otherwise. Once an edge reaches a limit, movement further that
    /// way is rejected, and the first move back re-enables that side and is accepted.
    /// _lastMovTargetPosX is only updated when neither side is blocked.
    /// </summary>
    private bool DragLimitDetect()
    {
        _resultMovTargetPosX = _curMovTargetPosX = _curCamera.ScreenToWorldPoint(Input.mousePosition).x - _begin_Mov_Mouse_Board_Dis;
        _deltaX = _curMovTargetPosX - _lastMovTargetPosX;
        _curBounds = CurSpriteRenderer.bounds;
        if (_deltaX > 0)
        {
            _curTruePosX = _curBounds.center.x + _curBounds.extents.x;
        }
        else
        {
            _curTruePosX = _curBounds.center.x - _curBounds.extents.x;
        }

        if (_curTruePosX <= MyDefine.BoardDragLimitVec.x)
        {
            bEnableLeftDrag = false;
        }
        else if(_curTruePosX >= MyDefine.BoardDragLimitVec.y)
        {
            bEnableRightDrag = false;
        }
        
        if (!bEnableLeftDrag)
        {
            if (_deltaX < 0)
            {
                return false;
            }

            bEnableLeftDrag = true;
            return true;
        }

        if (!bEnableRightDrag)
        {
            if (_deltaX > 0)
            {
                return false;
            }

            bEnableRightDrag = true;
            return true;
        }
        
        _lastMovTargetPosX = _curMovTargetPosX;
        return true;
    }
    
    private float resultPosX = 0;

    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();

        if (loadGameobject != null)
        {
            // The y is reset only when the board has dropped more than 0.1 below its starting
            // height; x is kept.
            if (_originalPosY - loadGameobject.transform.position.y > 0.1f)
            {
                loadGameobject.transform.position = new Vector3(loadGameobject.transform.position.x, _originalPosY);
            }
        }
        if (_bMove)
        {
            if (!DragLimitDetect())
            {
                return;
            }

            // Blends target and current x by _dragFollowWeight; with weight 1.2, target 2 and current
            // 1 gives 2.2.
            resultPosX = _resultMovTargetPosX * _dragFollowWeight + (1f - _dragFollowWeight) * SelfPos.x;
            // Keeps half the width inside the limits; with limits -2 and 2, width 1.2 and a result
            // of 1.7, the right edge 2.3 passes 2, so x becomes 1.4.
            if (resultPosX + CurSpriteRenderer.size.x / 2f >= MyDefine.BoardDragLimitVec.y)
            {
                resultPosX = MyDefine.BoardDragLimitVec.y - CurSpriteRenderer.size.x / 2f;
            }
            else if (resultPosX - CurSpriteRenderer.size.x / 2f <= MyDefine.BoardDragLimitVec.x)
            {
                resultPosX = MyDefine.BoardDragLimitVec.x + CurSpriteRenderer.size.x / 2f;
            }
            SelfPos = new Vector2(resultPosX, SelfPos.y);
        }
    }

    /// <summary>
    /// Takes a fraction, not a percentage, scales both width and height at once, and needs the
    /// collider set up in InitGameObject.
    /// </summary>
    public void ResetBoard(float percent)
    {
        _curPercent = percent;
        Vector2 size = _originalSpriteSize * _curPercent;
        _curBoxCollider2D.size = size;
        CurSpriteRenderer.size = size;
    }
    /// <summary>
    /// Takes a percentage, so 50 means half width. Only the width is tweened, from the current
    /// fraction over 1 s, while the height stays at base. _curPercent changes only when the tween
    /// completes.
    /// </summary>
    public void ShortenBoard(float percent)
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_Board_Short);
        DOVirtual.Float(_curPercent, percent / 100, 1f, delegate(float value)
        {
            if (CurSpriteRenderer == null)
            {
                return;
            }

            Vector2 size = new Vector2(_originalSpriteSize.x * value, _originalSpriteSize.y);
            _curBoxCollider2D.size = size;
            CurSpriteRenderer.size = size;
        }).SetEase(Ease.Linear).OnComplete(delegate
        {
            _curPercent = percent / 100;
        });
    }
    
    public Vector2 SelfPos
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
    }

    private void _collision2DDivertor_onCollisionStay2D(Collision2D obj)
    {
    }

    /// <summary>
    /// Besides unhooking the handler, the width fraction is reset to 1.
    /// </summary>
    public override void DoDestroy()
    {
        base.DoDestroy();
        if (_collision2DDivertor != null)
        {
            _collision2DDivertor.onCollisionStay2D -= _collision2DDivertor_onCollisionStay2D;
            _collision2DDivertor = null;
        }

        _curPercent = 1f;
    }
}
