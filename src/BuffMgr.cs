/*
 * Creates buff objects on the board and runs a repeating cycle of randomly chosen pickup buffs.
 * SpawnEnvironmentBuff places fixed zones at set positions, and OnGameBegin starts the cycle. In
 * the cycle, ChangeToNextBuff waits a random delay and then has SpawnBuff create a weighted random
 * type at a random spot. DelayForShowNextBuff later despawns that buff and calls ChangeToNextBuff
 * again. Every buff made by SpawnBuff joins _buffList, which DoUpdate ticks and OnGameClean
 * empties. _curBuffBase holds the last spawned buff, and the timed despawn checks it to see
 * whether its buff is still current.
 */
using UnityEngine;
using FenvaNix;
using System.Collections.Generic;
using DG.Tweening;
using static FenvaNix.MyEnum;

public class BuffMgr {

    private StandardGameScene _curScene;
    private BuffSheetData _buffSheetData;
    /// <summary>
    /// One tween slot for all buffs. A BiggerSize spawn stores its endless spin here, and every
    /// DespawnBuff kills whatever the slot holds.
    /// </summary>
    private Tweener _rotateTweener;

    /// <summary>
    /// Holds the buff spawned last, environment zones included. DelayForShowNextBuff compares
    /// against it and sets it to null after a timed despawn.
    /// </summary>
    private BuffBase _curBuffBase;
    private List<BuffBase> _buffList = new List<BuffBase>();

    /// <summary>
    /// Spawn weights for the four random pickup types, read as integer percentages from each row's
    /// existProbability. GetRandomBuffType draws against their running sum, so weights that add up
    /// to less than 100 leave the remainder to its fallback.
    /// </summary>
    private readonly Dictionary<BuffType, int> _propBuffDic = new Dictionary<BuffType, int>();

    /// <summary>
    /// The spawn area in local units. For each axis, x is the minimum and y the maximum passed to
    /// GetRandomValueFromFourPart.
    /// </summary>
    private readonly Vector2 _buffRangePosX = new Vector2(1.36f, 1.81f);
    private readonly Vector2 _buffRangePosY = new Vector2(-0.43f, 1.1f);

    private readonly Vector2 _stopMovPos = new Vector2(-2.67f, 0.79f);

    public BuffMgr(StandardGameScene scene) {
        _curScene = scene;

        _buffSheetData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BuffSheetData>();

        _propBuffDic.Add(BuffType.AddScore, (int)_buffSheetData.GetRowData((int)BuffType.AddScore).existProbability);
        _propBuffDic.Add(BuffType.AddGold, (int)_buffSheetData.GetRowData((int)BuffType.AddGold).existProbability);
        _propBuffDic.Add(BuffType.BiggerSize, (int)_buffSheetData.GetRowData((int)BuffType.BiggerSize).existProbability);
        _propBuffDic.Add(BuffType.ExtraBall, (int)_buffSheetData.GetRowData((int)BuffType.ExtraBall).existProbability);
    }

    /// <summary>
    /// Places the fixed zones of the board. Each zone goes through SpawnBuff like a pickup, so it
    /// joins _buffList, becomes _curBuffBase and rolls a lifetime. Only a row whose duration range
    /// yields -1 (for example min and max both -1) avoids the timed despawn that would remove it
    /// and start a pickup cycle.
    /// </summary>
    public void SpawnEnvironmentBuff() {
        #region calculate score
        Vector2 calculateScorePos = new Vector2(2.65f, -2.93f);
        SpawnBuff(BuffType.CalculateScore, calculateScorePos, 4f*Vector3.one, Vector3.zero);
        #endregion

        #region force 向上
        Vector2 forceUpFirstPos = new Vector2(3.27f, -2.48f);
        // Vector2 sizes convert to the Vector3 scale with a z of 0.
        SpawnBuff(BuffType.ForceUp, forceUpFirstPos, new Vector2(4.35f, 1f), new Vector3(0f, 0f, -28f));

        SpawnBuff(BuffType.ForceUp, new Vector2(3.27f, 2.27f), new Vector2(3f, 1), Vector3.zero);
        SpawnBuff(BuffType.ForceUp, new Vector2(3.27f, 3.6f), new Vector2(3f, 1), Vector3.zero);
        SpawnBuff(BuffType.ForceUp, new Vector2(3.27f, 4.91f), new Vector2(3f, 1), Vector3.zero);
        SpawnBuff(BuffType.ForceUp, new Vector2(3.27f, 0.78f), new Vector2(3f, 1), Vector3.zero);
        SpawnBuff(BuffType.ForceUp, new Vector2(3.27f, -0.64f), new Vector2(3f, 1), Vector3.zero);
        #endregion

        #region force 向左
        Vector2 leftForcePos = new Vector2(-2.508f, 3.78f);
        SpawnBuff(BuffType.ForceLeft, leftForcePos, Vector3.one, Vector3.zero);
        #endregion

        #region 进入加速通道标志位
        Vector2 enterChannelSignPos = new Vector2(-0.14f, 4.27f);
        SpawnBuff(BuffType.EnterChannel, enterChannelSignPos, Vector3.one, Vector3.zero);
        #endregion

        #region 底部转移球到中间
        Vector2 forceDown = new Vector2(2.8f, -3.3f);
        SpawnBuff(BuffType.ForceDown, forceDown, new Vector2(8f, 1f), Vector3.zero);
        #endregion

        #region 恢复才按钮碰撞区域
        Vector2 recoverShootButtonColPos = new Vector2(1.76f, 1.41f);
        SpawnBuff(BuffType.RecoverCollision, recoverShootButtonColPos, new Vector2(1f, 40f), Vector3.zero);
        Vector2 recoverSpawnPointColPos = new Vector2(2.512f, 5.536f);
        SpawnBuff(BuffType.RecoverCollision, recoverSpawnPointColPos, Vector2.one, Vector3.zero);
        #endregion

        #region 底部Dead检查
        Vector2 deadPos = new Vector2(-0.03f, -3.69f);
        SpawnBuff(BuffType.Dead, deadPos, new Vector2(45f, 2f), Vector3.zero);
        #endregion

        #region 顶部送回等待队列检查
        Vector2 enterTopPos = new Vector2(3.27f, -0.686f);
        SpawnBuff(BuffType.EnterTop, enterTopPos, new Vector2(3f, 1), Vector3.zero);
        #endregion

        #region 进入加速通道检查
        Vector2 waitEnterChannelPos = new Vector2(0f, 4.64f);
        SpawnBuff(BuffType.WaitForEnterChannel, waitEnterChannelPos, new Vector2(10f, 1f), Vector3.zero);
        #endregion
    }

