/*
 * Runs the in-play HUD. DoStart finds its widgets by node name, wires the pause, ad and touch
 * handlers, resets the finger hint and ad button, and shows the player's gold. The scene then
 * calls OnWorldCreate, which arms touch input and opens the panel, and later OnGameBegin, which
 * stops the finger hint and slides the ad button aside after three seconds. Score, gold and
 * floating-effect calls can arrive in between. _worldCreate is the shared gate: touch down and up
 * reach the current board only between OnWorldCreate and OnGameClean. The Show* methods collect
 * their effects in _gamingEffectList so that OnGameClean can destroy them together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using FenvaNix;

namespace FenvaNix
{
    public class GamingPanel : CBallPanel
    {
        private Button _button_pause;
        private Button Button_watchads;
        private RectTransform _touchBG;
        private Text _text_score;
        private Text _money_count;

        private Text Text_DragToMov;
        private Text Text_toAddBalls;
        private Image Image_finger;

        /// <summary>
        /// Local positions for the ad button. It starts at x = -346, and OnGameBegin slides it 230
        /// units left to x = -576, with y staying at -143.
        /// </summary>
        private readonly Vector2 _btnAdsOriginalPos = new Vector2(-346f, -143f);
        private readonly Vector2 _btnAdsTargetPos = new Vector2(-576, -143f);

        /// <summary>
        /// The finger hint moves back and forth between x = 28 and x = -25, a span of 53 units, at
        /// a fixed y of -326.
        /// </summary>
        private readonly Vector2 _fingerMovOriginalPos = new Vector2(28, -326f);
        private readonly Vector2 _fingerMovTargetPos = new Vector2(-25, -326f);

        private StandardGameScene _curScene;
        /// <summary>
        /// Holds the looping finger tween started in InitPanelElements, so that OnGameBegin can
        /// kill the endless loop.
        /// </summary>
        private Tween _fingerTween;
        private Tween _btnAdsTween;
        /// <summary>
        /// Holds each effect spawned by ShowAddScore, ShowBuffGetEffect and ShowGoldAddEffect until
        /// OnGameClean destroys them and empties the list.
        /// </summary>
        private List<WPoolUIComponent> _gamingEffectList = new List<WPoolUIComponent>();

        /// <summary>
        /// Set by OnWorldCreate and cleared by OnGameClean. While it is false, the touch handlers
        /// return before calling GetCurBoard.
        /// </summary>
        private bool _worldCreate = false;
        public GamingPanel() : base("gaming_panel", int.MinValue, false)
        {
        }

        public override void DoStart()
        {
            base.DoStart();
            // The scene is resolved first because the pause, touch and ad handlers below all call
            // into it.
            _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<StandardGameScene>();
            _button_pause = GetComponentInNode<Button>("Button_pause");
            Button_watchads = GetComponentInNode<Button>("Button_watchads");
            _text_score = GetComponentInNode<Text>("Text_score");
            Text_DragToMov = GetComponentInNode<Text>("Text_DragToMov");
            _money_count = GetComponentInNode<Text>("money_count");
            Text_toAddBalls = GetComponentInNode<Text>("Text_toAddBalls");

            _touchBG = GetComponentInNode<RectTransform>("TouchBG");
            Image_finger = GetComponentInNode<Image>("Image_finger");

            // Pause only logs an event, plays the click sound and delegates to the scene. This
            // panel does not hide itself.
            _button_pause.onClick.AddListener(() =>
            {
                MagicSingleton<MagicSdk>.Instance.onEvent("Pause");
                WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
                _curScene.GamePause(true);
            });
            // Press and release on TouchBG become the begin and end of a board move. The
            // _worldCreate check keeps input from reaching the board before a world exists.
            CBallEventTriggerListener.Get(_touchBG.gameObject).onDown += delegate {
                if (!_worldCreate) return;
                this._curScene.GetCurBoard().OnBeginMov();
            };
            CBallEventTriggerListener.Get(_touchBG.gameObject).onUp += delegate {
                if (!_worldCreate) return;
                this._curScene.GetCurBoard().OnEndMov();
            };

            // After one tap the ad button hides itself. InitPanelElements shows it again on a
            // later reset if a video is available.
            Button_watchads.onClick.AddListener(() =>
            {
                MagicSingleton<MagicSdk>.Instance.onEvent("Video_main");
                _curScene.OnWatchAddBallAds();
                Button_watchads.gameObject.SetActive(false);
            });
            // Widgets are reset first, and then the gold label is filled from PlayerInfoData.
            InitPanelElements();
            RefreshUi();
        }

        public override void OnGameClean()
        {
            // Null entries are skipped. Every other effect is destroyed before the list is
            // cleared, and _worldCreate is reset so touches are ignored until the next
            // OnWorldCreate.
            foreach (WPoolUIComponent item in _gamingEffectList)
            {
                if (item == null)
                    continue;
                item.DoDestroy();
            }
            _gamingEffectList.Clear();
            _worldCreate = false;
        }
        #region 组件功能
        private void InitPanelElements()
        {
            // Puts the ad button back at its start x, so the position check in OnGameBegin's
            // delayed call can pass again.
            Button_watchads.transform.localPosition = _btnAdsOriginalPos;

            Image_finger.transform.localPosition = _fingerMovOriginalPos;
            Image_finger.gameObject.SetActive(true);
            Text_DragToMov.gameObject.SetActive(true);
            // Loops forever (-1) in Yoyo mode at one second per leg, moving the finger 28 → -25 →
            // 28 until OnGameBegin kills it.
            _fingerTween = Image_finger.transform.DOLocalMoveX(_fingerMovTargetPos.x, 1).SetLoops(-1, LoopType.Yoyo);

            _text_score.text = "0";
            // The ad button is shown only when the SDK reports that a video is available.
            bool hasVideo = MagicSingleton<MagicSdk>.Instance.HasVideo();
            Button_watchads.gameObject.SetActive(hasVideo);
        }

        public void OnWorldCreate()
        {
            _worldCreate = true;
            // Once _init is set, the elements are reset for the new round before opening.
            // Otherwise the panel is only opened and no reset happens here.
            if (_init)
            {
                InitPanelElements();
                Open();
            }
            else
            {
                Open();
            }
        }

        public void OnGameBegin()
        {
            // After 3 seconds the ad button slides, but only if it still sits at its start x. A
            // button already moved away is left alone. The button is non-interactable during the
            // 0.5 s move and is enabled again on completion.
            DOVirtual.DelayedCall(3f, () =>
            {
                if (Mathf.Approximately(Button_watchads.transform.localPosition.x, _btnAdsOriginalPos.x))
                {
                    Button_watchads.interactable = false;
                    _btnAdsTween = Button_watchads.transform.DOLocalMoveX(_btnAdsTargetPos.x, 0.5f).OnComplete(() =>
                    {
                        Button_watchads.interactable = true;
                        _btnAdsTween.Kill();
                    });
                }
            });
            // _fingerTween stays null until InitPanelElements has run, which is why it is checked
            // here.
            if (_fingerTween != null)
            {
                _fingerTween.Kill();
            }
            Image_finger.gameObject.SetActive(false);
            Text_DragToMov.gameObject.SetActive(false);
        }

        public void OnScoreChange(int curScore)
        {
            _text_score.text = curScore.ToString();
        }

        public void OnGoldChange(int curGold)
        {
            _money_count.text = curGold.ToString();
        }

        /// <summary>
        /// Unlike OnGoldChange, this reads the stored gold from PlayerInfoData instead of taking a
        /// value.
        /// </summary>
        public void OnMoneyChange()
        {
            _money_count.text = NormalSingleton<PlayerInfoData>.Instance.PlayerGold.ToString();
        }
        #endregion
        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            // Language text 10003 is a format string filled in with MyDefine.GameBeginAdBallCount.
            Text_toAddBalls.text = string.Format(WTools.GetLanguageText(10003, ClientConfig.LANGUAGE), MyDefine.GameBeginAdBallCount);
            Text_DragToMov.text = WTools.GetLanguageText(10004, ClientConfig.LANGUAGE);
        }
        protected override void Opened()
        {
            base.Opened();
            // The refresh runs here only once _init is set. DoStart also calls RefreshUi itself.
            if (_init)
            {
                RefreshUi();
            }
        }
        /// <summary>
        /// 刷新界面显示
        /// </summary>
        private void RefreshUi()
        {
            _money_count.text = NormalSingleton<PlayerInfoData>.Instance.PlayerGold.ToString();
        }

        public void ShowAddScore(int toAddScore, Color color, Vector2 showPos, Camera worldCamera, Canvas canvas)
        {
            // Does nothing if the panel's gameobject is null. Otherwise it spawns a "+N" text
            // effect parented to it; for example, toAddScore 5 shows "+5".
            if (gameobject == null)
                return;
            TextEffectComponent textEffectComponent = new TextEffectComponent(gameobject.transform, showPos, "+" + toAddScore, color, worldCamera, canvas);
            textEffectComponent.ShowByFlow();
            _gamingEffectList.Add(textEffectComponent);
        }

        public void ShowBuffGetEffect(string content, Color color, Vector2 showPos, Camera worldCamera, Canvas canvas)
        {
            if (gameobject == null)
                return;
            // Buff text is offset from showPos by (0.25, 1), placing it above and to the right of
            // the given point.
            TextGetBuffComponent textEffectComponent = new TextGetBuffComponent(gameobject.transform, showPos + Vector2.up + (Vector2.right / 4), content, color, worldCamera, canvas);
            textEffectComponent.ShowByFlow();
            _gamingEffectList.Add(textEffectComponent);
        }

        public void ShowGoldAddEffect(Vector2 showPos, Camera worldCamera, Canvas canvas, int count)
        {
            if (gameobject == null)
                return;
            // The gold effect is built with the count and tracked for cleanup like the other
            // effects.
            ImgAddGoldComponent imgAddGoldComponent = new ImgAddGoldComponent(gameobject.transform, showPos, worldCamera, canvas,count);
            _gamingEffectList.Add(imgAddGoldComponent);
        }
    }
}
