/*
 * A base entity that registers with the WEntityPool, keeps its owning scene, caches the loaded
 * object's SpriteRenderer during InitGameObject, and supplies a CBallEntityMachine as its state
 * machine.
 */
using FenvaNix;
using UnityEngine;

public class CBallEntity : WEntity
{
    private CBallScene _ownerScene = null;
    private SpriteRenderer _curSpriteRender;
    public CBallEntity(CBallScene curScene) : base(WEntry.instance.GetLogic<WEntityPool>(), false)
    {
        _ownerScene = curScene;
    }

    public CBallScene OwnerScene {
        get => _ownerScene;
    }

    public SpriteRenderer CurSpriteRenderer
    {
        get => _curSpriteRender;
    }
    
    protected override void CleanGameObject()
    {
        base.CleanGameObject();
    }
    
    protected override void InitGameObject()
    {
        base.InitGameObject();
        // CurSpriteRenderer stays null until a loaded object exists.
        if(loadGameobject != null)
            _curSpriteRender = loadGameobject.GetComponent<SpriteRenderer>();
    }
    
    
    protected override WEntityMachine CreateMachine()
    {
        return new CBallEntityMachine(this);
    }
    
}
