namespace MUtility {
    /// <summary>
    /// 商品状态, 与 PlayerInfoData.GetShopItemState 的值相同
    /// </summary>
    public enum ShopItemState {
        selling = 0,
        sellingOut = 1
    }
}
