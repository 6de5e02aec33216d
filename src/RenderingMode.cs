/// <summary>
/// 渲染模式，枚举值需要与UI/Built-in-Shader/StandardShader 里面的 _Mode 属性参数对应
/// </summary>
public enum RenderingMode
{
    /// <summary>
    /// Values must stay equal to the shader's _Mode values 0 to 3, so do not reorder them.
    /// </summary>
    Opaque,
    Cutout,
    Fade,
    Transparent
}
