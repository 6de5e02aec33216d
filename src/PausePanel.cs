/*
 * Pause menu that binds its buttons and texts by node name in DoStart, resolves the gameplay scene
 * once, and loads four on/off sprites from the ui atlas. Clicks resume, restart or return home
 * through the cached scene, or toggle one of two audio flags on the player data singleton.
 * RefreshAudioState turns those flags into both button sprites and audio manager volumes. Open
 * reapplies that mapping only when _init is true, because before DoStart the buttons and sprites
 * are still unassigned.
 */
using DG.Tweening;
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : CBallPanel
{
    private Button Button_continue;
    private Button Button_Restart;
    private Button button_sound;
    private Button Button_Home;
    private Button button_effect;

    private Text Text_Pause;
    private Text Button_continue_Text;
    private Text Button_Restart_Text;

    public PausePanel() : base("pause_panel") { }

    /// <summary>
    /// Gameplay scene that receives the resume, restart and home actions; it is looked up once in
    /// DoStart and reused by every click handler.
    /// </summary>
    private StandardGameScene _curScene;

    /// <summary>
    /// Note the pairing: button_effect shows the btn_sound sprites and drives effect volume, while
    /// button_sound shows the btn_music sprites and drives music volume.
    /// </summary>
    private Sprite _effect_on_Sprite;
    private Sprite _effect_off_Sprite;
    private Sprite _bgm_on_Sprite;
    private Sprite _bgm_off_Sprite;

    public override void DoStart()
    {
        base.DoStart();

        Button_continue = this.GetComponentInNode<Button>("Button_continue");
        Button_Restart = this.GetComponentInNode<Button>("Button_Restart");
        button_sound = this.GetComponentInNode<Button>("button_sound");
        Button_Home = this.GetComponentInNode<Button>("Button_Home");
        button_effect = this.GetComponentInNode<Button>("button_effect");

        Text_Pause = this.GetComponentInNode<Text>("Text_Pause");
        Button_continue_Text = this.GetComponentInNode<Text>("Button_continue_Text");
        Button_Restart_Text = this.GetComponentInNode<Text>("Button_Restart_Text");

        _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<StandardGameScene>();

        _effect_on_Sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.ui, MyDefine.btn_sound_on);
        _effect_off_Sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.ui, MyDefine.btn_sound_off);
        _bgm_on_Sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.ui, MyDefine.btn_music_on);
        _bgm_off_Sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.ui, MyDefine.btn_music_off);

        // Runs before the listeners are added, so the buttons show the saved state and the volumes
        // match the saved flags as soon as the panel starts.
        RefreshAudioState();

        Button_continue.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Continue_pause");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            _curScene.GamePause(false);
        });

        Button_Restart.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Restart_pause");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            _curScene.ReStart();
        });

        // Each toggle flips its stored flag first and then refreshes, so the sprite and volume
        // always follow the new value.
        button_effect.onClick.AddListener(() =>
        {
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff = !NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff;
            RefreshAudioState();
        });

        button_sound.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Sound_pause");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff = !NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff;
            RefreshAudioState();
        });

        Button_Home.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Back_pause");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            _curScene.BackToHome();
        });
    }

    /// <summary>
    /// The _init check keeps a first Open before DoStart from touching null buttons; after that,
    /// every open resyncs with flags that may have changed elsewhere.
    /// </summary>
    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
        if (_init)
            RefreshAudioState();
    }

    /// <summary>
    /// Each flag maps to one of two states: true gives the on sprite and volume 1, false the off
    /// sprite and volume 0. For example, effects off with music on sets effect_volume to 0 and
    /// music_volume to 1.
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
    /// Texts come from ClientConfig.LANGUAGE rather than the currentLanguage argument; keys 10101
    /// to 10103 feed the title, continue and restart labels.
    /// </summary>
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);

        Text_Pause.text = WTools.GetLanguageText(10101, ClientConfig.LANGUAGE);
        Button_continue_Text.text = WTools.GetLanguageText(10102, ClientConfig.LANGUAGE);
        Button_Restart_Text.text = WTools.GetLanguageText(10103, ClientConfig.LANGUAGE);
    }
}
