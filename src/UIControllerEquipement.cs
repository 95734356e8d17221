/*
 * Shows one piece of equipment as a rotating 3D model with its four stats, lets the player step
 * through the levels of the same equipment type, and buys or equips the shown item. OnNavigatedTo
 * reads the type and level from the navigation arguments and calls ShowEquipment, which loads the
 * model, reads its Equipment component and fills the labels. UpdateUI then sets the lock, price
 * and button from the item's purchase and unlock state. Stepping destroys the current model before
 * showing the next, and OnDisable destroys it on leaving. Purchases go through the Equipment
 * component, which calls back into this controller to open or close dialogs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllerEquipement : UIControllerBase, IPurchaseCallback
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dTextMesh equipmentText;
    public tk2dUIProgressBar progressBar1;
    public tk2dUIProgressBar progressBar2;
    public tk2dUIProgressBar progressBar3;
    public tk2dUIProgressBar progressBar4;
    public tk2dTextMesh value1;
    public tk2dTextMesh value2;
    public tk2dTextMesh value3;
    public tk2dTextMesh value4;
    public tk2dTextMesh text1;
    public tk2dTextMesh text2;
    public tk2dTextMesh text3;
    public tk2dTextMesh text4;
    public GameObject pervEquipmentButton;
    public GameObject nextEquipmentButton;
    public GameObject spriteLock;
    public GameObject interactionButton;
    public GameObject equippedText;
    public tk2dTextMesh interactionText;
    public KnightCustomizer knightCustomizer;
    public UIPrice equipmentPrice;
    public AudioClip audioClipBuy;
    public AudioClip audioClipEquip;
    
    private GameObject selfObject;
    private Transform selfTransform;
    private GameObject equipmentObject;
    private Transform equipmentTransform;
    /// <summary>
    /// Component on the shown model. UpdateUI, Interact and the stepping methods read it, so
    /// ShowEquipment must have run first.
    /// </summary>
    private Equipment equipment;
    
    public float rotationSpeed = 90.0f;
    /// <summary>
    /// Argument keys for OnNavigatedTo. The values must be a boxed EquipmentType and
    /// EquipmentLevel, because they are cast directly.
    /// </summary>
    public static string EquipmentTypeKey = "EquipmentType";
    public static string EquipmentLevelKey = "EquipmentLevel";
    
    /// <summary>
    /// Passed as the cap id to PlayCappedSFX, one for each kind of sound.
    /// </summary>
    private readonly string cappedIdEquip = "Equip";
    private readonly string cappedIdBuy = "Buy";
    
    void Awake()
    {
        // Cached in Awake, before any navigation, because ShowEquipment needs this object's layer
        // and transform.
        selfObject = this.gameObject;
        selfTransform = this.transform;    
    }

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        // When args is null or lacks a key, these defaults give the wooden sword.
        EquipmentType type = EquipmentType.Sword;
        EquipmentLevel level = EquipmentLevel.Wooden;

        if (args != null)
        {
            if (args.ContainsKey(EquipmentTypeKey))
            {
                type = (EquipmentType)args[EquipmentTypeKey];
            }
            
            if (args.ContainsKey(EquipmentLevelKey))
            {
                level = (EquipmentLevel)args[EquipmentLevelKey];
            }
        }
        
        ShowEquipment(type, level);   
    }

    public override void OnNavigatedFrom()
    {
               
    }

    /// <summary>
    /// Destroying the model here pairs with the Instantiate in ShowEquipment, so leaving the screen
    /// does not leave the model behind.
    /// </summary>
    void OnDisable()
    {
        HideEquipment();
    }
    
    void Update()
    {
        // Unity's object test turns false once the model has been destroyed, so nothing rotates
        // after leaving the screen.
        if (equipmentObject)
        {
            // Spins around the local y axis at rotationSpeed degrees per second. At the default
            // 90, that is a quarter turn each second.
            equipmentTransform.Rotate(0, Time.deltaTime * rotationSpeed, 0);
        }
    
        // Only the frame the button goes down counts, so holding the key steps once. An axis value
        // of exactly zero steps nowhere.
        if (Input.GetButtonDown("Horizontal"))
        {
            float horizontalValue = Input.GetAxis("Horizontal");
            
            if (horizontalValue < 0)
            {
                PrevEquipment();
            }
            else if (horizontalValue > 0)
            {
                NextEquipment();
            }
        }
    }
    
    private void UpdateUI()
    {                     
        // The three states are checked in order. A purchased item shows Equip or the equipped
        // label. An unlocked but unbought item shows a price from coinCost and Buy. A locked item
        // shows the lock sprite, a diamond price and Buy.
        if (equipment.IsPurchased())
        { 
            equipmentText.text = equipment.displayName +
                                 string.Format("\nRequired level {0}", equipment.requirement);
            spriteLock.SetActive(false);
            equipmentPrice.gameObject.SetActive(false);

            // Weapons and shields expose the equipped flag under different member names, so the
            // component is cast by its kind.
            bool isEquiped = equipment.IsWeapon() ? 
                (equipment as Weapon).IsEquipped : (equipment as Shield).IsEquiped;
                
            if (isEquiped)
            {
                interactionButton.SetActive(false);
                equippedText.SetActive(true);
            }
            else
            {
                equippedText.SetActive(false);
                interactionButton.SetActive(true);
                interactionText.text = "Equip";  
            }
        }
        else if (equipment.IsUnlocked() && !equipment.IsPurchased())
        {
            equipmentText.text = equipment.displayName +
                                 string.Format("\nRequired level {0}", equipment.requirement);
            spriteLock.SetActive(false);
            equipmentPrice.gameObject.SetActive(true);
            // Only value is set, so the currency type is whatever Currency defaults to. The locked
            // branch below sets Diamond explicitly.
            equipmentPrice.SetCurrency(new Currency { value = equipment.coinCost });
            equippedText.SetActive(false);
            interactionButton.SetActive(true);
            interactionText.text = "Buy"; 
        }
        else if (!equipment.IsUnlocked())
        {
            equipmentText.text = equipment.displayName + string.Format("\nUnlocked after level {0}", equipment.requirement);
            spriteLock.SetActive(true);
            equipmentPrice.gameObject.SetActive(true);           
            equipmentPrice.SetCurrency(new Currency { type = CurrencyType.Diamond, value = equipment.GetDiamondCost() });
            equippedText.SetActive(false);
            interactionButton.SetActive(true);
            interactionText.text = "Buy";                
        }
    }
	
    void ShowEquipment(EquipmentType type, EquipmentLevel level)
    {        
        // The resource name joins the two enum names. For example, Sword and Wooden give
        // "SwordWooden", loaded from Resources at Equipments/SwordWooden.
        string equipmentName = type.ToString() + level.ToString();

        // The first view of an item flagged new moves it from the new set to the checked set and
        // saves. The check makes this happen once per item.
        if (GameManager.IsEquipmentChecked(equipmentName) == false && 
            GameManager.IsEquipmentNew(equipmentName))
        {
            GameManager.AddCheckedEquipment(equipmentName);
            GameManager.RemoveNewEquipment(equipmentName);

            GameManager.Save();
        }
        
        equipmentObject = Instantiate(Resources.Load("Equipments/" + equipmentName)) as GameObject;
        // The model takes this controller's layer, so it shares the screen's layer.
        equipmentObject.layer = selfObject.layer;
        
	    equipmentTransform = equipmentObject.transform;
	    equipmentTransform.parent = selfTransform;
        equipmentTransform.localRotation = Quaternion.identity;
        // Sword, double axe and mace axe models are shown at 0.8 scale, and all other types at
        // full size. Every model is offset 0.2 along local x.
        equipmentTransform.localScale = (type == EquipmentType.Sword || type == EquipmentType.DoubleAxe || type == EquipmentType.MaceAxe) ? 
            new Vector3(0.8f, 0.8f, 0.8f) : new Vector3(1.0f, 1.0f, 1.0f);
	    equipmentTransform.localPosition = new Vector3(0.2f, 0, 0);
        
        equipment = equipmentObject.GetComponent<Equipment>();
        // Registers this controller as the purchase callback, so purchase attempts on the item
        // reach the IPurchaseCallback methods below.
        equipment.SetPurchaseHandler(this);
        equipmentText.text = equipment.displayName;
        UpdateUI();
         
        // Each bar is the stat divided by a class-wide maximum, so a stat equal to its maximum
        // fills the bar.
        if (equipment.IsWeapon())
        {
            Weapon weapon = equipment as Weapon;
            
            text1.text = "Damage";
            value1.text = weapon.attackDamage.ToString();
            progressBar1.Value = weapon.attackDamage / Weapon.MaxAttackDamage;
            
            text2.text = "Speed";
            value2.text = weapon.attackSpeed.ToString();
            progressBar2.Value = weapon.attackSpeed / Weapon.MaxAttackSpeed;
            
            text3.text = "Range";
            value3.text = weapon.attackRange.ToString();
            progressBar3.Value = weapon.attackRange / Weapon.MaxAttackRange;
            
            text4.text = "Weight";
            value4.text = weapon.weight.ToString();
            progressBar4.Value = weapon.weight / Equipment.MaxWeight;
        }
        else
        {            
            Shield shield = equipment as Shield;
                       
            text1.text = "Block";
            value1.text = shield.blockPercentage.ToString();
            progressBar1.Value = shield.blockPercentage / Shield.MaxBlockPercentage;
            
            text2.text = "Block Chance";
            value2.text = shield.blockChance.ToString();
            progressBar2.Value = shield.blockChance / Shield.MaxBlockChance;
            
            text3.text = "Reflect";
            value3.text = shield.reflectFactor.ToString();
            progressBar3.Value = shield.reflectFactor / Shield.MaxReflectFactor;
            
            text4.text = "Weight";
            value4.text = shield.weight.ToString();
            progressBar4.Value = shield.weight / Equipment.MaxWeight;
        }
       
        // Each arrow is shown only when a step in that direction is possible.
        if (HasPrevEquipment())
        {
            pervEquipmentButton.SetActive(true);
        }
        else
        {
            pervEquipmentButton.SetActive(false);
        }
        
        if (HasNextEquipment())
        {
            nextEquipmentButton.SetActive(true);
        }
        else
        {
            nextEquipmentButton.SetActive(false);
        }
    }
    
    void HideEquipment()
    {
        if (equipmentObject)
        {
            // Unity carries out the destroy later in the frame. That is why PrevEquipment and
            // NextEquipment can still read equipment.type and level after calling this.
            DestroyObject(equipmentObject);
        }
    }
    
    bool HasPrevEquipment()
    {
        // This relies on EquipmentLevel being consecutive from 0 up to Silver, since Prev and
        // Next step by one.
        return equipment.level > 0;
    }
    
    bool HasNextEquipment()
    {
        // Silver is the last level reachable by stepping forward.
        return equipment.level < EquipmentLevel.Silver;
    }

    private void PrevEquipment()
    {
        if (HasPrevEquipment())
        {
            HideEquipment();
            // A step keeps the equipment type and moves one level down; NextEquipment mirrors this
            // one level up.
            ShowEquipment(equipment.type, equipment.level - 1);
        }
    }

    private void NextEquipment()
    {
        if (HasNextEquipment())
        {
            HideEquipment();
            ShowEquipment(equipment.type, equipment.level + 1);
        }
    }

    private void Interact()
    {
        // Buying does not also equip. Once the item is purchased, UpdateUI offers Equip, and a
        // second interaction equips it.
        if (equipment.IsPurchased())
        {
            if (equipment.IsWeapon())
            {
                // The choice is saved before the knight model is updated. CheckEquipment and
                // UpdateUI then refresh the preview and swap the button for the equipped label.
                GameManager.SetWeapon(equipment.type, equipment.level);
                GameManager.Save();
                
                knightCustomizer.EquipWeapon();
            }
            else
            {
                GameManager.SetShield(equipment.type, equipment.level);
                GameManager.Save();
                
                knightCustomizer.EquipShield();    
            }
            
            SoundManager.PlayCappedSFX(audioClipEquip, cappedIdEquip, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);            
            
            knightCustomizer.CheckEquipment();
            UpdateUI();
        }
        else
        {
            // The buy sound plays before the purchase is attempted, whether or not the purchase
            // succeeds.
            SoundManager.PlayCappedSFX(audioClipBuy, cappedIdBuy, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
            // UpdateUI runs right after the attempt, and again from PurchaseDialogCloseRequest
            // when a purchase dialog closes.
            equipment.TrySingleCurrencyPurchase();                
            UpdateUI();
        }
    }
    
    #region IPurchaseCallback implementation
    
    public void PurchaseDialogShowRequested(PurchasableItem purchasable)
    {
        uiControllerNavigation.ShowPurchaseDialog(purchasable);
    }

    public void PurchaseDialogCloseRequest()
    {
        // The dialog may have changed the item's purchase state, so the labels are rebuilt after
        // it closes.
        uiControllerNavigation.CloseCurrentDialog();
        
        UpdateUI();
    }
    
    public void ShopDialogShowRequested()
    {
        uiControllerNavigation.ShowShopDialog();   
    }
    
    #endregion
}
