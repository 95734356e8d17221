/*
 * Level selection screen that steps through the UILevel array and shows the selected level's name,
 * sprite and unlock requirement. It either starts the level or attempts to buy it. Start registers
 * this controller as the purchase callback of every level, so purchase dialogs and their closing
 * come back here and refresh the display. Playing a level fills GameManager.levelConfig from
 * GameConfig.Levels at the same index, then loads the scene behind a loading dialog.
 */
using System.Collections.Generic;
using UnityEngine;

using Application = UnityEngine.Application;

public class UIControllerLevels : UIControllerBase, IPurchaseCallback
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dTextMesh labelCompletedQuests;
    public tk2dTextMesh labelLevel;
    public tk2dTextMesh labelInteraction;
    public tk2dTextMesh labelRequirement;
    public tk2dSprite spriteLevel;
    public GameObject pervLevelButton;
    public GameObject nextLevelButton;
    public GameObject hideableObjects;
    public UIPrice levelPrice;
    public UILevel[] levels;
    
    /// <summary>
    /// Stepping indexes levels by selectedLevel.levelIndex plus or minus one, so each entry's
    /// levelIndex must equal its position in the array.
    /// </summary>
    private UILevel selectedLevel; 
    
    private void Start()
    {
        foreach (UILevel uiLevel in levels)
        {
            uiLevel.SetPurchaseHandler(this);
        }
    }
    
    void Update()
    {       
        // Acts only on the frame the key goes down, and the axis sign picks the direction.
        if (Input.GetButtonDown("Horizontal"))
        {
            float horizontalValue = Input.GetAxis("Horizontal");
            
            if (horizontalValue < 0)
            {
                PrevLevel();
            }
            else if (horizontalValue > 0)
            {
                NextLevel();
            }
        }
    }    
    
    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        labelCompletedQuests.text = GameManager.completedQuests.ToString();
        
        // Each visit starts again from the first level.
        selectedLevel = levels[0];
        UpdateUI();
    }

    public override void OnNavigatedFrom()
    {
        
    }

    public void PrevLevel()
    {
        if (HasPrevLevel())
        {
            selectedLevel = levels[selectedLevel.levelIndex - 1];
            UpdateUI();
        }
    }
    
    public void NextLevel()
    {
        if (HasNextLevel())
        {
            selectedLevel = levels[selectedLevel.levelIndex + 1];
            UpdateUI();
        }
    }

    public void Interact()
    {
        // A level can be played once it is purchased or unlocked by quests; otherwise the button
        // attempts a purchase.
        if (selectedLevel.IsPurchased() || selectedLevel.IsUnlocked())
        {
            Level level = GameConfig.Levels[selectedLevel.levelIndex];

            // Nothing happens if the scene cannot be loaded yet.
            if (Application.CanStreamedLevelBeLoaded(level.name))
            {
                GA.API.Design.NewEvent("Gameplay:SelectedLevel:"+level.name);

                // GameManager.Start runs before levelConfig is assigned, and the analytics event
                // above records the chosen scene name.
                GameManager.Start();
                GameManager.levelConfig = new LevelConfig
                {
                    levelName = level.name,
                    terrainType = level.terrainType,
                    order = selectedLevel.levelIndex
                };

                uiControllerNavigation.ShowLoadingDialog();
                Application.LoadLevel(level.name);
            }
        }
        else
        {
            selectedLevel.TrySingleCurrencyPurchase();
            UpdateUI();
        }
    }
    
    private void UpdateUI()
    {
        labelLevel.text = selectedLevel.displayName;
        spriteLevel.SetSprite(selectedLevel.spriteName);
        // Details are shown only for a level that is neither purchased nor unlocked.
        bool showDetails = !selectedLevel.IsPurchased() && !selectedLevel.IsUnlocked();
        
        if (showDetails)
        {
            // Remaining quests are the requirement minus the completed count. For example, a
            // requirement of 5 with 3 completed gives "Complete 2 quests to unlock OR", and 1
            // remaining drops the plural s.
            int remainingQuests = selectedLevel.requirement - GameManager.completedQuests;
            labelRequirement.text = string.Format("Complete {0} quest{1} to unlock OR", remainingQuests, remainingQuests > 1 ? "s" : string.Empty);
            labelInteraction.text = "Buy";
            levelPrice.SetCurrency(new Currency{ type = CurrencyType.Diamond, value = selectedLevel.GetDiamondCost() });
        }
        else
        {
            labelInteraction.text = "Play";    
        }
        // hideableObjects is active only when showDetails is true.
        hideableObjects.SetActive(showDetails);
        
        if (HasPrevLevel())
        {
            pervLevelButton.SetActive(true);
        }
        else
        {
            pervLevelButton.SetActive(false);
        }
        
        if (HasNextLevel())
        {
            nextLevelButton.SetActive(true);
        }
        else
        {
            nextLevelButton.SetActive(false);
        }
    }
    
    private bool HasPrevLevel()
    {
        return selectedLevel.levelIndex > 0;
    }
    
    private bool HasNextLevel()
    {
        // The last array entry has no next level.
        return selectedLevel.levelIndex < levels.Length - 1;
    }
    
    #region IPurchaseCallback implementation
    
    public void PurchaseDialogShowRequested(PurchasableItem purchasable)
    {
        uiControllerNavigation.ShowPurchaseDialog(purchasable);
    }
    
    public void PurchaseDialogCloseRequest()
    {
        uiControllerNavigation.CloseCurrentDialog();
        
        // Rebuilds the labels after the dialog closes, since a purchase may have unlocked the
        // level.
        UpdateUI();
    }
    
    public void ShopDialogShowRequested()
    {
        uiControllerNavigation.ShowShopDialog();  
    }
    
    #endregion
}
