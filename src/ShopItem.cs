/*
 * Pooled shop entry for one skin that shows its price and icon, a lock or unlock button by
 * ownership, and a selection marker. The marker is on when the key matches PlayerInfoData's
 * current skin. Both buttons play a sound and defer to the ShopPanel: the locked one asks to buy,
 * the unlocked one asks to select. OnBuyItem switches the entry to its owned state and selects it
 * through the same panel.
 */
using UnityEngine;

using UnityEngine.UI;


 

public class ShopItem : WPoolUIComponent

{

    public Button UnLockButton;

    public Button LockButton;

    public Image BallIcon;

    public Image SelectImg;

    public Image Image_Lock;

    public Text Text_Gold;

    public Image Img_Gold;

 

    public int ShopKey;

 

 

    public StandardGameScene _curScene;

    ShopPanel _curShopPanel;

    public ShopItem(Transform parent,int shopKey, ShopPanel shopPanel, bool bIsOwnNow,int needGold, Sprite sprite) : base("ShopItem", parent)

    {

        UnLockButton = GetComponentInNode<Button>("UnLockButton");

        LockButton = GetComponentInNode<Button>("LockButton");

        BallIcon = GetComponentInNode<Image>("BallIcon");

        SelectImg = GetComponentInNode<Image>("SelectImg");

        Image_Lock = GetComponentInNode<Image>("Image_Lock");

        Text_Gold = GetComponentInNode<Text>("Text_Gold");

        Img_Gold = GetComponentInNode<Image>("Img_Gold");

        _curShopPanel = shopPanel;

        ShopKey = shopKey;

 

        SelectImg.gameObject.SetActive(ShopKey == PlayerInfoData.Instance.CurSelectSkin);

        // Exactly one button is active: LockButton when not owned, UnLockButton when owned.
        LockButton.gameObject.SetActive(!bIsOwnNow);

        UnLockButton.gameObject.SetActive(bIsOwnNow);

        // The handlers capture the constructor's shopKey and shopPanel, so later changes to
        // ShopKey or _curShopPanel do not affect them.
        LockButton.onClick.AddListener(()=> 

        {

            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_BallSkinChange);

            shopPanel.OnClickBuyItem(shopKey);

        });

 

        UnLockButton.onClick.AddListener(()=>

        {

            WEntry.instance.GetManager<WAudioManager>().Play(FenvaNix.MyDefine.Audio_BallSkinChange);

            shopPanel.OnSelectItem(shopKey);

        });

 

 

        Text_Gold.text = needGold.ToString();

        BallIcon.sprite = sprite;

    }

 

    public void OnBuyItem()

    {

        // Mirrors the owned state set in the constructor, then asks the panel to select this key.
        LockButton.gameObject.SetActive(false);

        UnLockButton.gameObject.SetActive(true);

        _curShopPanel.OnSelectItem(ShopKey);

    }

 

}
