/*
 * Runs the rewarded-video continue offer shown after the player dies. DoStart caches the game
 * scene and the panel's UI parts, and wires the watch-ads button; it must run before
 * ShowGameOverCountDown, which uses them. ShowGameOverCountDown counts down with a linear tween,
 * and if the tween finishes, the panel closes and the scene ends the game. Pressing the button
 * first kills that tween, so the game-over callback can no longer fire, then plays the video and
 * asks the scene to revive the player.
 */
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;
using WCL;
using DG.Tweening;

public class DeadPanel : CBallPanel
{
    private StandardGameScene _curScene;

    private Button Button_WatchAds;
    private Image CountDownContent;
    private Text CountDownText;
    private Text Text_Dead;
    private Text Button_WatchAds_Text;
    private Text ContinueTips;
    private Tween _curCountDownTween;


    public DeadPanel() : base("dead_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _curScene = WEntry.instance.GetManager<FenvaNix.SceneManager>().GetLogic<StandardGameScene>();

        CountDownText = GetComponentInNode<Text>("CountDownText");
        Text_Dead = GetComponentInNode<Text>("Text_Dead");
        Button_WatchAds_Text = GetComponentInNode<Text>("Button_WatchAds_Text");
        ContinueTips = GetComponentInNode<Text>("ContinueTips");
        CountDownContent = GetComponentInNode<Image>("CountDownContent");
        Button_WatchAds = GetComponentInNode<Button>("Button_WatchAds");


        Button_WatchAds.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Video_cotinue");
            
            WEntry.instance.GetManager<WAudioManager>().Play((int)MMyAudioManager.AudioType.SFX_ClickButton);
            MagicSingleton<MagicSdk>.Instance.ShowVideo();
            // Must precede OnReborn: a live countdown would otherwise still reach OnComplete and
            // call OnGameOver after the revival.
            _curCountDownTween.Kill();
            Close();
            _curScene.OnReborn();
        });
    }

    public void ShowGameOverCountDown()
    {
        _curCountDownTween = DOVirtual.Float(MyDefine.GameOverCountDownTime, 0, MyDefine.GameOverCountDownTime, value =>
        {
            // Adding 0.9 before truncating makes the number round up for most of each second: 2.3
            // shows 3, while 2.05 gives 2.95 and shows 2.
            CountDownText.text = ((int)(value + 0.9f)).ToString();
            // The fill falls from 1 at the start to 0 at the end.
            CountDownContent.fillAmount = value / MyDefine.GameOverCountDownTime;
        }).SetEase(Ease.Linear).OnComplete(() =>
        {
            Close();
            _curScene.OnGameOver();
        });
    }
    
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);

        Text_Dead.text = WTools.GetLanguageText(10201, ClientConfig.LANGUAGE);
        // The localized template gets RebornBallCount as its format argument.
        ContinueTips.text = string.Format(WTools.GetLanguageText(10202, ClientConfig.LANGUAGE), MyDefine.RebornBallCount);
        // The button label is built from RebornBallCount in fixed English, not from the language
        // table.
        Button_WatchAds_Text.text = "+" + MyDefine.RebornBallCount + " Balls";
    }
}
