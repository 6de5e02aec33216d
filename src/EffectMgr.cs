/*
 * Plays short-lived effects described by the effect sheet. Each Play method looks up its row by a
 * fixed id and creates an EffectBase offset from the given point. The effect stays in _effectList
 * for DoUpdate to tick until a delayed call, after the row's lastTime, removes and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EffectMgr {

    private Dictionary<int, EffectRowData> _effectDic;
    private StandardGameScene _curScene;
    private List<EffectBase> _effectList = new List<EffectBase>();
    public EffectMgr(EffectSheetData effectSheetData) {
        _effectDic = effectSheetData.key2RowDataDict;
    }

    public void PlayBallHitBoardEffect(Vector2 pos, Color effectColor) {
        // The dictionary indexer throws KeyNotFoundException if the sheet has no row for this id.
        EffectRowData curEffectDataRow = _effectDic[(int)EffectType.BallHitBoard];
        EffectBase effect = new EffectBase(curEffectDataRow, _curScene, pos + new Vector2(0f, 0.2f), effectColor);
        _effectList.Add(effect);
        DOVirtual.DelayedCall(curEffectDataRow.lastTime, delegate {
            _effectList.Remove(effect);
            effect.DoDestroy();
        });
    }

    public void PlayBallHitBuffEffect(Vector2 pos) {
        EffectRowData curEffectDataRow = _effectDic[(int)EffectType.BallHitBuff];
        // This effect is shifted half a unit left and down, while the board effect sits 0.2 above
        // the hit point.
        EffectBase effect = new EffectBase(curEffectDataRow, _curScene, pos + new Vector2(-0.5f, -0.5f), Color.white);
        _effectList.Add(effect);
        DOVirtual.DelayedCall(curEffectDataRow.lastTime, delegate {
            _effectList.Remove(effect);
            effect.DoDestroy();
        });
    }

    public void DoUpdate() {
        foreach(EffectBase effect in _effectList) {
            effect.DoUpdate();
        }
    }

    public void OnGameClean() {
        // Only forgets the tracked effects; DoDestroy is not called on them here.
        _effectList.Clear();
    }

    /// <summary>
    /// The values are keys into the effect sheet's row dictionary.
    /// </summary>
    private enum EffectType {
        BallHitBoard = 10001,
        BallHitBuff = 10002,
    }
}
