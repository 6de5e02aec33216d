/**
 * 可视对象的回收方式
 */
public enum ERetrieveType
{
    /** 对象放入对象池 */
    ToPool,
    /** 销毁 */
    ToDestroy,
    /** 销毁,并尝试卸载无用的AB包和Mesh等无用内存 */
    ToDestroyAndUnLoad
}