    public void OnGameBegin() {
        ChangeToNextBuff();
    }

    /// <summary>
    /// Builds the buff, names and places it, and registers it in _buffList. Prop types then get a
    /// countdown widget at the buff's world position or, for BiggerSize, a spin.
    /// </summary>
    public BuffBase SpawnBuff(BuffType buffType, Vector2 position, Vector3 localScale, Vector3 localRotation) {
        _curBuffBase = new BuffBase(_curScene, (int)buffType, _buffSheetData);
        _curBuffBase.transform.name = buffType.ToString();
        _curBuffBase.transform.localScale = localScale;
        _curBuffBase.transform.localPosition = position;
        _curBuffBase.transform.localRotation = Quaternion.Euler(localRotation);
        _buffList.Add(_curBuffBase);

        // The integer overload of Random.Range excludes its upper bound, so min 5 and max 10 give
        // 5 to 9 seconds, and equal bounds give that bound.
        float buffContinusTime = Random.Range((int)_curBuffBase.MinContinusTime, (int)_curBuffBase.MaxContinusTime);

        switch (buffType) {
            case BuffType.AddGold:
                // Gold uses the red countdown; score and extra ball use the green one. The widget
                // is stored on the buff so that DespawnBuff destroys it along with the buff.
                RedCountDownProp redCountDownProp = new RedCountDownProp(_curScene.PanelMgr.GamingPanel.gameobject.transform, _curBuffBase.transform.position, _curScene.WorldCamera, _curScene.UiMgr.canvas);
                redCountDownProp.ShowBuffCountDown(buffContinusTime);
                _curBuffBase.RedCountDownProp = redCountDownProp;
                break;
            case BuffType.AddScore:
                GreenCountDownProp greenCountDownProp = new GreenCountDownProp(_curScene.PanelMgr.GamingPanel.gameobject.transform, _curBuffBase.transform.position, _curScene.WorldCamera, _curScene.UiMgr.canvas);
                greenCountDownProp.ShowBuffCountDown(buffContinusTime);
                _curBuffBase.GreenCountDownProp = greenCountDownProp;
                break;
            case BuffType.ExtraBall:
                greenCountDownProp = new GreenCountDownProp(_curScene.PanelMgr.GamingPanel.gameobject.transform, _curBuffBase.transform.position, _curScene.WorldCamera, _curScene.UiMgr.canvas);
                greenCountDownProp.ShowBuffCountDown(buffContinusTime);
                _curBuffBase.GreenCountDownProp = greenCountDownProp;
                break;
            case BuffType.BiggerSize:
                // Turns 180 degrees every 2 seconds at a linear pace and loops forever (-1) until
                // DespawnBuff kills it.
                _rotateTweener = _curBuffBase.transform.DORotate(new Vector3(0f, 0f, 180f), 2, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1 );
                break;
        }

        // A lifetime of -1 keeps the buff until OnGameClean; any other value schedules its
        // despawn.
        if (!Mathf.Approximately(buffContinusTime, -1)) {
            DelayForShowNextBuff(buffContinusTime);
        }

        return _curBuffBase;
    }

