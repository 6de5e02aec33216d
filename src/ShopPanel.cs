/*
 * Skin shop that builds one ShopItem for each row of the ball sheet and also shows a gold count
 * and a rewarded-video button. DoStart binds the nodes, reads the sheet rows keyed by shop key,
 * records key 10001 as bought, builds the items and refreshes. A purchase checks gold against the
 * row's price, deducts it, records the purchase and updates that item. Selecting a skin moves the
 * highlight from the stored current skin to the new key. The video button grants gold two seconds
 * after ShowVideo, limited by a daily counter that RefreshShopAdBtnState refills.
 */
using DG.Tweening;
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;
using MUtility;
using System.Collections.Generic;

public class ShopPanel : CBallPanel
{
    private StandardGameScene _curScene;

    private Button Button_Back;
    private Button Button_watchads;
    private Text money_count;
    private Text goldAdd_text;
    private Text Text_Title;

    RectTransform _content;
    /// <summary>
    /// Set to false when a video starts and back to true only by RefreshUi, so extra clicks during
    /// the 2 s reward wait do nothing.
    /// </summary>
    private bool _enableClickAdBtn = true;

    /// <summary>
    /// Ball sheet rows keyed by shop key; these keys decide which items are built and which keys
    /// OnClickBuyItem accepts.
    /// </summary>
    Dictionary<int, BallRowData> _index_BallRowData_Dic;

    /// <summary>
    /// One ShopItem per shop key, filled once by InitShopItem; OnClickBuyItem and OnSelectItem
    /// index it directly.
    /// </summary>
    Dictionary<int, ShopItem> _shopItemDic = new Dictionary<int, ShopItem>();

    public ShopPanel() : base("shop_panel") { }

    public ShopPanel(BallSheetData ballSheetData) : base("shop_panel")
    {

    }


    public override void DoStart()
    {
        base.DoStart();

        _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<StandardGameScene>();

        Text_Title = this.GetComponentInNode<Text>("Text_Title");
        money_count = this.GetComponentInNode<Text>("money_count");
        goldAdd_text = this.GetComponentInNode<Text>("goldAdd_text");
        // Shows the fixed video reward, for example "+" followed by GoldAddOnWatchShopAds.
        goldAdd_text.text = "+" + MyDefine.GoldAddOnWatchShopAds;
        Button_Back = this.GetComponentInNode<Button>("Button_Back");
        Button_watchads = this.GetComponentInNode<Button>("Button_watchads");
        _content = this.GetComponentInNode<RectTransform>("Content");

        Button_Back.onClick.AddListener(() =>
        {
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            Close(false);
            _curScene.PanelMgr.MainPanel.Open(false);
        });

        Button_watchads.onClick.AddListener(() =>
        {
            MagicSingleton<MagicSdk>.Instance.onEvent("Video_shop");
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
            // All three must hold: a video is available, at least one view is left today, and no
            // reward is still pending.
            if (MagicSingleton<MagicSdk>.Instance.HasVideo() && NormalSingleton<PlayerInfoData>.Instance.TodayLeftBuyCount > 0 && _enableClickAdBtn)
            {
                _enableClickAdBtn = false;
                MagicSingleton<MagicSdk>.Instance.ShowVideo();
                // The reward comes from a fixed 2 s timer after ShowVideo, not from a video
                // callback: gold rises by GoldAddOnWatchShopAds, the daily count drops by one, and
                // RefreshUi re-enables the button.
                DOVirtual.DelayedCall(2f, () =>
                {
                    NormalSingleton<PlayerInfoData>.Instance.PlayerGold += MyDefine.GoldAddOnWatchShopAds;
                    WEntry.instance.GetManager<WAudioManager>().Play(100);

                    NormalSingleton<PlayerInfoData>.Instance.TodayLeftBuyCount--;
                    RefreshUi();
                });
            }
        });

        _index_BallRowData_Dic = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>(string.Empty).key2RowDataDict;

        // Records the purchase of key 10001 on each DoStart, before InitShopItem reads the item
        // states.
        NormalSingleton<PlayerInfoData>.Instance.OnBuyItem(10001);

        InitShopItem();

        RefreshUi();

    }

