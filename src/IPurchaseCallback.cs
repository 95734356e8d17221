/// <summary>
/// What a screen does when a purchase needs the purchase dialog or the shop.
/// </summary>
public interface IPurchaseCallback
{
    void PurchaseDialogShowRequested(PurchasableItem purchasable);
    void PurchaseDialogCloseRequest();
    void ShopDialogShowRequested();
}
