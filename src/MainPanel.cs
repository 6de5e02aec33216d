/*
 * Runs the home screen. DoStart loads on/off sprites for the audio buttons, finds the widgets by
 * node name, and wires the audio-toggle, shop, play and rate buttons. It then syncs the audio
 * state and the best-score and gold labels. Play and shop each close this panel before handing
 * off, to the scene's GameWorldCreate or to the shop panel. The audio toggles flip flags stored in
 * PlayerInfoData, and RefreshAudioState pushes those flags to the button sprites and the audio
 * manager's volumes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class MainPanel : CBallPanel
{
    public MainPanel() : base("main_panel", int.MinValue, false)
    {
    }

    private Text money_count;
    private Text Text_Play;
    private Text Text_BestRecord;
    private Button button_sound;
    private Button button_effect;
    private Button Button_Rank;
    private Button Button_Rate;
    private Button Button_Balls;
    private Button Button_Play;
    private Sprite _effect_on_Sprite;
    private Sprite _effect_off_Sprite;
    private Sprite _bgm_on_Sprite;
    private Sprite _bgm_off_Sprite;
    private StandardGameScene _curScene;

    public override void DoStart()
    {
        base.DoStart();
        // The sprites are loaded before the buttons are wired, so RefreshAudioState at the end of
        // DoStart can use them.
        _effect_on_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_sound_on);
        _effect_off_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_sound_off);
        _bgm_on_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_music_on);
        _bgm_off_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_music_off);

        button_sound = GetComponentInNode<Button>("button_sound");
        button_effect = GetComponentInNode<Button>("button_effect");
        Button_Rank = GetComponentInNode<Button>("Button_Rank");
        Button_Rate = GetComponentInNode<Button>("Button_Rate");
        Button_Balls = GetComponentInNode<Button>("Button_Balls");
        Button_Play = GetComponentInNode<Button>("Button_Play");
        money_count = GetComponentInNode<Text>("money_count");
        Text_Play = GetComponentInNode<Text>("Text_Play");
        Text_BestRecord = GetComponentInNode<Text>("Text_BestRecord");
        _curScene = WEntry.instance.GetManager<FenvaNix.SceneManager>().GetLogic<StandardGameScene>();
        // The effect toggle flips the stored flag and reapplies sprites and volumes. The sound
        // toggle below does the same for music and also logs an event.
        button_effect.onClick.AddListener(() =>
        {
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff = !NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff;
            RefreshAudioState();
        });
        button_sound.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Sound_main");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff = !NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff;
            RefreshAudioState();
        });
        Button_Balls.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Shop_main");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            Close();
            _curScene.PanelMgr.ShopPanel.Open();
        });
        // Play closes the home panel and then asks the scene to create the game world.
        Button_Play.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Play_main");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            Close();
            _curScene.GameWorldCreate();
        });
        Button_Rate.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Rate_main");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            _curScene.PanelMgr.RatePanel.Open();
        });
        RefreshAudioState();
        RefreshUi();
    }   

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
        // The base Open runs first, and the refresh follows only once _init is set.
        if (_init)
        {
            RefreshUi();
        }
    }

    /// <summary>
    /// Effects and music are set independently. A true flag gives the on sprite and volume 1; a
    /// false flag gives the off sprite and volume 0.
    /// </summary>
    private void RefreshAudioState()
    {
        if (NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff)
        {
            button_effect.image.sprite = _effect_on_Sprite;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1;
        }
        else
        {
            button_effect.image.sprite = _effect_off_Sprite;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0;
        }
        if (NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff)
        {
            button_sound.image.sprite = _bgm_on_Sprite;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1;
        }
        else
        {
            button_sound.image.sprite = _bgm_off_Sprite;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0;
        }
    }

    /// <summary>
    /// Updates only the gold label, from PlayerInfoData.
    /// </summary>
    public void OnMoneyChange()
    {
        money_count.text = NormalSingleton<PlayerInfoData>.Instance.PlayerGold.ToString();
    }

    /// <summary>
    /// Does nothing if the gameobject is null. Otherwise it spawns a "+N" text effect on this
    /// panel's gameobject and starts its ShowByFlow.
    /// </summary>
    public void ShowAddScore(int toAddScore, Color color, Vector2 showPos, Camera worldCamera, Canvas canvas)
    {
        if (gameobject == null)
            return;
        TextEffectComponent textEffectComponent = new TextEffectComponent(gameobject.transform, showPos, "+" + toAddScore, color, worldCamera, canvas);
        textEffectComponent.ShowByFlow();
        return;
    }

    public void ShowBuffGetEffect(string content, Color color, Vector2 showPos, Camera worldCamera, Canvas canvas)
    {
        if (gameobject == null)
            return;
        // Buff text is placed one unit above showPos and uses TextEffectComponent.
        TextEffectComponent textEffectComponent = new TextEffectComponent(gameobject.transform, showPos + Vector2.up, content, color, worldCamera, canvas);
        textEffectComponent.ShowByFlow();
        return;
    }
    #region 组件功能
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        Text_Play.text = WTools.GetLanguageText(10002, ClientConfig.LANGUAGE);
    }


    /// <summary>
    /// 刷新界面显示
    /// </summary>
    public void RefreshUi()
    {
        // Language text 10001 is a format string filled in with the stored best score. RefreshUi
        // also re-syncs the audio buttons.
        Text_BestRecord.text = string.Format(WTools.GetLanguageText(10001, ClientConfig.LANGUAGE), NormalSingleton<PlayerInfoData>.Instance.Player_MaxScore);
        money_count.text = NormalSingleton<PlayerInfoData>.Instance.PlayerGold.ToString();
        RefreshAudioState();
    }
    #endregion
}
