/*
 * Shows the purchase dialog for an item the player lacks coins for. It shows the player's
 * diamonds, the missing coins and their diamond equivalent from Currency.ConvertCoinsToDiamonds,
 * and hands the buy action to the item's TryMixedCurrencyPurchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllerPurchase : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dTextMesh labelCurrentDiamonds;
    public tk2dTextMesh labelMissingCoins;
    public tk2dTextMesh labelDiamondCost;

    public static string PurchasableItemKey = "PurchasableItem";

    private PurchasableItem purchasable;

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        // Without the key, the previously stored item is kept and shown again.
        if (args != null && args.ContainsKey(PurchasableItemKey))
        {
            purchasable = args[PurchasableItemKey] as PurchasableItem;
        }
        UpdateUI();
    }

    public override void OnNavigatedFrom() {}

    private void UpdateUI()
    {
        // The diamond cost is derived from the missing coins only, not from the item's full price.
        int missingCoins = purchasable.GetMissingCoins();
        int diamondCost = Currency.ConvertCoinsToDiamonds(missingCoins);
        labelCurrentDiamonds.text = Currency.FormatValue(GameManager.diamonds);
        labelMissingCoins.text = string.Format("You need {0} more coins for this\npurchase.", Currency.FormatValue(missingCoins));
        labelDiamondCost.text = Currency.FormatValue(diamondCost);
    }

    public void OnBuy()
    {
         purchasable.TryMixedCurrencyPurchase();
    }

    public void OnClose()
    {
        uiControllerNavigation.CloseCurrentDialog();
    }
}
