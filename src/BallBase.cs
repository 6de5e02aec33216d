/*
 * A pooled physics ball that loads its prefab from a ball sheet row, then configures rigidbody,
 * trail, sprite, colour and layer once the object is initialised. Calls to SetLayer, SetBallState
 * or Shoot made before the object or rigidbody exist are queued and replayed after InitGameObject,
 * one every 0.1 s. Channel movement uses MovPath, a queue of points that DoMovPath tweens one
 * after another. Shoot switches the ball to dynamic physics with a launch velocity. Collisions
 * arrive through a Collision2DDivertor handler, which plays sounds and effects and parks the ball
 * on layer 11 when it hits the down wall. DoClean resets state for reuse, and DoDestroy unhooks
 * the handler and restores the physics parts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using FenvaNix;
using UnityEngine;
using Object = System.Object;

public class BallBase : CBallEntity
{
    private StandardGameScene _curScene;
    private BallRowData _ballRowData;
    /// <summary>
    /// Index of this ball in a channel, with -1 meaning none; Shoot and DoClean set it back to -1.
    /// </summary>
    public int CurIndexInChannel = -1;

    private CircleCollider2D _circleCollider2D;
    /// <summary>
    /// Points consumed in queue order by DoMovPath; DoClean clears it.
    /// </summary>
    public Queue<Vector3> MovPath = new Queue<Vector3>();
    /// <summary>
    /// Deferred calls recorded while loadGameobject is null, replayed one every 0.1 s by
    /// BeginExecuteActionQueue.
    /// </summary>
    private Queue<Action> _initGameobjectActionQueue = new Queue<Action>();
    private Color _ballColor;
    private Sprite _curSprite;
    private Rigidbody2D _rigidBody2D;
    private Collision2DDivertor _collision2DDivertor;
    private bool _bIsPutting = false;
    /// <summary>
    /// Radius read in InitGameObject; it is the base for LargenBallCollider and is restored by
    /// DoDestroy.
    /// </summary>
    private float _originalColliderRadius;
    /// <summary>
    /// Sprite size read at the end of InitGameObject; DoubleSize scales it by 1.5 and NormalSize
    /// and DoClean restore it.
    /// </summary>
    private Vector2 _originalSpriteSize;

    private Transform _loadGoTransform;
    /// <summary>
    /// Caches loadGameobject.transform on first access after loading and stays null before that.
    /// </summary>
    private Transform LoadGoTransform {
        get {
            if (null == _loadGoTransform && loadGameobject != null)
            {
                _loadGoTransform = loadGameobject.transform;
            }
            return _loadGoTransform;
        }
        set => _loadGoTransform = value;
    }

    public BallBase(int key,StandardGameScene curscene, Vector2 pos, int ballLevel, Sprite curSprite)
        : base(curscene)
    {
        CurBallLevel = ballLevel;
        BIsDoubledSize = false;
        BNeedShootImmediately = false;
        BIsExtra = false;
        // The row is looked up by key; without a row no prefab is loaded, but the position below
        // is still applied.
        _ballRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>(string.Empty).GetRowData(key);
        _curScene = curscene;
        _curSprite = curSprite;
        if (_ballRowData != null)
        {
            LoadGameObject(_ballRowData.ballPath);
        }
        transform.localPosition = pos;
    }

    /// <summary>
    /// Each call dequeues one point and tweens to it linearly, and the tween's completion calls
    /// this method again with the same mode. The custom moveTime therefore applies only to the
    /// first step, and later steps use the mode's default interval. In channel mode (bIsShootState
    /// false), BIsPutting stays true until the queue empties; shoot mode sets it false.
    /// </summary>
    public void DoMovPath(bool bIsShootState,float moveTime = -1f)
    {
        // An empty queue in channel mode marks the end of putting.
        if (MovPath.Count == 0 && !bIsShootState)
        {
            Debug.Log("mov path clear now" + transform.name);
            BIsPutting = false;
            return;
        }
        // A shoot-mode call is dropped while a channel move is still running.
        if(BIsPutting && bIsShootState)
            return;
        BIsPutting = !bIsShootState;
        
        if(moveTime < 0)
            moveTime = bIsShootState ?  MyDefine.MoveNextInterval : MyDefine.BallMovTimeInChannel;
        // Reached in shoot mode with an empty queue, after BIsPutting has already been cleared.
        if (MovPath.Count == 0) return;
        var target = MovPath.Dequeue();
        //开始拼接
        if (Mathf.Approximately(target.x, -0.02f))
        {
            // When the target x is approximately -0.02, the step uses BallMovToFirstChannelTime
            // instead of the interval chosen above.
            moveTime = MyDefine.BallMovToFirstChannelTime;
        }
        loadGameobject.transform.DOMove(target, moveTime).SetEase(Ease.Linear).OnComplete(()=>
        {
            DoMovPath(bIsShootState);
        });
    }
    public int CurBallLevel { get; set; }
    public bool BNeedShootImmediately { get; set; }
    public bool BIsExtra { get; set; }

    public bool BIsDoubledSize { get; set; }
    public MyEnum.BallState BallState { get; set; }

    public Rigidbody2D RigidBody2D
    {
        get => _rigidBody2D;
        set => _rigidBody2D = value;
    }

    public TrailRenderer TrailRenderer { get; set; }

    public bool BIsPutting
    {
        get => _bIsPutting;
        set => _bIsPutting = value;
    }

    /// <summary>
    /// Before loading, the call is queued and replayed by BeginExecuteActionQueue with the same
    /// layer.
    /// </summary>
    public void SetLayer(int layer)
    {
        if (loadGameobject == null)
        {
            _initGameobjectActionQueue.Enqueue(()=>{SetLayer(layer);});
        }
        else
        {
            WTools.SetLayer(transform.gameObject, layer, true);
        }
    }

    /// <summary>
    /// The trail keeps the sprite's RGB at alpha 0.24. The sprite renderer and trail must already
    /// exist, so this is only called after InitGameObject.
    /// </summary>
    public void SetSpriteColor(Color color)
    {
        _ballColor = color;
        CurSpriteRenderer.color = color;
        TrailRenderer.startColor = new Color(color.r, color.g, color.b, 0.24f);
    }
    public void SetBallVelocity(Vector2 velocity)
    {
        RigidBody2D.velocity = velocity;
    }
    public void SetBallSelfRotate(float angle,float time = 1.0f)
    {
        // SetRelative adds the angle to the current rotation, so 360 gives one extra full turn
        // over the given time.
        LoadGoTransform.DORotate(new Vector3(0, 0, angle), time).SetRelative();
    }

    public void DoRandomRotate()
    {
        SetBallSelfRotate(360f);
    }

    public void AddBallVelocity(Vector2 velocity)
    {
        RigidBody2D.velocity += velocity;
    }

    /// <summary>
    /// Does nothing while the ball is doubled. With false, the original radius is restored at once.
    /// With true, the radius is tweened from the original up to 1.5 times over 0.5 s; for example,
    /// 0.2 grows to 0.3. The tween always starts from the original radius, not the current one, and
    /// the null check covers DoDestroy clearing the collider mid-tween.
    /// </summary>
    public void LargenBallCollider(bool enable)
    {
        if (BIsDoubledSize)
        {
            return;
        }

        if (!enable)
        {
            _circleCollider2D.radius = _originalColliderRadius;
            return;
        }

        DOVirtual.Float(_originalColliderRadius, _originalColliderRadius * 1.5f, 0.5f, delegate(float value)
        {
            if (_circleCollider2D != null)
            {
                _circleCollider2D.radius = value;
            }
        });
    }
    
    public void SetBallState(MyEnum.BallState ballState)
    {
        // Before loading, the state is queued; BallState itself is only set once the object
        // exists.
        if (loadGameobject == null)
        {
            _initGameobjectActionQueue.Enqueue(()=>{SetBallState(ballState);});
            return;
        }
        
        BallState = ballState;
        switch (ballState)
        {
            case MyEnum.BallState.Channel_Static:
                // Channel balls get the enlarged collider and the left-area layer.
                LargenBallCollider(true);
                SetLayer(MyDefine.LayerLeftAreaBall);
                break;
            case MyEnum.BallState.Dynamic:
                SetLayer(MyDefine.LayerMiddleAreaBall);
                // Continuous detection is used for moving balls; OnBallDead and DoDestroy switch
                // back to Discrete.
                RigidBody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                LargenBallCollider(false);
                break;
                case MyEnum.BallState.DoubleSize:
                    CurSpriteRenderer.size = _originalSpriteSize * 1.5f;
                    // LargenBallCollider runs before BIsDoubledSize is set, because once the flag
                    // is true the call would return early.
                    LargenBallCollider(true);
                    BIsDoubledSize = true;
                break;
                case MyEnum.BallState.NormalSize:
                    CurSpriteRenderer.size = _originalSpriteSize;
                    // The flag is cleared first so the following LargenBallCollider call is not
                    // skipped.
                    BIsDoubledSize = false;
                    LargenBallCollider(true);
                break;
        }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            RigidBody2D = loadGameobject.GetComponent<Rigidbody2D>();
            if (RigidBody2D != null)
            {
                // A very small mass with zero drag keeps the ball's motion driven by the
                // velocities set in Shoot and AddBallVelocity.
                RigidBody2D.mass = 0.01f;
                RigidBody2D.gravityScale = MyDefine.GravityOutChannel;
                RigidBody2D.drag = 0f;
                RigidBody2D.angularDrag = 0f;
                RigidBody2D.simulated = true;
            }
            else
            {
                Debug.LogError("这个球球没有设置刚体！");
            }

            TrailRenderer = loadGameobject.GetComponent<TrailRenderer>();
            if (TrailRenderer != null)
            {
                ShowTrailRender(false);
            }
            else
            {
                Debug.LogError("这个球球没有TrailRender！");
            }
            
            CurSpriteRenderer.sprite = _curSprite;
            // The colour comes from the scene for the level set in the constructor, which also
            // sets the trail colour.
            SetSpriteColor(_curScene.GetColorByBallLevel(CurBallLevel));
            SetLayer(MyDefine.LayerTopAreaBall);
        }

        if (collider2D != null)
        {
            // The cast requires the collider to be a CircleCollider2D.
            _circleCollider2D = (CircleCollider2D)collider2D;
            _originalColliderRadius = _circleCollider2D.radius;
            // An existing divertor on the collider's object is reused; otherwise one is added.
            if ((_collision2DDivertor = collider2D.gameObject.GetComponent<Collision2DDivertor>()) == null)
            {
                _collision2DDivertor = collider2D.gameObject.AddComponent<Collision2DDivertor>();
            }
            _collision2DDivertor.onCollisionEnter2D += _collision2DDivertor_onCollisionEnter2D;
        }

        _originalSpriteSize = CurSpriteRenderer.size;
        // Runs last so replayed calls find the rigidbody, collider radius and sprite size already
        // in place.
        BeginExecuteActionQueue();
    }

    #region TimeLine

    /// <summary>
    /// Runs one queued action, then schedules itself after 0.1 s until the queue is empty; three
    /// queued calls run at 0, 0.1 and 0.2 s. Actions enqueued during replay join the same chain.
    /// </summary>
    private void BeginExecuteActionQueue()
    {
        if (_initGameobjectActionQueue.Count > 0)
        {
            _initGameobjectActionQueue.Dequeue()();
            DOVirtual.DelayedCall(0.1f, BeginExecuteActionQueue);
        }
    }

    #endregion

    public void ShowTrailRender(bool enable)
    {
        if (null != TrailRenderer)
        {
            TrailRenderer.enabled = enable;
        }
    }
    public void Shoot(float angle,float velocityValue,bool isExtra = false)
    {
        if (RigidBody2D == null)
        {
            // With no rigidbody yet, the shot is queued with its arguments and replayed after
            // InitGameObject.
            _initGameobjectActionQueue.Enqueue(()=>{Shoot(angle, velocityValue, isExtra);});
            return;
        }
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_BallShoot);
        SetBallState(MyEnum.BallState.Dynamic);
        RigidBody2D.simulated = true;
        CurIndexInChannel = -1;
        // The angle is in degrees, measured counter-clockwise from +x: 90 with speed 5 gives about
        // (0, 5), and 0 gives (5, 0).
        float radian = angle * Mathf.Deg2Rad;
        SetBallVelocity(new Vector2(Mathf.Cos(radian) * velocityValue, Mathf.Sin(radian) * velocityValue));
        SetBallSelfRotate(360);
        ShowTrailRender(true);
        BNeedShootImmediately = false;
    }

    public void AddForceToBall(Vector2 force)
    {
        RigidBody2D.AddForce(force);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
    }

    private void _collision2DDivertor_onCollisionEnter2D(Collision2D collision)
    {
        //deal with wall or board
        if (collision.gameObject.layer.Equals(MyDefine.LayerBoard))
        {
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_BallHitBoard);
            // The effect plays at the first contact point in the ball's current colour, and a
            // small +x force follows.
            _curScene.EffectMgr.PlayBallHitBoardEffect(collision.contacts[0].point, _ballColor);
            RigidBody2D.AddForce(new Vector2(1, 0));
        }

        // Obstacle and down-wall handling applies only to balls in the middle or right area
        // layers.
        if (transform.gameObject.layer.Equals(MyDefine.LayerMiddleAreaBall)
            || transform.gameObject.layer.Equals(MyDefine.LayerRightAreaBall))
        {
            m_objLayer = collision.gameObject.layer;
            if (m_objLayer.Equals(MyDefine.LayerObstacle))
            {
                // Random.Range with ints excludes the upper bound, so the spin is 360 to 479
                // degrees over 2 s.
                SetBallSelfRotate(UnityEngine.Random.Range(360, 360 * 4 / 3), 2f);
                WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_BallHitWall);
            }
            else if (m_objLayer.Equals(MyDefine.LayerDownWall))
            {
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_BallHitWall);
                    OnBallDead();
            }
        }
    }

    /// <summary>
    /// Scratch holder for the other object's layer in the collision handler.
    /// </summary>
    private int m_objLayer = 0;

    /// <summary>
    /// Restores pool defaults before reuse. Both queues are cleared so pending path steps and
    /// deferred calls are not replayed on the reused ball. The transform, sprite size and
    /// simulation are reset before base cleanup.
    /// </summary>
    public override void DoClean()
    {
        BIsDoubledSize = false;
        _bIsPutting = false;
        CurBallLevel = 1;
        BIsExtra = false;
        BNeedShootImmediately = false;
        CurIndexInChannel = -1;
        MovPath.Clear();
        _initGameobjectActionQueue.Clear();
        if (LoadGoTransform != null)
        {
            LoadGoTransform.localRotation = Quaternion.identity;
            LoadGoTransform.localPosition = Vector3.zero;
        }

        if (CurSpriteRenderer != null)
        {
            CurSpriteRenderer.size = _originalSpriteSize;
        }
        if (_rigidBody2D)
        {
            _rigidBody2D.simulated = true;
        }
        base.DoClean();
    }

    private void OnBallDead()
    {
        // Moves the ball out of the area layers checked in the collision handler and back to
        // discrete detection.
        SetLayer(11);
        RigidBody2D.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
    }

    /// <summary>
    /// The handler is removed before base destruction so the divertor no longer calls into this
    /// entity. Velocity, rotation, detection mode and collider radius are returned to their
    /// defaults.
    /// </summary>
    public override void DoDestroy()
    {
        if (_collision2DDivertor != null)
        {
            _collision2DDivertor.onCollisionEnter2D -= _collision2DDivertor_onCollisionEnter2D;
            _collision2DDivertor = null;
        }

        if (RigidBody2D != null)
        {
            RigidBody2D.velocity = Vector2.zero;
            RigidBody2D.gameObject.transform.localRotation = Quaternion.identity;
            RigidBody2D.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
            RigidBody2D = null;
        }
        if (_circleCollider2D != null)
        {
            _circleCollider2D.radius = _originalColliderRadius;
            _circleCollider2D = null;
        }
        
        base.DoDestroy();
    }
}
