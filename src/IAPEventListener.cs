using UnityEngine;
using System.Collections.Generic;
using OnePF;

// This script is intened to be attached to a game object which is later marked as "DontDestroyOnLoad".
// Alternatively this script can extended with a singleton pattern implementation.
public class IAPEventListener : MonoBehaviour 
{
	#region Product and Public key

	// These are the Android Consumable IAP products
	private string[] consumableSkus = new string[] { GameConfig.DiamondPackSId, 	GameConfig.DiamondPackMId,
		         											 GameConfig.DiamondPackLId, 	GameConfig.DiamondPackXLId, 		GameConfig.DiamondPackXXLId };

	// SKUs for the Android Google platform
	private string[] googleSkus = new string[] { "com.solralia.medievalapocalypse.diamondpacks", "com.solralia.medievalapocalypse.diamondpackm",
												 "com.solralia.medievalapocalypse.diamondpackl", "com.solralia.medievalapocalypse.diamondpackxl", "com.solralia.medievalapocalypse.diamondpackxxl" };

	// SKUs for the Android Amazon platform
	private string[] amazonSkus = new string[] { "DiamondPackS", "DiamondPackM", "DiamondPackL", "DiamondPackXL", "DiamondPackXXL" };

	// SKUs for the Android Samsung platform
	private string[] samsungSkus = new string[] { "100000103138/000001016117", "100000103138/000001016118", "100000103138/000001016119", "100000103138/000001016120", "100000103138/000001016121" };

	// This is Android's public key which you can obtain from the Developer Console
	private const string publicKey = "[Google Play public key]";

	#endregion

	#region Verify developer payload of a purchase.
	/**
	 * Verifies the developer payload of a purchase.
	 */
	bool VerifyDeveloperPayload(string developerPayload) 
	{
		return true;
	}
	#endregion

	// The listener registers for the OpenIAB events and calls the according methods.
	#region Event handlers

	void OnEnable()
	{
		// Listen to all events
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        IAPManager.OnBuyProduct += BuyProduct;
    }

	/// <summary>
	/// These events are static and keep their handlers, so every subscription made in OnEnable is
	/// removed here.
	/// </summary>
	void OnDisable()
	{
		// Remove all event handlers
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

        IAPManager.OnBuyProduct -= BuyProduct;
    }

    // Initialize products and billing
    void Start()
    {
        // Consumables is static, so the catalog and OpenIAB setup run once per process even if
        // this listener is created again in a later scene.
        if(IAPManager.Consumables == null)
        {
            // Initialize consumable IAP list
            IAPManager.Consumables = new Dictionary<string, IAPManager.Consumable>(consumableSkus.Length);
            for(int i = 0; i < consumableSkus.Length; i++)
            {
                string consumableSku = consumableSkus[i];
                // Add throws on a duplicate SKU, and both GameConfig lookups throw if the SKU is
                // missing from their tables.
                IAPManager.Consumables.Add(consumableSku, new IAPManager.Consumable()
                {
                    ProductId = consumableSku,
                    Name = GameConfig.ConsumableDisplayNames[consumableSku],
                    FormattedPrice = GameConfig.ConsumableFormattedPrices[consumableSku]
                });
                    
                // Map SKUs to platform stores and set them in the options
                OpenIAB.mapSku(consumableSku, OpenIAB_Android.STORE_GOOGLE, googleSkus[i]);
                // Index i must name the same pack in consumableSkus and in the Google, Amazon and
                // Samsung arrays, and each array needs at least as many entries.
                OpenIAB.mapSku(consumableSku, OpenIAB_Android.STORE_AMAZON, amazonSkus[i]);
                OpenIAB.mapSku(consumableSku, OpenIAB_Android.STORE_SAMSUNG, samsungSkus[i]);
            }

            // Initialize OpenIAB settings
            Options options = new Options();
            options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, publicKey);
            // Every SKU is mapped above before this call, so all store mappings exist when billing
            // starts.
            OpenIAB.init(options);
        }
    }
	
    // Buy a product
    private void BuyProduct(string productId)
    {
        // The developer payload is always empty.
        OpenIAB.purchaseProduct(productId, string.Empty);
    }

	// The billing is supported, initialization was successful
	void billingSupportedEvent() 
	{
		Debug.Log("Billing is supported");
		// Querying as soon as billing works picks up purchases that were paid for but never
		// consumed.
		OpenIAB.queryInventory(consumableSkus);
	}

	void billingNotSupportedEvent(string error) 
	{		
		Debug.Log("Billing not supported: " + error);
	}

	void queryInventorySucceededEvent(Inventory inventory) 
	{
		Debug.Log("Query inventory succeeded: " + inventory);

		// Here you can check if user own some items
		foreach (Purchase purchase in inventory.GetAllPurchases())
		{
			if (purchase != null && VerifyDeveloperPayload(purchase.DeveloperPayload))
			{
				// Consume purchased item
				OpenIAB.consumeProduct(purchase);
			}
		}
	}

	void queryInventoryFailedEvent(string error) 
	{
		Debug.Log("Query inventory failed: " + error);
	}

	void purchaseSucceededEvent(Purchase purchase) 
	{
		Debug.Log("Purchase succeded: " + purchase.Sku + "; Payload: " + purchase.DeveloperPayload);

		// Nothing is granted here. Currency is added only after the consume succeeds, so a failed
		// consume leaves the purchase owned and the startup inventory query consumes it again.
		if (!VerifyDeveloperPayload(purchase.DeveloperPayload))
        {
            return;
        }

        // Consume purchased item
        OpenIAB.consumeProduct(purchase);
	}

	void purchaseFailedEvent(string error) 
	{
		Debug.Log("Purchase failed: " + error);

	}

	/// <summary>
	/// This is the single place a purchase becomes a reward, reached from both a new purchase and
	/// the startup inventory query.
	/// </summary>
	void consumePurchaseSucceededEvent(Purchase purchase) 
	{
		Debug.Log("Consume purchase succeded: " + purchase.ToString());

        // Grant the user the consumable gift
        IAPManager.GrantConsumable(purchase.Sku);
	}

	void consumePurchaseFailedEvent(string error) 
	{
		Debug.Log("Consume purchase failed: " + error);
	}

	#endregion
}
