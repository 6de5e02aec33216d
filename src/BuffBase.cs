/*
 * A trigger zone for buffs. The constructor reads a row from the given sheet, loads the prefab,
 * copies the minimum and maximum continuous times, maps the numeric buffType 1 to 15 to BuffType,
 * and puts the zone on LayerBuff. InitGameObject hooks a Trigger2DDivertor so that ball entries on
 * four area layers, and every exit, are forwarded to the scene's OnEnterBuff and OnLeaveBuff.
 * AddScore buffs run a looping colour cycle. PlayScaleAnimation pulses the zone and triggers hit
 * effects on countdown props assigned from outside.
 */
using System;
using DG.Tweening;
using FenvaNix;
using UnityEngine;
using Object = UnityEngine.Object;

public class BuffBase : CBallEntity
{
    private StandardGameScene _curScene;
    private MyEnum.BuffType _curBuffType;
    private float _minContinusTime;
    private float _maxContinusTime;
    private Trigger2DDivertor _trigger2DDivertor;
    private BuffRowData _buffRowData;
    private GreenCountDownProp _greenCountDownProp;
    private RedCountDownProp _redCountDownProp;
    private Sequence _colorSequence;
    
    public BuffBase(StandardGameScene curScene,int key, BuffSheetData buffSheetData)
        : base(curScene)
    {
        // Without a row the constructor returns early, leaving the times, type and layer unset.
        _buffRowData = buffSheetData.GetRowData(key);
        _curScene = curScene;
        if (_buffRowData != null)
        {
            LoadGameObject(_buffRowData.buffPath);
        }
        else
        {
            Debug.LogError("_buffRowData is null");
            return;
        }
        MinContinusTime = _buffRowData.minContinousTime;
        MaxContinusTime = _buffRowData.maxContinousTime;
        switch (_buffRowData.buffType)
        {
            case 1:
                CurBuffType = MyEnum.BuffType.ForceUp;
                break;
            case 2:
                CurBuffType = MyEnum.BuffType.AddScore;
                break;
            case 3:
                CurBuffType = MyEnum.BuffType.BiggerSize;
                break;
            case 4:
                CurBuffType = MyEnum.BuffType.AddGold;
                break;
            case 5:
                CurBuffType = MyEnum.BuffType.ExtraBall;
                break;
            // Type 6 and any value not listed leave CurBuffType unchanged.
            case 6:
                break;
            case 7:
                CurBuffType = MyEnum.BuffType.EnterChannel;
                break;
            case 8:
                CurBuffType = MyEnum.BuffType.ForceLeft;
                break;
            case 9:
                CurBuffType = MyEnum.BuffType.CalculateScore;
                break;
            case 10:
                CurBuffType = MyEnum.BuffType.ForceDown;
                break;
            case 11:
                CurBuffType = MyEnum.BuffType.RecoverCollision;
                break;
            case 12:
                CurBuffType = MyEnum.BuffType.NextToShot;
                break;
            case 13:
                CurBuffType = MyEnum.BuffType.Dead;
                break;
            case 14:
                CurBuffType = MyEnum.BuffType.EnterTop;
                break;
            case 15:
                CurBuffType = MyEnum.BuffType.WaitForEnterChannel;
                break;
        }

        
        transform.gameObject.layer = MyDefine.LayerBuff;
    }

    public MyEnum.BuffType CurBuffType
    {
        get => _curBuffType;
        set => _curBuffType = value;
    }

    public float MinContinusTime
    {
        get => _minContinusTime;
        set => _minContinusTime = value;
    }

    public float MaxContinusTime
    {
        get => _maxContinusTime;
        set => _maxContinusTime = value;
    }

    public GreenCountDownProp GreenCountDownProp
    {
        get => _greenCountDownProp;
        set => _greenCountDownProp = value;
    }

    public RedCountDownProp RedCountDownProp
    {
        get => _redCountDownProp;
        set => _redCountDownProp = value;
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();

        // The colour cycle starts once the sprite renderer is available from base initialisation.
        if (CurBuffType.Equals(MyEnum.BuffType.AddScore))
        {
            ColorChange();
        }
        
        // An existing trigger divertor is reused; otherwise one is added.
        if ((_trigger2DDivertor = collider2D.gameObject.GetComponent<Trigger2DDivertor>()) == null)
        {
            _trigger2DDivertor = collider2D.gameObject.AddComponent<Trigger2DDivertor>();
        }

        if (collider2D != null)
        {
            _trigger2DDivertor.onTriggerEnter2D += onTriggerEnter2D;
            _trigger2DDivertor.onTriggerExit2D += onTriggerExit2D;
        }
    }
    
