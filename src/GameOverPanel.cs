/*
 * Runs the game-over screen. DoStart finds the widgets, hides the three _yanhua objects, loads
 * on/off sprites for the audio buttons, and wires the replay, rate, home and two audio-toggle
 * buttons. OnGameOver shows the final score. When that score beats the stored best, it saves it,
 * plays a celebration sound and reveals the _yanhua objects half a second apart; otherwise it
 * shows the normal title. A call to OnGameOver made before _init is set goes into
 * _initGameobjectActionQueue, which DoStart drains at its end, one action every 0.1 s. Open and
 * OnGameClean both hide the _yanhua objects again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverPanel : CBallPanel
{
    /// <summary>
    /// Holds calls deferred until _init is set. BeginExecuteActionQueue runs them in order.
    /// </summary>
    private Queue<Action> _initGameobjectActionQueue = new Queue<Action>();
    private StandardGameScene _curScene;
    private Button Button_Replay;
    private Button Button_Share;
    private Button Button_Rank;
    private Button Button_Rate;
    private Button Button_Home;
    private Button Button_Sound;
    private Button Button_Effect;
    private Text Text_Title;
    private Text Text_NewRecord;
    private Text Button_Replay_Text;
    private Text Text_BestRecord;
    private Text Text_CurRecord;
    private Sprite _effect_on_Sprite;
    private Sprite _effect_off_Sprite;
    private Sprite _bgm_on_Sprite;
    private Sprite _bgm_off_Sprite;

    private RectTransform _yanhua1;
    private RectTransform _yanhua2;
    private RectTransform _yanhua3;
    public GameOverPanel() : base("gameover_panel", int.MinValue, false)
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _curScene = WEntry.instance.GetManager<FenvaNix.SceneManager>().GetLogic<StandardGameScene>();

        Text_Title = GetComponentInNode<Text>("Text_Title");
        Button_Replay_Text = GetComponentInNode<Text>("Button_Replay_Text");
        Text_BestRecord = GetComponentInNode<Text>("Text_BestRecord");
        Text_CurRecord = GetComponentInNode<Text>("Text_CurRecord");
        Text_NewRecord = GetComponentInNode<Text>("Text_NewRecord");
        Button_Replay = GetComponentInNode<Button>("Button_Replay");
        Button_Share = GetComponentInNode<Button>("Button_Share");
        Button_Rank = GetComponentInNode<Button>("Button_Rank");
        Button_Rate = GetComponentInNode<Button>("Button_Rate");
        Button_Home = GetComponentInNode<Button>("Button_Home");
        Button_Effect = GetComponentInNode<Button>("Button_Effect");
        Button_Sound = GetComponentInNode<Button>("Button_Sound");
        _yanhua1 = GetComponentInNode<RectTransform>("yanhua1");
        _yanhua2 = GetComponentInNode<RectTransform>("yanhua2");
        _yanhua3 = GetComponentInNode<RectTransform>("yanhua3");
        // These start hidden. Only a new record in OnGameOver turns them on.
        _yanhua1.gameObject.SetActive(false);
        _yanhua2.gameObject.SetActive(false);
        _yanhua3.gameObject.SetActive(false);

        _effect_on_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_sound_on);
        _effect_off_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_sound_off);
        _bgm_on_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_music_on);
        _bgm_off_Sprite = WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().GetSprite(FenvaNix.EAtlasType.ui, FenvaNix.MyDefine.btn_music_off);

        // Replay closes this panel before asking the scene to restart.
        Button_Replay.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Replay_score");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            Close();
            _curScene.ReStart();
        });

        Button_Rate.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Rate_score");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            _curScene.PanelMgr.RatePanel.Open(false);
        });

        Button_Home.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Back_score");
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            _curScene.BackToHome();
        });

        Button_Effect.onClick.AddListener(() =>
        {
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            // Each toggle flips its stored flag in PlayerInfoData. RefreshAudioState then applies
            // the flag to the button sprite and the audio manager's volume.
            NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff = !NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff;
            RefreshAudioState();
        });
        Button_Sound.onClick.AddListener(() =>
        {
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_ButtonClick);
            NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff = !NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff;
            RefreshAudioState();
        });
        // Sprites and volumes are synced with the stored settings before any queued OnGameOver
        // call runs.
        RefreshAudioState();
        BeginExecuteActionQueue();
    }

    /// <summary>
    /// Maps each stored flag to a sprite and a volume of 1 or 0, with effects and music handled
    /// independently. For example, effects off gives the off sprite and an effect_volume of 0.
    /// </summary>
    private void RefreshAudioState()
    {
        if (NormalSingleton<PlayerInfoData>.Instance.MusicEffectOnOff)
        {
            Button_Effect.image.sprite = _effect_on_Sprite;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1;
        }
        else
        {
            Button_Effect.image.sprite = _effect_off_Sprite;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0;
        }
        if (NormalSingleton<PlayerInfoData>.Instance.MusicBGMOnOff)
        {
            Button_Sound.image.sprite = _bgm_on_Sprite;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1;
        }
        else
        {
            Button_Sound.image.sprite = _bgm_off_Sprite;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0;
        }
    }
    #region 初始化支持
    /// <summary>
    /// 初始化支持
    /// </summary>
    private void BeginExecuteActionQueue()
    {
        // Runs one queued action and then schedules itself 0.1 s later. Queued actions therefore
        // run in order, spaced apart, until the queue is empty, and an empty queue ends the chain
        // at once.
        if (_initGameobjectActionQueue.Count > 0)
        {
            _initGameobjectActionQueue.Dequeue()();
            DOVirtual.DelayedCall(0.1f, BeginExecuteActionQueue);
        }
    }
    #endregion

    #region 组件功能
    public void OnGameOver(int curScore)
    {
        // Before _init is set, the call is queued with its score and replayed by
        // BeginExecuteActionQueue at the end of DoStart.
        if (!_init)
        {
            _initGameobjectActionQueue.Enqueue(() =>
            {
                OnGameOver(curScore);
            });
            return;
        }
        Text_CurRecord.text = curScore.ToString();
        // Only a strictly higher score counts; a score equal to the best takes the else branch.
        // For example, with a best of 120, a score of 130 saves 130, colours the score orange (1,
        // 0.5, 0) and shows the new-record text instead of the title.
        if (curScore > NormalSingleton<PlayerInfoData>.Instance.Player_MaxScore)
        {
            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_Celebrate);
            NormalSingleton<PlayerInfoData>.Instance.Player_MaxScore = curScore;
            Text_CurRecord.color = new Color(1, 0.5f, 0);
            // The three _yanhua objects appear 0.5 s, 1 s and 1.5 s after this call.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                _yanhua1.gameObject.SetActive(true);
            });
            DOVirtual.DelayedCall(1f, () =>
            {
                _yanhua2.gameObject.SetActive(true);
            });
            DOVirtual.DelayedCall(1.5f, () =>
            {
                _yanhua3.gameObject.SetActive(true);
            });
            Text_Title.gameObject.SetActive(false);
            Text_NewRecord.gameObject.SetActive(true);
        }
        else
        {
            // The else branch resets the colour, the _yanhua objects and the title texts that the
            // record branch changes.
            Text_CurRecord.color = new Color(1, 1, 1);
            _yanhua1.gameObject.SetActive(false);
            _yanhua2.gameObject.SetActive(false);
            _yanhua3.gameObject.SetActive(false);
            Text_Title.gameObject.SetActive(true);
            Text_NewRecord.gameObject.SetActive(false);
        }
        // The best-score line uses the stored maximum, which was already raised above when there
        // is a new record.
        SetScoreInfo(NormalSingleton<PlayerInfoData>.Instance.Player_MaxScore);
    }

    public override void OnGameClean()
    {
        base.OnGameClean();
        // The _yanhua objects are hidden 4 s later rather than at once. The null checks let this
        // run even if DoStart never assigned them.
        DOVirtual.DelayedCall(4f, () =>
        {
            if (_yanhua1 != null)
                _yanhua1.gameObject.SetActive(false);
            if (_yanhua2 != null)
                _yanhua2.gameObject.SetActive(false);
            if (_yanhua3 != null)
                _yanhua3.gameObject.SetActive(false);
        });
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // Audio state is refreshed and the _yanhua objects are hidden only once _init is set; then
        // the panel opens through the base class.
        if (_init)
        {
            RefreshAudioState();
            _yanhua1.gameObject.SetActive(false);
            _yanhua2.gameObject.SetActive(false);
            _yanhua3.gameObject.SetActive(false);
        }
        base.Open(direct, args);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        Text_Title.text = WTools.GetLanguageText(10301, ClientConfig.LANGUAGE);
        Button_Replay_Text.text = WTools.GetLanguageText(10303, ClientConfig.LANGUAGE);
        Text_NewRecord.text = WTools.GetLanguageText(10304, ClientConfig.LANGUAGE);
    }

    public void SetScoreInfo(int maxScore)
    {
        // Language text 10302 is a format string filled in with the best score.
        Text_BestRecord.text = string.Format(WTools.GetLanguageText(10302, ClientConfig.LANGUAGE), maxScore);
    }
    #endregion
}
