using UnityEngine;

/// <summary>
/// Base for anything bought with coins and diamonds. Subclasses define what counts as bought and
/// unlocked and how a purchase is recorded.
/// </summary>
public abstract class PurchasableItem : MonoBehaviour
{
    //Fields
    public string uniqueId;
    public string displayName;
    public int coinCost;
    public int requirement;

    private IPurchaseCallback purchaseCallback;

    //Abstract
    //--------

    //Register the purchase
    protected abstract void RegisterPurchase();

    //Returns true if the item is already purchased
    public abstract bool IsPurchased();

    //Returns true if the item's requirement is met
    public abstract bool IsUnlocked();

    //Methods
    //-------

    //Set the callback
    public void SetPurchaseHandler(IPurchaseCallback purchaseHandler)
    {
        // Only replaces the handler when a different one is passed. The purchase paths call it
        // without a null check, so it must be set before any purchase attempt.
        if (this.purchaseCallback != purchaseHandler)
        {
            this.purchaseCallback = purchaseHandler;
        }
    }

    //Convert the coin cost to diamond cost
    public int GetDiamondCost()
    {
        return Currency.ConvertCoinsToDiamonds(this.coinCost);
    }

    //Return the missing coin amount
    public int GetMissingCoins()
    {
        // Goes to zero or below when the player already has enough coins. Only the mixed path uses
        // it, and that path assumes it is positive.
        return (this.coinCost - GameManager.coins);
    }

    //Called when the player tries to purchase the item
    public void TrySingleCurrencyPurchase()
    {
        //If requirement is ok
        if (IsUnlocked())
        {
            //If user has enough coins to pay for the item
            if (IsPurchasableWithCoins())
            {
                //Buy item with coins
                Purchase(PurchaseOption.CoinsOnly, this.coinCost, 0);
            }
            else
            {
                //Otherwise show purchase dialog box
                this.purchaseCallback.PurchaseDialogShowRequested(this);
            }
        }
        else
        {
            // A locked item can still be bought, but only with diamonds, at the full converted
            // coin cost.
            int diamondCost = GetDiamondCost();

            //If user has enough diamonds to pay for the item
            if (IsPurchasableWithDiamonds(diamondCost))
            {
                //Buy item with diamonds
                Purchase(PurchaseOption.DiamondsOnly, 0, diamondCost);
            }
            else
            {
                //Otherwise show shop dialog box
                this.purchaseCallback.ShopDialogShowRequested();
            }
        }
    }

    //Called when the player wants to purchase using mixed currency
    public void TryMixedCurrencyPurchase()
    {
        // Mixed purchase spends every coin the player has and covers the rest in diamonds. For
        // example, a cost of 1000 with 400 coins converts the missing 600 coins to diamonds.
        int missingCoins = GetMissingCoins();
        int diamondCost = Currency.ConvertCoinsToDiamonds(missingCoins);

        //If user has enough diamonds to pay for the item
        if (IsPurchasableWithDiamonds(diamondCost))
        {
            //Buy item with mixed currency
            Purchase(PurchaseOption.Mixed, GameManager.coins, diamondCost);

            //Close purchase dialog
            this.purchaseCallback.PurchaseDialogCloseRequest();
        }
        else
        {
            //Close purchase dialog box
            this.purchaseCallback.PurchaseDialogCloseRequest();

            //Otherwise show shop dialog box
            this.purchaseCallback.ShopDialogShowRequested();
        }
    }

    //Can the user buy the item with the amount of coins he has?
    protected bool IsPurchasableWithCoins()
    {
        return (GameManager.coins >= this.coinCost);
    }

    //Can the user buy the item with the amount of diamonds he has?
    protected bool IsPurchasableWithDiamonds(int diamondCost)
    {
        return (GameManager.diamonds >= diamondCost);
    }

    //Buy the item with the given option
    protected void Purchase(PurchaseOption purchaseOption, int coinCost, int diamondCost)
    {
        //Subtract required currency from the balance
        switch(purchaseOption)
        {
            case PurchaseOption.CoinsOnly:
                GameManager.AddCoins(-coinCost);
                break;

            case PurchaseOption.DiamondsOnly:
                GameManager.AddDiamonds(-diamondCost);
                break;

            case PurchaseOption.Mixed:
                GameManager.AddCoins(-coinCost);
                GameManager.AddDiamonds(-diamondCost);
                break;

            default:
                break;
        }

        //Register purchase
        RegisterPurchase();

        //Save current session
        GameManager.Save();
    }
}
