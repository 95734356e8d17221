/*
 * Holds the catalogue of consumable products and the purchase hooks. BuyProduct forwards a product
 * id to whatever handler is assigned to OnBuyProduct. GrantConsumable and RevokeConsumable change
 * the player's diamonds or coins by the reward configured for that id, then save the game.
 */
using System.Collections.Generic;

using UnityEngine;

public static class IAPManager
{
    public delegate void BuyProductEventHandler(string productId);
    public static BuyProductEventHandler OnBuyProduct = null;

    public class Consumable
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string FormattedPrice { get; set; }
    }

    public static Dictionary<string, Consumable> Consumables { get; set; }

    public static void BuyProduct(string productId)
    {
        // With no handler assigned, the purchase request is dropped without any notice.
        if(OnBuyProduct != null)
        {
            OnBuyProduct(productId);
        }
    }

    public static void GrantConsumable(string productId)
    {
        Currency reward = GameConfig.ConsumableRewards[productId];
        // Any reward type other than Diamond is paid or taken as coins.
        if(reward.type == CurrencyType.Diamond)
        {
            GameManager.AddDiamonds(reward.value);
        }
        else
        {
            GameManager.AddCoins(reward.value);
        }

        // Save game
        GameManager.Save();

        // Analytics
        GA.API.Business.NewEvent("InAppPurchase:Consumable:" + productId, "USD", GameConfig.ConsumablePrices[productId]);
    }

    public static void RevokeConsumable(string productId)
    {
        // Revoke granted property
        Currency reward = GameConfig.ConsumableRewards[productId];
        if (reward.type == CurrencyType.Diamond)
        {
            // Prevent for negative amount of diamonds
            int diffDiamonds = reward.value - GameManager.diamonds;
            // A positive difference means the balance is below the reward, so only the balance is
            // taken. For example, a reward of 100 with 30 diamonds gives a difference of 70 and a
            // deduction of 30, leaving zero.
            if(diffDiamonds > 0)
            {
                GameManager.AddDiamonds( -(reward.value - diffDiamonds) );
            }
            else
            {
                GameManager.AddDiamonds(-reward.value);
            }
        }
        else
        {
            // Prevent for negative amount of coins
            int diffCoins = reward.value - GameManager.coins;
            if (diffCoins > 0)
            {
                GameManager.AddCoins( -(reward.value - diffCoins) );
            }
            else
            {
                GameManager.AddCoins(-reward.value);
            }
        }

        // Save game
        GameManager.Save();
    }
}
