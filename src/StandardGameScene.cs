/*
 * Drives one play session of a ball game. Enter builds the managers from sheet data and shows the
 * main panel. GameWorldCreate lays out the world, GameBegin fires the first group, and then
 * SceneLaunchBall and OnLastBallInGroupShooted form a timed launch loop. OnEnterBuff turns ball
 * contacts with buff triggers into queueing for the channel, scoring, level-ups, gold and extra
 * balls. OnDead leads either to the DeadPanel countdown or to OnGameOver, and GameClean resets
 * every manager and flag. Pausing goes through BIsGamePause, which also freezes all tweens, and
 * both update loops skip work until the world exists and while paused.
 */
using System.Collections.Generic;
using UnityEngine;
using FenvaNix;
using WCL;
using DG.Tweening;

public class StandardGameScene : CBallScene
{
    private int _playerScore;

    private PanelMgr _panelMgr;

    private BuffMgr _buffMgr;
    private BallMgr _ballMgr;
    private BoardMgr _boardMgr;
    private UIManager _uiMgr;

    private GameRuleMgr _gameRuleMgr;
    private EffectMgr _effectMgr;

    /// <summary>
    /// Maps ball level to color, filled in Enter from the ball color sheet. Its Count also caps the
    /// score per ball and is the fallback key in GetColorByBallLevel.
    /// </summary>
    private Dictionary<int, Color> _levelColorDic = new Dictionary<int, Color>();

    private Camera _worldCamera;
    private GameObject _worldObstacle;
    private GameObject _preventFall;

    private bool _bIsGamePause = false;
    /// <summary>
    /// True from the end of GameWorldCreate until GameClean; it gates the updates, the launch loop
    /// and the channel feeding.
    /// </summary>
    private bool _bIsGameCreateCom = false;
    private GameRuleMgr.Rule _curRule;

    /// <summary>
    /// ForceDown sets a ball's velocity to this x with y = 4.
    /// </summary>
    private const float FORCE_DOWN_SPEED_X = 10;
    /// <summary>
    /// Shared scratch slot: OnEnterBuff, OnLeaveBuff and StartDetectForBallEnterChannel each
    /// overwrite it before reading it.
    /// </summary>
    private BallBase _toGetBallbase;
    /// <summary>
    /// Balls stopped at the channel entrance, in arrival order. WaitForEnterChannel adds to it, the
    /// feeding chain takes from index 0, and OnLeaveBuff drops balls that moved away.
    /// </summary>
    private List<BallBase> _waitForEnterChannelBallList = new List<BallBase>();
    private GameObject _lastStopMovGo;

    /// <summary>
    /// Cooldown flag for OnWatchAddBallAds; it is restored 3 s after a grant or by GameClean.
    /// </summary>
    private bool _enableClickAds = true;
    /// <summary>
    /// Analytics level index; OnScoreAdd moves it forward as the score passes each multiple of 10.
    /// </summary>
    private int _curLevel;
    /// <summary>
    /// Allows only one revival offer per game; GameClean clears it.
    /// </summary>
    private bool _hasReborn;
    
    public override bool Enter(WSceneLoader loader)
    {
        bool entered = base.Enter(loader);

        if (entered)
        {
            // Colors must load before any ball or panel asks GetColorByBallLevel for one.
            InitColorConfig();

            // The key is added with a null value first, so the indexer below can read it without
            // throwing, then a camera is created if none is stored.
            if (!_type2LCameraDict.ContainsKey(typeof(CBallCamera)))
            {
                _type2LCameraDict.Add(typeof(CBallCamera), null);
            }

            if (_type2LCameraDict[typeof(CBallCamera)] == null)
            {
                _type2LCameraDict[typeof(CBallCamera)] = new CBallCamera();
            }

            _worldObstacle = GameObject.Find("Obstacle");
            _preventFall = GameObject.Find("PreventFall");

            // Other calls use WorldCamera to place effects, and the board is created against this
            // same camera.
            WorldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

            PanelMgr = new PanelMgr
                (UiMgr.GetPanel<GamingPanel>(),
                UiMgr.GetPanel<MainPanel>(),
                UiMgr.GetPanel<PausePanel>(),
                UiMgr.GetPanel<DeadPanel>(),
                UiMgr.GetPanel<GameOverPanel>(),
                UiMgr.GetPanel<RatePanel>(),
                UiMgr.GetPanel<ShopPanel>());

            EffectMgr =
                new EffectMgr
                (WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>());

            _buffMgr = new BuffMgr(this);
            _boardMgr = new BoardMgr
                (this,
                WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BoardshortSheetData>());

            _gameRuleMgr = new GameRuleMgr
                (WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallshootSheetData>(),
                WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ShootangleSheetData>(), this);

            _ballMgr = new BallMgr(this,
                WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>());

            // The obstacles stay hidden on the main menu; GameWorldCreate shows them and GameClean
            // hides them again.
            _worldObstacle.SetActive(false);
            PanelMgr.MainPanel.Open(false);

            WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.BGM_MainUI);
        }

