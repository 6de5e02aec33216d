/*
 * Loads its prefab synchronously from Resources rather than through the asset pools, looks up the
 * progress text and image when started, and each frame copies the current loader's progress into
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载界面: from Resources like the verify panel; shows the current loader's progress.
/// </summary>
public class WLoadingPanel : WPanel {

    private Text _text;
    private Image _progress;

    public WLoadingPanel() : base("loading_panel") {
    }

    protected override void LoadGameObject() {
        GameObject prefab = Resources.Load<GameObject>("loading_panel");
        // If the prefab is missing, OnGameObjectLoaded receives null.
        OnGameObjectLoaded(prefab != null ? Object.Instantiate(prefab) as GameObject : null);
    }

    public override void DoStart() {
        base.DoStart();
        _text = GetComponentInNode<Text>("Text_progress");
        _progress = GetComponentInNode<Image>("Image_progress");
    }

    public override void DoUpdate() {
        base.DoUpdate();
        WMultBatchLoader loader = WEntry.instance.GetManager<WSceneLoaderManager>().currentLoader;
        if (loader != null && _init) {
            if (_text != null) {
                // The value is truncated: progress 0.756 shows "75%", while the fill amount below
                // gets the raw 0.756.
                _text.text = (int)(loader.progress * 100) + "%";
            }
            if (_progress != null) {
                _progress.fillAmount = loader.progress;
            }
        }
    }
}
