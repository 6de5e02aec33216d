/*
 * A particle effect entity placed at the given world position with unit scale and identity
 * rotation. Once loaded, it sets the start colour of the first ParticleSystem in its children to
 * the colour passed in.
 */
using DG.Tweening;
using UnityEngine;

public class EffectBase : CBallEntity
{
    private StandardGameScene _curScene;
    private EffectRowData _effectRowData;
    private Color _curColor = Color.white;
    private ParticleSystem _particleSystem;
    public EffectBase(EffectRowData effectRowData, StandardGameScene curscene, Vector2 pos, Color color) : base(curscene)
    {
        _effectRowData = effectRowData;
        _curScene = curscene;
        _curColor = color;
        if (_effectRowData != null)
        {
            LoadGameObject(_effectRowData.resPath);
            transform.localScale = Vector3.one;
            transform.position = pos;
            transform.localRotation = Quaternion.identity;
        }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            // The prefab must contain a ParticleSystem, because its main module is read right
            // away.
            _particleSystem = loadGameobject.GetComponentInChildren<ParticleSystem>();
            ParticleSystem.MainModule main = _particleSystem.main;
            main.startColor = _curColor;
        }
    }
}
