using UnityEngine;

/// <summary>
/// 定义的常量
/// </summary>
public static class WDefine
{
    /// <summary>
    /// 着色器序列化资源 后缀
    /// </summary>
    public const string SHADER_SUFFIX = ".shader";

    /// <summary>
    /// 序列化资源 后缀
    /// </summary>
    public const string BUNDLE_SUFFIX = ".bundle";

    /// <summary>
    /// 空场景的数据ID
    /// </summary>
    public const int EmptySceneID = 10001;


    /// <summary>
    /// 离屏的Model渲染，用到的假模型ID
    /// </summary>
    public const string MODEL_RENDER2Texture_ASSET = "我是[特批]的ModelRenderPool允许的假资源地址~";

    /// <summary>
    /// 场景加物体得对象池的 物体ID
    /// </summary>
    public const string GAMEOBJECT_POOL_ASSET = "我是[特批]的TransfromPool允许的假资源地址~";


    /// <summary>
    /// Folder name under the project used for built resource bundles.
    /// </summary>
    public const string project_resources_bundle_folder_name = "bundle_resources";

    /// <summary>
    /// 版本信息的固定后缀
    /// </summary>
    public const string version_info_asset_bundle_name = "assets/version.asset.bundle";


    /// <summary>
    /// csv的表格路径 公共资源folder
    /// </summary>
    public const string xlsx_asset_folder = "Assets/WXlsxAssets";
    /// <summary>
    /// csv的表格路径 文件 folder (方便需要在差异影响资源下载的情况下，能够更新xlsx)
    /// </summary>
    public const string xlsx_file_folder = "WXlsx";
    /// <summary>
    /// sprite的资源路径 folder
    /// </summary>
    public const string sprite_folder_root = "Assets/WSprites";
    /// <summary>
    /// 公共资源的图集的路径 folder
    /// </summary>
    public const string atlas_prefab_root = "Assets/WAtlases";
    /// <summary>
    ///  2D纹理 folder
    /// </summary>
    public const string two_d_texture_root = "Assets/W2DTextures";
    /// <summary>
    /// 3D纹理的路径 folder
    /// </summary>
    public const string three_d_texture_root = "Assets/W3DTextures";

    /// <summary>
    /// Audio的资源路径 folder
    /// </summary>
    public const string audio_root = "Assets/WAudios";
    /// <summary>
    /// Model的资源路径 folder
    /// </summary>
    public const string model_prefab_root = "Assets/WModels";
    /// <summary>
    /// Effect的资源路径 folder
    /// </summary>
    public const string effect_prefab_root = "Assets/WEffects";

    /// <summary>
    ///  2D Effect的资源路径 folder
    /// </summary>
    public const string two_d_effect_prefab_root = "Assets/W2DEffects";
    /// <summary>
    /// panel的资源路径 folder
    /// </summary>
    public const string panel_prefab_root = "Assets/WPanels";
    /// <summary>
    /// component的资源路径 folder
    /// </summary>
    public const string component_prefab_root = "Assets/WComponents";
    /// <summary>
    /// 场景的资源路径 folder
    /// </summary>
    public const string scene_root = "Assets/WScenes";
    /// <summary>
    /// 表格
    /// </summary>
    public const string sheet_data_root = "Assets/WXlsxAssets";


    /// <summary>
    /// 默认层级,即不设置Layer则认为此物体的Layer为Default
    /// </summary>
    public const int Layer_Default = 0;

    /// <summary>
    /// 对于屏幕上的所有不透明的物体进行渲染
    /// </summary>
    public const int Layer_TransparentFX = 1;

    /// <summary>
    /// 一般物体
    /// </summary>
    public const int Layer_IgnoreRaycast = 2;

    /// <summary>
    /// 保留，可用自定义
    /// </summary>
    public const int Layer_Three = 3;

    /// <summary>
    /// 水，独立的，水面上或水下的元素被渲染在不同的时间点上。
    /// </summary>
    public const int Layer_Water = 4;

    /// <summary>
    /// 所有UI均应使用此层，用来标记所有界面上的真实内容，被用于渲染层摄像机的可见物体(preview camera)
    /// </summary>
    public const int Layer_UI = 5;

    /// <summary>
    /// 将一些必须进行的摄影角度遮挡值调整为半透明， 比如玩家的 3D 头像展示
    /// </summary>
    public const int Layer_Six = 6;

    /// <summary>
    /// 游戏内角色实体，项目实测中，玩家UI预览会打印黑色背景画面，添加此层可以解决
    /// </summary>
    public const int Layer_Seven = 7;

    /// <summary>
    /// 隐藏的内容，Live2D使用
    /// </summary>
    public const int Layer_Hide = 31;

    /// <summary>
    /// 打开完成
    /// </summary>
    public const string Opened = "opened";

    /// <summary>
    /// 正在打开
    /// </summary>
    public const string Opening = "opening";

    /// <summary>
    /// 已关闭
    /// </summary>
    public const string Closed = "closed";

    /// <summary>
    /// 正在关闭
    /// </summary>
    public const string Closing = "closing";
}
