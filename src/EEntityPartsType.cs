/**
 * 实体模型的挂点类型
 */
public enum EEntityPartsType
{
    /// <summary>
    /// Body is the only member, so it is also the enum's default value 0.
    /// </summary>
    Body
}
