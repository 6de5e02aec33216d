/** UI资源类型 */
public enum UIAssetType
{
    /** 面板 */
    Panel,
    /** 字体 */
    UIFont,
    /** 组件 */
    Component,
    /// <summary>
    /// These values have no descriptions yet. Appending new values at the end keeps the existing
    /// numbers unchanged.
    /// </summary>
    Atlas,
    UIEffect,
    Texture
}
