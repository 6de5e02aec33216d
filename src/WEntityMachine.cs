/// <summary>
/// 实体状态机: ticked by its entity; no entity states exist yet.
/// </summary>
public class WEntityMachine {

    protected WEntity _owner;

    public WEntityMachine(WEntity owner) {
        _owner = owner;
    }

    public virtual void DoUpdate() {
    }
}
