/*
 * Rating prompt with five star buttons, rate, feedback and dismiss buttons, and two alternative
 * content images, rate_1 and rate_2. DoStart binds the nodes by name and wires the clicks. A star
 * click lights that star and every star before it, calls RateUs from the third star on, marks the
 * player as rated and closes half a second later. OpenOnGameOver chooses which of the two images
 * shows after a short delay, and Close and Closed put stars and images back to the default rate_2
 * view.
 */
using DG.Tweening;
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;

public class RatePanel : CBallPanel
{

    public RatePanel() : base("rate_panel") { }

    private StandardGameScene _curScene;

    private Text Text_fun_title;
    private Text Text_IfFun_tips;
    private Button Button_rate;
    private Text Button_rate_Text;
    private Button Button_idea;
    private Text Button_idea_Text;
    private Button Button_thanks;
    private Text Button_thanks_Text;

    private Image rate_1;
    private Image rate_2;

    /// <summary>
    /// Indexes 0 to 4 match the node names STAR0_BG to STAR4_BG and STAR0_CONTENT to STAR4_CONTENT;
    /// the StarImg entries are the lit overlays hidden again on close.
    /// </summary>
    private Button[] StarButton = new Button[5];
    private Image[] StarImg = new Image[5];

    public override void Close(bool direct = false)
    {
        // Having _init in the loop condition skips the reset when DoStart has not yet filled
        // StarImg, whose entries are null until then.
        for (int i = 0; _init && i < 5; i++)
        {
            StarImg[i].gameObject.SetActive(false);
        }

        base.Close(direct);
    }

    public override void DoStart()
    {
        base.DoStart();

        _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<StandardGameScene>();

        Text_fun_title = this.GetComponentInNode<Text>("text_fun_title");
        Text_IfFun_tips = this.GetComponentInNode<Text>("text_iffun_tips");
        Button_rate_Text = this.GetComponentInNode<Text>("Button_rate_Text");
        Button_idea_Text = this.GetComponentInNode<Text>("Button_idea_Text");
        Button_thanks_Text = this.GetComponentInNode<Text>("Button_thanks_Text");
        Button_rate = this.GetComponentInNode<Button>("Button_rate");
        Button_idea = this.GetComponentInNode<Button>("Button_idea");
        Button_thanks = this.GetComponentInNode<Button>("Button_thanks");
        rate_1 = this.GetComponentInNode<Image>("rate_1");
        rate_2 = this.GetComponentInNode<Image>("rate_2");

        for (int i = 0; i < 5; i++)
        {
            // curIndex copies i so each listener captures its own value; capturing i itself would
            // give every listener the value the loop ends with, 5.
            int curIndex = i;
            StarButton[curIndex] = this.GetComponentInNode<Button>("STAR" + i + "_BG");
            StarImg[curIndex] = this.GetComponentInNode<Image>("STAR" + i + "_CONTENT");

            StarButton[curIndex].onClick.AddListener(() =>
            {
                // Example: clicking the third star (curIndex 2) lights StarImg 0, 1 and 2, and
                // because 2 >= 2 it also calls RateUs; the first two stars only light up.
                for (int j = 0; j <= curIndex; j++)
                {
                    StarImg[j].gameObject.SetActive(true);
                }

                if (curIndex >= 2)
                {
                    MagicSDKUtil.RateUs();
                }

                // The panel closes 0.5 s later, while HasRated below is set at once, whichever
                // star was chosen.
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    Close(false);
                });
                NormalSingleton<PlayerInfoData>.Instance.HasRated = true;
            });
        }

        // Unlike the stars, this button opens the rating flow and sets HasRated but leaves the
        // panel open.
        Button_rate.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Rate_rate");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            MagicSDKUtil.RateUs();
            NormalSingleton<PlayerInfoData>.Instance.HasRated = true;
        });

        Button_idea.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Mail_rate");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            SendEmail.SendEmailToUS();

        });

        Button_thanks.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("No_rate");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            Close(false);

        });

        // Starts in the default view, rate_2 shown and rate_1 hidden, the same state Closed
        // restores.
        rate_1.gameObject.SetActive(false);
        rate_2.gameObject.SetActive(true);
    }

    public void OpenOnGameOver()
    {
        // The final true is DOTween's ignoreTimeScale, so the 0.35 s wait still passes when time
        // scale is zero. The method only switches images and does not call Open itself.
        DOVirtual.DelayedCall(0.35f, () =>
        {
            // When GetCheckCtrl is true the default rate_2 view is kept; otherwise a rate state of
            // 1 shows rate_1 and any other value shows rate_2, so exactly one image is active.
            if (MagicSingleton<MagicSdk>.Instance.GetCheckCtrl())
            {
                rate_1.gameObject.SetActive(false);
                rate_2.gameObject.SetActive(true);
            }
            else
            {
                int state = MagicSDKUtil.GetCurrentRateState();
                Debug.LogError("DDDDDDDDD hq+++++++++++++++getCheckCtrl 状态为  " + state);
                Debug.LogError("EEEEEEEEEE hq+++++++++++++++" + state + " " + rate_1.transform.name + "   " + rate_2.transform.name);
                rate_1.gameObject.SetActive(state == 1);
                rate_2.gameObject.SetActive(state != 1);
            }
        }, true);
    }

    protected override void Closed()
    {
        // Clears all lit stars and restores the default images so the next opening starts from an
        // empty rating.
        for (int i = 0; i < 5; i++)
        {
            StarImg[i].gameObject.SetActive(false);
        }

        rate_1.gameObject.SetActive(false);
        rate_2.gameObject.SetActive(true);

        base.Closed();
    }

    /// <summary>
    /// Keys 10501 to 10505 fill the title, tip and three button labels, again using
    /// ClientConfig.LANGUAGE.
    /// </summary>
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        Text_fun_title.text = WTools.GetLanguageText(10501, ClientConfig.LANGUAGE);
        Text_IfFun_tips.text = WTools.GetLanguageText(10502, ClientConfig.LANGUAGE);
        Button_rate_Text.text = WTools.GetLanguageText(10503, ClientConfig.LANGUAGE);
        Button_idea_Text.text = WTools.GetLanguageText(10504, ClientConfig.LANGUAGE);
        Button_thanks_Text.text = WTools.GetLanguageText(10505, ClientConfig.LANGUAGE);

    }
}
