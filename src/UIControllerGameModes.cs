/*
 * Game mode selection screen that shows ads while open. It fills the difficulty dropdown from the
 * stored setting and saves changes, and sets the game mode before moving on to levels or chapters.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIControllerGameModes : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dUIDropDownMenu dropDownMenuDifficulty;

    /// <summary>
    /// Set at the end of OnNavigatedTo, so change events raised while the list is being filled are
    /// ignored.
    /// </summary>
    private bool initialized = false;
    
    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        AdvertisementHandler.ShowAds();
        
        dropDownMenuDifficulty.ItemList = new List<string>
        { 
            GameDifficulty.Easy.ToString(),
            GameDifficulty.Normal.ToString(),
            GameDifficulty.Hard.ToString()
        };
        
        dropDownMenuDifficulty.UpdateList();
        
        // Dropdown indexes are one below the stored difficulty value, and OnDifficultyChanged adds
        // the one back. For example, index 1 is saved as 2.
        dropDownMenuDifficulty.Index = (int)GameManager.gameDifficulty - 1;
        dropDownMenuDifficulty.SetSelectedItem();

        initialized = true;
    }

    public override void OnNavigatedFrom()
    {
        AdvertisementHandler.HideAds();
    }

    public void OnDifficultyChanged()
    {
        int newGameDifficulty= dropDownMenuDifficulty.Index + 1;
        
        // Saves only when the selected value differs from the stored one.
        if (initialized &&
            (int)GameManager.gameDifficulty != newGameDifficulty)
        {
            GameManager.SetGameDifficulty(newGameDifficulty);
            GameManager.Save();
        }
    }

    public void OnQuestsSelected()
    {
        GameManager.gameMode = GameMode.Endless;
        uiControllerNavigation.GoToLevels();
    }
    
    public void OnChaptersSelected()
    {
        GameManager.gameMode = GameMode.Chapters;
        uiControllerNavigation.GoToChapters();
    }
}