    void InitShopItem() {

        // Each item gets the content parent, its key, this panel, whether its state equals
        // sellingOut, its gold price and a sprite found by ballName. Dictionary.Add throws on a
        // repeated key, so this must run only once.
        foreach (int shopKey in _index_BallRowData_Dic.Keys)
        {
            Sprite curSprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.ball_atlas, _index_BallRowData_Dic[shopKey].ballName);
            _shopItemDic.Add(shopKey, new ShopItem(_content, shopKey, this, NormalSingleton<PlayerInfoData>.Instance.GetShopItemState(shopKey) == (int)ShopItemState.sellingOut, _index_BallRowData_Dic[shopKey].gold,curSprite));
        }

    }

    void RefreshShopAdBtnState()
    {
        // Refills when today's day of year reaches the stored next day, or when the year has moved
        // on by at least one. Example: with a stored next day of 100, day 100 refills to
        // MaxShopAdsOneDay and stores 101. Day 365 stores 366, which a new year's day 1 never
        // reaches, so the year check triggers that refill.
        if (System.DateTime.Now.DayOfYear >= NormalSingleton<PlayerInfoData>.Instance.NextRefreshShopAdDay || (System.DateTime.Now.Year - NormalSingleton<PlayerInfoData>.Instance.NextRefreshShopAdYear) >= 1)
        {
            NormalSingleton<PlayerInfoData>.Instance.TodayLeftBuyCount = MyDefine.MaxShopAdsOneDay;
            NormalSingleton<PlayerInfoData>.Instance.NextRefreshShopAdDay = System.DateTime.Now.DayOfYear + 1;
            NormalSingleton<PlayerInfoData>.Instance.NextRefreshShopAdYear = System.DateTime.Now.Year;
        }

        // Enabled only while a view remains and a video is loaded, checked each time the UI
        // refreshes.
        Button_watchads.interactable = (NormalSingleton<PlayerInfoData>.Instance.TodayLeftBuyCount > 0 && MagicSingleton<MagicSdk>.Instance.HasVideo());
    }

    protected override void Opened()
    {
        // RefreshUi touches nodes bound in DoStart, so it is skipped until _init is true.
        if (_init)
        {
            RefreshUi();
        }
        base.Opened();
    }

    private void RefreshUi()
    {
        _enableClickAdBtn = true;
        money_count.text = NormalSingleton<PlayerInfoData>.Instance.PlayerGold.ToString();
        RefreshShopAdBtnState();
    }

    /// <summary>
    /// Unknown keys do nothing beyond the click sound, and with too little gold only a log line is
    /// written. Example: 500 gold and a price of 300 leaves 200, records the purchase and updates
    /// the item.
    /// </summary>
    public void OnClickBuyItem(int shopKey)
    {

        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.Audio_ButtonClick);
        if (_index_BallRowData_Dic.ContainsKey(shopKey))
        {
            if (NormalSingleton<PlayerInfoData>.Instance.PlayerGold >= _index_BallRowData_Dic[shopKey].gold)
            {
                NormalSingleton<PlayerInfoData>.Instance.PlayerGold -= _index_BallRowData_Dic[shopKey].gold;
                NormalSingleton<PlayerInfoData>.Instance.OnBuyItem(shopKey);
                _shopItemDic[shopKey].OnBuyItem();
                RefreshUi();
                MagicSingleton<MagicSdk>.Instance.onEvent("Skin_unlock", shopKey + "");

            }
            else
            {
                Debug.Log("钱 bu 够");
            }
        }

    }

    public void OnSelectItem(int key)
    {
        // Hides the highlight on the stored current skin, shows it on key, then stores key; both
        // keys must be in _shopItemDic or the indexer throws KeyNotFoundException.
        _shopItemDic[NormalSingleton<PlayerInfoData>.Instance.CurSelectSkin].SelectImg.gameObject.SetActive(false);
        _shopItemDic[key].SelectImg.gameObject.SetActive(true);
        NormalSingleton<PlayerInfoData>.Instance.CurSelectSkin = key;


    }

    /// <summary>
    /// Only the title is localized here, from key 10401.
    /// </summary>
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        Text_Title.text = WTools.GetLanguageText(10401, ClientConfig.LANGUAGE);
    }

}