    /// <summary>
    /// Toggles red, green, then blue in turn, then restarts until DoDestroy kills it.
    /// </summary>
    private void ColorChange() {
        // Each step lasts 0.5 s, so one cycle takes 1.5 s. On completion a new sequence is built
        // and stored here, so DoDestroy kills the one that is currently running.
        _colorSequence = DOTween.Sequence().Append(SetColor(1f, 0, 0)).Append(SetColor(0f, 1, 0)).Append(SetColor(0, 0, 1)).
            OnComplete(ColorChange);
    }

    /// <summary>
    /// Only the first positive argument counts, checked in the order r, g, b. The start value is
    /// that channel's value when the tween is built; the end is 0 if the start is above 0.9,
    /// otherwise 1, so red at 1.0 fades to 0 and red at 0.3 rises to 1. Returns null when there is
    /// no renderer.
    /// </summary>
    private Tweener SetColor(float r, float g, float b)
    {
        if (null == CurSpriteRenderer)
        {
            return null;
        }
        float startValue = 0;
        float endValue = 1;
        if (r > 0f)
        {
            startValue = CurSpriteRenderer.color.r;
        }
        else if (g > 0f)
        {
            startValue = CurSpriteRenderer.color.g;
        }
        else
        {
            startValue = CurSpriteRenderer.color.b;
        }

        endValue = startValue > 0.9 ? 0 : 1;
        if (r > 0f)
        {
            return DOVirtual.Float(startValue, endValue, 0.5f, delegate(float value)
            {
                if (CurSpriteRenderer == null)
                {
                    return;
                }

                CurSpriteRenderer.color = new Color(value, CurSpriteRenderer.color.g, CurSpriteRenderer.color.b);
            });
        }
        else if(g > 0f)
        {
            return DOVirtual.Float(startValue, endValue, 0.5f, delegate(float value)
            {
                if (CurSpriteRenderer == null)
                {
                    return;
                }

                CurSpriteRenderer.color = new Color( CurSpriteRenderer.color.r, value , CurSpriteRenderer.color.b);
            });
        }

        return DOVirtual.Float(startValue, endValue, 0.5f, delegate(float value)
        {
            if (CurSpriteRenderer == null)
            {
                return;
            }

            CurSpriteRenderer.color = new Color( CurSpriteRenderer.color.r, CurSpriteRenderer.color.g , value);
        });

    }

    /// <summary>
    /// Only colliders on the four ball area layers count as entering.
    /// </summary>
    public void onTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer.Equals(MyDefine.LayerLeftAreaBall)
            || collider.gameObject.layer.Equals(MyDefine.LayerMiddleAreaBall)
            || collider.gameObject.layer.Equals(MyDefine.LayerRightAreaBall)
            || collider.gameObject.layer.Equals(MyDefine.LayerTopAreaBall))
        {
            _curScene.OnEnterBuff(this, collider.gameObject);
        }
    }
    /// <summary>
    /// Exits are forwarded for any collider, with no layer check.
    /// </summary>
    public void onTriggerExit2D(Collider2D collider)
    {
        _curScene.OnLeaveBuff(this, collider.gameObject);
    }
    public void PlayScaleAnimation()
    {
        // Grows to 1.2 times over 0.2 s, then returns to unit scale over 0.2 s.
        transform.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(() =>
        {
            transform.DOScale(Vector3.one, 0.2f);
        });
        if (_greenCountDownProp != null)
        {
            _greenCountDownProp.ShowHitEffect();
        }

        if (_redCountDownProp != null)
        {
            _redCountDownProp.ShowHitEffect();
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
    }

    public override void DoClean()
    {
        base.DoClean();
        // Clears the type so a reused entity starts with no buff.
        CurBuffType = MyEnum.BuffType.None;
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
        // Kills the colour sequence and removes both trigger handlers.
        _colorSequence.Kill();
        if (_trigger2DDivertor)
        {
            _trigger2DDivertor.onTriggerEnter2D -= onTriggerEnter2D;
            _trigger2DDivertor.onTriggerExit2D -= onTriggerExit2D;
        }
        
    }
}
