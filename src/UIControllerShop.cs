/*
 * Runs the diamond shop dialog. It keeps the diamond counter in step with GameManager.diamonds,
 * draws a price label beside each pack with immediate-mode GUI, and passes pack button presses to
 * IAPManager.BuyProduct. Start builds the price strings first, then samples the screen x of each
 * price transform once. OnGUI pairs the two lists by index every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIControllerShop : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dTextMesh diamondsText;
    public Camera uiCamera;
    /// <summary>
    /// Anchors for the price labels; entry i sets the horizontal position of formattedPrices[i].
    /// </summary>
    public Transform[] priceTransforms;
    
    /// <summary>
    /// Last diamond count written to the counter, so Update rewrites the text only when the count
    /// changes.
    /// </summary>
    private int lastDiamonds;
    private List<string> formattedPrices;
    private List<float> horizontalPositions;
    private float widthOffset;

    private void Start()
    {
        UpdateFormattedPrices();
        
        // Screen x is sampled only here, so the labels keep these positions even if the screen or
        // camera changes later.
        horizontalPositions = new List<float>(priceTransforms.Length);
        foreach (var transform in priceTransforms)
        {
            Vector3 pixelPosition = uiCamera.WorldToScreenPoint(transform.position);
            horizontalPositions.Add(pixelPosition.x);
        }
        
        widthOffset = 0f;
    }
    
    private void OnGUI()
    {
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        // Font size scales with screen height: a 600 px tall screen gives floor(24.0) = 24.
        GUI.skin.label.fontSize = Mathf.FloorToInt(Screen.height * 0.04f);

        GUI.color = Color.black;
        for (int i = 0; i < formattedPrices.Count; i++)
        {
            var formattedPrice = formattedPrices[i];
            // Each label moves left by 0.5% of screen width per character, so longer strings start
            // further left, and sits 70% of the way down the screen. Example on a 1000x600 screen
            // with a five-character price: x = anchor - 25, y = 420, box 200x48.
            GUI.Label(new Rect(horizontalPositions[i] - formattedPrice.Length * Screen.width * 0.005f + widthOffset, Screen.height / 2f + Screen.height * 0.2f, Screen.width * 0.2f, Screen.height * 0.08f), formattedPrice);
        }
        GUI.color = Color.white;
    }
    
    private void Update()
    {
        // Polls every frame because nothing in this dialog is notified when the diamond count
        // changes.
        if (lastDiamonds != GameManager.diamonds)
        {
            UpdateDiamonds();
        }
    }
    
    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        // Refreshes on every show so the counter is correct from the first frame the dialog
        // appears.
        UpdateDiamonds();
    }
    
    public override void OnNavigatedFrom()
    {
    }
    
    public void OnClose()
    {
        uiControllerNavigation.CloseCurrentDialog();
    }
    
    public void OnDiamondPackS()
    {
        Purchase(GameConfig.DiamondPackSId);
    }
    public void OnDiamondPackM()
    {
        Purchase(GameConfig.DiamondPackMId);
    }
    public void OnDiamondPackL()
    {
        Purchase(GameConfig.DiamondPackLId);
    }
    public void OnDiamondPackXL()
    {
        Purchase(GameConfig.DiamondPackXLId);
    }
    public void OnDiamondPackXXL()
    {
        Purchase(GameConfig.DiamondPackXXLId);
    }
    
    /// <summary>
    /// All five pack handlers end here, and any resulting change in diamonds shows up through the
    /// polling in Update.
    /// </summary>
    private void Purchase(string productId)
    {
        IAPManager.BuyProduct(productId);
    }
    
    private void UpdateDiamonds()
    {
        diamondsText.text = Currency.FormatValue(GameManager.diamonds);
        lastDiamonds = GameManager.diamonds;
    }
    
    /// <summary>
    /// When the store catalog exists, adds one price per pack in S, M, L, XL, XXL order. Each pack
    /// uses its store price and falls back to its configured price when the catalog lacks that id.
    /// </summary>
    private void UpdateFormattedPrices()
    {
        if (IAPManager.Consumables != null)
        {
            formattedPrices = new List<string>(IAPManager.Consumables.Count);

            IAPManager.Consumable consumable;
            if (IAPManager.Consumables.TryGetValue(GameConfig.DiamondPackSId, out consumable))
            {
                formattedPrices.Add(consumable.FormattedPrice);
            }
            else
            {
                formattedPrices.Add(GameConfig.ConsumableFormattedPrices[GameConfig.DiamondPackSId]);
            }
            if (IAPManager.Consumables.TryGetValue(GameConfig.DiamondPackMId, out consumable))
            {
                formattedPrices.Add(consumable.FormattedPrice);
            }
            else
            {
                formattedPrices.Add(GameConfig.ConsumableFormattedPrices[GameConfig.DiamondPackMId]);
            }
            if (IAPManager.Consumables.TryGetValue(GameConfig.DiamondPackLId, out consumable))
            {
                formattedPrices.Add(consumable.FormattedPrice);
            }
            else
            {
                formattedPrices.Add(GameConfig.ConsumableFormattedPrices[GameConfig.DiamondPackLId]);
            }
            if (IAPManager.Consumables.TryGetValue(GameConfig.DiamondPackXLId, out consumable))
            {
                formattedPrices.Add(consumable.FormattedPrice);
            }
            else
            {
                formattedPrices.Add(GameConfig.ConsumableFormattedPrices[GameConfig.DiamondPackXLId]);
            }
            if (IAPManager.Consumables.TryGetValue(GameConfig.DiamondPackXXLId, out consumable))
            {
                formattedPrices.Add(consumable.FormattedPrice);
            }
            else
            {
                formattedPrices.Add(GameConfig.ConsumableFormattedPrices[GameConfig.DiamondPackXXLId]);
            }
        }
        //store the non-translated prices as backup
        else
        {
            // Without a catalog, every configured price is used, in the dictionary's enumeration
            // order.
            formattedPrices = new List<string>(GameConfig.ConsumableFormattedPrices.Count);
            foreach (KeyValuePair<string, string>kvp in GameConfig.ConsumableFormattedPrices)
            {
                formattedPrices.Add(kvp.Value);
            }
        }
    }
}