    public void DelayForShowNextBuff(float delayTime) {
        // The callback despawns the buff current when it was scheduled, and does nothing if that
        // buff is already gone (a BiggerSize hit removes it at once).
        BuffBase buff = _curBuffBase;
        // After despawning, the callback calls ChangeToNextBuff, so each timed pickup leads to the
        // next one.
        DOVirtual.DelayedCall(delayTime, delegate {
            if (buff != _curBuffBase) return;
            Debug.Log("despawn buff now");
            DespawnBuff(_curBuffBase);
            _curBuffBase = null;
            ChangeToNextBuff();
        });
    }

    /// <summary>
    /// Draws 0 to 99 and walks the cumulative weights. With weights 40, 30, 20, 10, a roll of 55
    /// passes 40, stops at 70 and picks the second entry. A roll from the total up falls back to
    /// AddScore.
    /// </summary>
    private BuffType GetRandomBuffType() {
        int randomValue = Random.Range(0, 100);
        int totalValue = 0;

        // The appear sound plays here, once for each randomly chosen buff.
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_BuffAppear);

        foreach(KeyValuePair<BuffType, int> kv in _propBuffDic){
            totalValue += kv.Value;
            if (randomValue < totalValue) {
                return kv.Key;
            }
        }

        return BuffType.AddScore;
    }

    /// <summary>
    /// Each axis is sampled separately, so the spot leans toward the centre of the rectangle on
    /// both axes.
    /// </summary>
    private Vector2 GetRandomBuffPos() {
        return new Vector2(GetRandomValueFromFourPart(_buffRangePosX.x, _buffRangePosX.y), GetRandomValueFromFourPart(_buffRangePosY.x, _buffRangePosY.y));
    }

    /// <summary>
    /// Splits the range into four quarter-width bands around its middle and picks one with an
    /// integer roll of 0 to 99. Rolls 0 to 36 give the lower inner band, 37 to 74 the upper inner,
    /// 75 to 86 the lower outer and 87 to 99 the upper outer, so the inner bands get 75 of 100
    /// rolls. For x from 1.36 to 1.81, middle is 1.585 and part is 0.1125, and a roll of 50 returns
    /// a value from 1.585 to 1.6975. The outer edges equal min and max, so results stay in range.
    /// </summary>
    private float GetRandomValueFromFourPart(float minValue, float maxValue) {
        float middle = (minValue + maxValue) / 2;
        float part = (maxValue - minValue) / 4;
        float randomValue = Random.Range(0, 100);
        if (randomValue < 75) {
            if(randomValue >= 37) {
                return Random.Range(middle, middle + part);
            }else {
                return Random.Range(middle - part, middle);
            }
        }else {
            if (randomValue >= 87) {
                return Random.Range(middle + part, middle + 2 * part);
            }else {
                return Random.Range(middle - 2 * part, middle - part);
            }
        }
    }

    /// <summary>
    /// Waits a random number of seconds between BuffAppearTimeLimit.x and .y. It then spawns one
    /// weighted random pickup at unit scale with no rotation, and that pickup's lifetime timer
    /// continues the cycle.
    /// </summary>
    public void ChangeToNextBuff() {
        
        DOVirtual.DelayedCall(Random.Range(MyDefine.BuffAppearTimeLimit.x, MyDefine.BuffAppearTimeLimit.y), delegate {

            Vector2 buffPos = GetRandomBuffPos();
            _curBuffBase =  SpawnBuff(GetRandomBuffType(), buffPos, Vector3.one, Vector3.zero);
        });
    }

    /// <summary>
    /// Destroys the buff's countdown widgets if it has any, then the buff itself, and drops it from
    /// _buffList. The shared spin tween is killed on every call, whichever buff is passed.
    /// </summary>
    public void DespawnBuff(BuffBase toDespawnBuff) {

        if (toDespawnBuff.GreenCountDownProp != null) {
            toDespawnBuff.GreenCountDownProp.DoDestroy();
        }

        if (toDespawnBuff.RedCountDownProp != null) {
            toDespawnBuff.RedCountDownProp.DoDestroy();
        }

        _rotateTweener.Kill();
        toDespawnBuff.DoDestroy();
        _buffList.Remove(toDespawnBuff);
    }

    /// <summary>
    /// _buffList must not change during this loop, because List&lt;T&gt; enumeration throws when it
    /// does.
    /// </summary>
    public void DoUpdate() {
        foreach(BuffBase buffBase in _buffList) {
            buffBase.DoUpdate();
        }
    }

    public void OnGameClean() {
        // Despawns from a copy because DespawnBuff removes entries from _buffList, which would
        // break a loop over that list.
        List<BuffBase> buffTmpList = new List<BuffBase>();
        buffTmpList.AddRange(_buffList);
        for(int i = 0; i < buffTmpList.Count; i++) {
            DespawnBuff(buffTmpList[i]);
        }
        _buffList.Clear();
    }
}
