using UnityEngine;

// 各类资源池: the asset pools hand out the loaded asset, the prefab pools instances of it.

//音频
public class WAudioPool : WPool {
}

//图集(原始预制体)
public class WAtlasPool : WPool {
}

//2D纹理
public class WTexturePool : WPool {
}

//着色器: 保持包已加载
public class WShaderPool : WPool {
}

//UI组件
public class WComponentPool : WPrefabPool {
}

//面板
public class WPanelPool : WPrefabPool {
}

//实体模型
public class WEntityPool : WPrefabPool {
}

//特效
public class WEffectPool : WPrefabPool {
}

//UI特效
public class WUIEffectPool : WPrefabPool {
}

//空物体池: 没有资源, 路径只作键(LaunchLoader 用 "")
public class WGameObjectPool : WPrefabPool {

    protected override bool Load(string path) {
        return true;
    }

    protected override GameObject NewInstance(string path) {
        GameObject go = new GameObject("GameObject");
        go.SetActive(false);
        return go;
    }
}