        return entered;
    }

    public void GamePause(bool enablePause)
    {
        // The BIsGamePause setter also pauses or resumes all tweens, so delayed launches and
        // countdowns freeze with the physics.
        BIsGamePause = enablePause;
        if (BIsGamePause)
        {
            // The running pause count is passed to ShowInterstitial on each pause.
            MyDefine.PauseCount++;
            Time.timeScale = 0;
            PanelMgr.PausePanel.Open(true);

            MagicSDKUtil.ShowInterstitial(MyDefine.PauseCount);
        }
        else
        {
            Time.timeScale = 1;
            PanelMgr.PausePanel.Close();
        }
    }

    public bool IsGamePause()
    {
        return BIsGamePause;
    }

    public void BackToHome()
    {
        // Unpausing first restores timeScale to 1 and closes the pause panel before GameClean
        // kills every tween.
        GamePause(false);
        GameClean();
        PanelMgr.CloseOtherPanel(PanelMgr.MainPanel);
        WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.BGM_MainUI);
    }

    public void ReStart()
    {
        GamePause(false);

        GameClean();

        // Scheduled after GameClean's KillAll, so this call survives it; the world is rebuilt 0.5
        // s later.
        DOVirtual.DelayedCall(0.5f, GameWorldCreate);
    }

    public void GameWorldCreate()
    {
        WEntry.instance.GetManager<WAudioManager>().Stop((int)MMyAudioManager.AudioType.BGM_MainUI);
        _worldObstacle.SetActive(true);
        _preventFall.SetActive(true);
        _buffMgr.SpawnEnvironmentBuff();
        // Board 10001 sits at y = -2.17 and is laid out with the world camera.
        _boardMgr.CreateBoard(10001, new Vector2(0, -2.17f), _worldCamera);
        _ballMgr.InitBalls(MyDefine.InitBallCount, 1);

        _panelMgr.GamingPanel.OnWorldCreate();
        // Set last, so updates and launches start only once the board, balls and panel are ready.
        _bIsGameCreateCom = true;

        MagicSDKUtil.ShowBanner();
    }

    public void GameBegin()
    {
        PanelMgr.GamingPanel.OnGameBegin();
        _buffMgr.OnGameBegin();
        // Removing PreventFall lets the balls drop as play begins.
        _preventFall.SetActive(false);

        MagicSingleton<MagicSdk>.Instance.startLevel("level_0");

        // Starts the launch loop; each later group is scheduled from OnLastBallInGroupShooted.
        SceneLaunchBall();
    }

    public void GameClean()
    {
        // Killing every tween first cancels pending delayed calls: the launch loop, the channel
        // feeding, the ad cooldown and the countdown. The managers then clean up with nothing left
        // to call back.
        DOTween.KillAll();
        _ballMgr.OnGameClean();
        _buffMgr.OnGameClean();
        _boardMgr.OnGameClean();
        _panelMgr.OnGameClean();
        _gameRuleMgr.OnGameClean();
        _effectMgr.OnGameClean();

        _curLevel = 0;

        _playerScore = 0;
        _bIsGameCreateCom = false;
        BIsGamePause = false;
        MyDefine.IsFirstDrag = true;
        // The feeding chain was killed mid-run, so its flag is cleared here or it would block
        // every later chain.
        _bIsInDetectState = false;
        _hasReborn = false;

        _enableClickAds = true;

        _waitForEnterChannelBallList.Clear();
        _worldObstacle.SetActive(false);
    }

    private void SceneLaunchBall()
    {
        // The rule is chosen by the current score. If no rule is found, the method logs and
        // returns, which also ends the launch loop.
        _curRule = _gameRuleMgr.GetCurRule(_playerScore);
        if (_curRule == null)
        {
            Debug.LogError("获取规则失败");
            return;
        }
        float shootVelocity;
        int ballCount = _curRule.GetRandomBallCount();
        int shootAngle = _curRule.GetRandomShootAngle(out shootVelocity);

        // A group can't exceed the balls waiting in the channel: a rule giving 5 with 3 in the
        // channel shoots 3.
        ballCount = Mathf.Min(ballCount, _ballMgr.GetCurBallCountInChannel());

        _ballMgr.ShootBallOneByOne(shootAngle, ballCount, shootVelocity);
    }

    /// <summary>
    /// Launches a group at once, outside the timed loop.
    /// </summary>
    private void ForceLaunch()
    {
        Debug.LogError("force launch now");
        SceneLaunchBall();
    }

    public void OnLastBallInGroupShooted()
    {
        if (!_bIsGameCreateCom || BIsGamePause)
        {
            return;
        }

        if (_curRule == null)
        {
            Debug.LogError("获取规则失败");
            return;
        }

        // The rule's intervals are in milliseconds: with a minimum of 500 and a maximum of 1500,
        // the next group fires 0.5–1.5 s later.
        DOVirtual.DelayedCall(Random.Range(_curRule.minShootInterval / 1000.0f, _curRule.maxShootInterval / 1000.0f), SceneLaunchBall);
    }

    /// <summary>
    /// True while a channel-feeding chain is running; it stops outside calls from starting a second
    /// chain.
    /// </summary>
    private bool _bIsInDetectState;

    public void OnEnterBuff(BuffBase buff, GameObject loadGameObject)
    {
        // Objects that are not known balls are ignored.
        _toGetBallbase = _ballMgr.GetBallByGameobj(loadGameObject);
        if (_toGetBallbase == null)
        {
            return;
        }
        switch (buff.CurBuffType)
        {
            //进入传送点后，将球静止
            case MyEnum.BuffType.WaitForEnterChannel:
                // A ball that re-enters the trigger is not queued twice. The chain start is still
                // tried, and it is ignored if a chain is already running.
                if (!_waitForEnterChannelBallList.Contains(_toGetBallbase))
                {
                    _toGetBallbase.SetBallVelocity(Vector2.zero);

                    _waitForEnterChannelBallList.Add(_toGetBallbase);
                }
                StartDetectForBallEnterChannel(false);
                break;
            case MyEnum.BuffType.EnterChannel:
                _toGetBallbase.SetBallState(MyEnum.BallState.Channel_Static);
                _toGetBallbase.SetLayer((int)MyDefine.Layer.channel);
                break;

            //加分
            case MyEnum.BuffType.CalculateScore:
                WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_ScoreSound);

                // Level times 2 if the ball is doubled: a doubled level-3 ball gives 6 before
                // OnScoreAdd caps it.
                int toAddScore = _toGetBallbase.CurBallLevel * (_toGetBallbase.BIsDoubledSize ? 2 : 1);
                OnScoreAdd(toAddScore, buff.loadGameobject.transform.position, _toGetBallbase.CurBallLevel);
                _toGetBallbase.ShowTrailRender(false);
                break;

            //发射
            case MyEnum.BuffType.ForceUp:
                _ballMgr.UpBallInChannel(_toGetBallbase);
                break;

            //死亡
            case MyEnum.BuffType.Dead:
                // The ball manager records the death first, so the alive count handed to the board
                // includes it.
                _ballMgr.OnBallDead(_toGetBallbase);
                _boardMgr.OnBallDead(_ballMgr.GetAliveBallCount());
                break;

            //恢复碰撞
            case MyEnum.BuffType.EnterTop:
                WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_EnterTopUp);
                _toGetBallbase.SetLayer((int)MyDefine.Layer.ball);
                break;

            case MyEnum.BuffType.ForceDown:
                _toGetBallbase.SetBallVelocity(new Vector2(FORCE_DOWN_SPEED_X, 4));
                break;
            case MyEnum.BuffType.RecoverCollision:
                _toGetBallbase.SetLayer((int)MyDefine.Layer.BottomBoard);
                break;

            // ForceLeft currently has no effect.
            case MyEnum.BuffType.ForceLeft:
                break;
            //双倍大小
            case MyEnum.BuffType.BiggerSize:
                // Extra balls can't use this buff: no animation, no split and no next buff.
                if(_toGetBallbase.BIsExtra)
                    return;
                
                buff.PlayScaleAnimation();
                // A doubled ball that hits it again splits: two extra balls of its level spawn at
                // its position and it returns to normal size.
                if (_toGetBallbase.BIsDoubledSize)
                {
                    WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_DoubledUpSplit);
                    _ballMgr.CreateExtraBall(_toGetBallbase.loadGameobject.transform.position, _toGetBallbase.CurBallLevel, -15, 4);
                    _ballMgr.CreateExtraBall(_toGetBallbase.loadGameobject.transform.position, _toGetBallbase.CurBallLevel, 15, 4);
                    _toGetBallbase.SetBallState(MyEnum.BallState.NormalSize);
                }
                else
                {
                    WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_DoubledAddOne);
                    _toGetBallbase.SetBallState(MyEnum.BallState.DoubleSize);
                    PanelMgr.GamingPanel.ShowBuffGetEffect("DOUBLE SIZE", GetColorByBallLevel(_toGetBallbase.CurBallLevel), buff.transform.position, WorldCamera, UiMgr.canvas);
                }
                // Runs after either branch, so the buff is replaced whether the ball doubled or
                // split.
                _buffMgr.DelayForShowNextBuff(0);
                break;

            //升级
            case MyEnum.BuffType.AddScore:
                buff.PlayScaleAnimation();
                // This buff raises the ball's level, not the score directly; later scoring
                // multiplies by the new level.
                _toGetBallbase.CurBallLevel += 1;

                _toGetBallbase.SetSpriteColor(GetColorByBallLevel(_toGetBallbase.CurBallLevel));
                PanelMgr.GamingPanel.ShowBuffGetEffect("X" + _toGetBallbase.CurBallLevel, GetColorByBallLevel(_toGetBallbase.CurBallLevel), buff.transform.position, WorldCamera, UiMgr.canvas);
                _effectMgr.PlayBallHitBuffEffect(buff.transform.position);

                WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_AddLevelSound);

                break;

            //加钱
            case MyEnum.BuffType.AddGold:
                buff.PlayScaleAnimation();

                // 1 gold, or 2 for a doubled ball; the total is stored on PlayerInfoData and shown
                // on the panel.
                int addAmount = _toGetBallbase.BIsDoubledSize ? 2 : 1;
                NormalSingleton<PlayerInfoData>.Instance.PlayerGold += addAmount;
                PanelMgr.GamingPanel.ShowGoldAddEffect(buff.transform.position, WorldCamera, UiMgr.canvas, addAmount);
                PanelMgr.GamingPanel.OnGoldChange(NormalSingleton<PlayerInfoData>.Instance.PlayerGold);

                WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_AddGoldSound);

                break;

            //额外球
            case MyEnum.BuffType.ExtraBall:
                // Extra balls can't spawn more extra balls.
                if(_toGetBallbase.BIsExtra)
                    return;
                WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_AddBallSound);

                buff.PlayScaleAnimation();
                // The new ball is level 1, and the int Random.Range gives -20 to 19; it inherits
                // the doubled size.
                BallBase extraBall = _ballMgr.CreateExtraBall(_toGetBallbase.loadGameobject.transform.position, 1, Random.Range(-20, 20), 4);
                if (_toGetBallbase.BIsDoubledSize)
                {
                    extraBall.SetBallState(MyEnum.BallState.DoubleSize);
                }
                PanelMgr.GamingPanel.ShowBuffGetEffect("extra ball", GetColorByBallLevel(_toGetBallbase.CurBallLevel), buff.transform.position, WorldCamera, UiMgr.canvas);
                break;
        }
    }

    /// <summary>
    /// Only the channel queue reacts to leaving: a ball that moves off before it is fed is dropped
    /// from the queue.
    /// </summary>
    public void OnLeaveBuff(BuffBase buff, GameObject loadGameObject)
    {
        _toGetBallbase = _ballMgr.GetBallByGameobj(loadGameObject);
        if (_toGetBallbase == null)
        {
            return;
        }
        switch (buff.CurBuffType)
        {
            case MyEnum.BuffType.WaitForEnterChannel:
                if (_waitForEnterChannelBallList.Contains(_toGetBallbase))
                {
                    _waitForEnterChannelBallList.Remove(_toGetBallbase);
                    Debug.LogWarning("leave " + _toGetBallbase.transform.name + "  cur queue count  " + _waitForEnterChannelBallList.Count);
                }
                break;
        }
    }

    public void OnScoreAdd(int toAddScore, Vector2 toShowPos, int curBallLevel)
    {
        // Capped by the number of colors: with 5 colors, a gain of 6 becomes 5.
        toAddScore = Mathf.Min(toAddScore, _levelColorDic.Count);
        _playerScore += toAddScore;
        PanelMgr.GamingPanel.OnScoreChange(_playerScore);
        PanelMgr.GamingPanel.ShowAddScore(toAddScore, GetColorByBallLevel(curBallLevel), toShowPos + Vector2.up * 2, WorldCamera, UiMgr.canvas);

        // Each call advances _curLevel by one step at most, so a jump past two multiples of 10 is
        // caught up on later calls.
        int level = _playerScore / 10;

        if (level > _curLevel)
        {
            MagicSingleton<MagicSdk>.Instance.finishLevel("level_" + _curLevel);
            _curLevel += 1;
            MagicSingleton<MagicSdk>.Instance.startLevel("level_" + _curLevel);
        }
    }

    private void InitColorConfig()
    {
        BallcolorSheetData sheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallcolorSheetData>();
        foreach (BallcolorRowData data in sheet.key2RowDataDict.Values)
        {
            // Uses the sheet's colorLevel as the key; the r, g, b values go straight into Color.
            _levelColorDic.Add(data.colorLevel, new Color(data.colorR, data.colorG, data.colorB));
        }
    }

    /// <summary>
    /// Unknown levels fall back to the entry keyed by Count: with 5 colors, level 8 gets the color
    /// for 5.
    /// </summary>
    public Color GetColorByBallLevel(int curLevel)
    {
        if (_levelColorDic.ContainsKey(curLevel))
        {
            return _levelColorDic[curLevel];
        }
        return _levelColorDic[_levelColorDic.Count];
    }

    public void OnDead()
    {
        // The first death in a game, with a video ready, gets the continue offer. _hasReborn is
        // set at once, so a second death goes straight to game over.
        if (MagicSingleton<MagicSdk>.Instance.HasVideo() && !_hasReborn)
        {
            PanelMgr.DeadPanel.Open(false);
            PanelMgr.DeadPanel.ShowGameOverCountDown();

            
            _hasReborn = true;
        }
        else
        {
            OnGameOver();
        }
    }

    public void OnGameOver()
    {
        NormalSingleton<PlayerInfoData>.Instance.PlayTimeTrack += 1;
        MyDefine.GameoverCount += 1;
        MagicSingleton<MagicSdk>.Instance.failLevel("level_" + _curLevel);

        // The score is copied because GameClean sets it to zero.
        int curScore = _playerScore;

        GameClean();

        PanelMgr.GameOverPanel.OnGameOver(curScore);
        PanelMgr.GameOverPanel.Open(false);

        // Either the rate panel or an interstitial is shown, never both.
        if (MagicSDKUtil.NeedToShowRateBoard())
        {
            PanelMgr.RatePanel.Open(false);
            PanelMgr.RatePanel.OpenOnGameOver();
        }
        else
        {
            MagicSDKUtil.ShowInterstitial(MyDefine.GameoverCount);
        }
    }

    public void OnReborn()
    {
        PanelMgr.DeadPanel.Close();
        // Revived players get RebornBallCount level-1 balls.
        AddBalls(MyDefine.RebornBallCount, 1);

        _boardMgr.OnReborn();
    }

    /// <summary>
    /// Grants GameBeginAdBallCount level-2 balls with a 3 s cooldown, and returns whether the grant
    /// happened.
    /// </summary>
    public bool OnWatchAddBallAds()
    {
        if (MagicSingleton<MagicSdk>.Instance.HasVideo() && _enableClickAds)
        {
            MagicSingleton<MagicSdk>.Instance.ShowVideo();
            _enableClickAds = false;
            AddBalls(MyDefine.GameBeginAdBallCount, 2);

            DOVirtual.DelayedCall(3, () =>
            {
                _enableClickAds = true;
            });
            return true;
        }
        return false;
    }

    private void AddBalls(int count, int ballLevel)
    {
        _ballMgr.InitBalls(count, ballLevel);
        Debug.LogError("游戏再开!!!" + count);
    }

    public void IgnoreCollision(int layer1, int layer2, bool enable)
    {
        Physics2D.IgnoreLayerCollision(layer1, layer2, enable);
    }

    #region getset
    /// <summary>
    /// Fetched on first use, so PanelMgr setup in Enter can call it before anything else assigns
    /// it.
    /// </summary>
    public UIManager UiMgr
    {
        get
        {
            if (_uiMgr == null)
            {
                _uiMgr = WEntry.instance.GetManager<UIManager>();
            }
            return _uiMgr;
        }
        set
        {
            _uiMgr = value;
        }
    }
    #endregion

    public Camera WorldCamera
    {
        get
        {
            return _worldCamera;
        }
        set
        {
            _worldCamera = value;
        }
    }



    public PanelMgr PanelMgr
    {
        get
        {
            return _panelMgr;
        }
        set
        {
            _panelMgr = value;
        }
    }

    /// <summary>
    /// DOTween delayed calls are tweens too, so pausing here also holds back scheduled launches,
    /// feeding steps and cooldowns.
    /// </summary>
    public bool BIsGamePause
    {
        get
        {
            return _bIsGamePause;
        }
        set
        {
            if (value)
            {
                DOTween.PauseAll();
            }
            else
            {
                DOTween.PlayAll();
            }
            _bIsGamePause = value;
        }
    }


    public EffectMgr EffectMgr
    {
        get
        {
            return _effectMgr;
        }
        set
        {
            _effectMgr = value;
        }
    }


    public override void DoUpdate()
    {
        // Nothing runs before the world is created or while paused.
        if (!_bIsGameCreateCom || BIsGamePause)
        {
            return;
        }
        base.DoUpdate();

        _boardMgr.DoUpdate();

        _ballMgr.DoUpdate();

        _buffMgr.DoUpdate();
        _effectMgr.DoUpdate();

        if (Input.GetKeyDown(KeyCode.P))
        {
            // Pressing P starts SlowTest.
            SlowTest();
        }
    }

    /// <summary>
    /// Flips pause and re-schedules itself every 0.7 s, so once started it keeps toggling until
    /// GameClean's KillAll cancels it.
    /// </summary>
    public void SlowTest()
    {
        GamePause(!BIsGamePause);

        DOVirtual.DelayedCall(0.7f, SlowTest);
    }


    /// <summary>
    /// Feeds queued balls into the channel one at a time, about 0.1 s apart. The flag keeps outside
    /// calls from starting a second chain; the chain's own calls pass isInnerCall to continue. Every
    /// exit path clears the flag, except when a step is scheduled.
    /// </summary>
    public void StartDetectForBallEnterChannel(bool isShootState, bool isInnerCall = false)
    {
        // A paused or torn-down game stops the chain here. The flag stays as it was, and GameClean
        // clears it later.
        if (!_bIsGameCreateCom || BIsGamePause)
        {
            return;
        }

        // Outside callers can't start a second chain; the chain's own steps pass isInnerCall to
        // continue.
        if (!isInnerCall && _bIsInDetectState)
        {
            return;
        }

        _bIsInDetectState = true;

        if (_waitForEnterChannelBallList.Count > 0)
        {
            // Balls are fed from the head of the queue in arrival order.
            _toGetBallbase = _waitForEnterChannelBallList[0];
            if (_toGetBallbase != null)
            {
                // If the channel refuses the ball, it stays at the head and the chain ends. The
                // next WaitForEnterChannel contact starts it again.
                if (_ballMgr.PutBallToChannel(_toGetBallbase, isShootState))
                {
                    _waitForEnterChannelBallList.Remove(_toGetBallbase);
                    Debug.Log("put球进入管道成功" + _toGetBallbase.transform.name + "此时queue里剩余球数  " + _waitForEnterChannelBallList.Count);

			        // Steps are MoveNextInterval apart while shooting, and BallMovTimeInChannel
			        // apart otherwise.
			        DOVirtual.DelayedCall(isShootState ? MyDefine.MoveNextInterval : MyDefine.BallMovTimeInChannel, () =>
			        {
				        StartDetectForBallEnterChannel(isShootState,true);
			        });
                }
                else
                {
                    _bIsInDetectState = false;
                }
            }
		    else
		    {
			    _bIsInDetectState = false;
		    }
        }
		else
		{
			_bIsInDetectState = false;
		}
    }

    public override void DoFixedUpdate()
    {
        // Physics-step work follows the same gate as DoUpdate.
        if (!_bIsGameCreateCom || BIsGamePause)
        {
            return;
        }
        base.DoFixedUpdate();
        if (_boardMgr != null)
        {
            _boardMgr.DoFixedUpdate();
        }
    }

    /// <summary>
    /// Returns the board the board manager currently holds.
    /// </summary>
    public BoardBase GetCurBoard()
    {
        return _boardMgr.CurBoard;
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
    }

    /// <summary>
    /// Losing focus pauses the game and opens the pause panel; regaining focus unpauses and closes
    /// it.
    /// </summary>
    public void OnApplicationFocus(bool hasFocus)
    {
        GamePause(!hasFocus);
    }


}
