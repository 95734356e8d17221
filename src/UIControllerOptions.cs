/*
 * Backs the options window. Each time the window is shown, it copies sound, music, touch-control
 * and quality settings from GameManager into the controls. Each control callback writes its change
 * back to GameManager, saves it and applies it. The reset flow opens the reset dialog through
 * UIControllerNavigation; on confirmation it restores defaults and re-syncs the controls and the
 * knight's appearance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllerOptions : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dUIScrollbar sliderSound;
    public tk2dUIScrollbar sliderMusic;
    public tk2dTextMesh textSound;
    public tk2dTextMesh textMusic;
    public tk2dUIToggleControl touchControlsCheckBox;
    public tk2dUIDropDownMenu qualityDropDownMenu;
    public KnightCustomizer knightCustomizer;

    /// <summary>
    /// False until the first OnNavigatedTo finishes, so OnQualityChanged ignores drop-down events
    /// fired before the list and index are set up.
    /// </summary>
    private bool initialized;

    public override void OnNavigatedTo(Dictionary<string,object> args)
    {
        AdvertisementHandler.ShowAds();

        sliderSound.Value = GameManager.soundVolume;
        sliderMusic.Value = GameManager.musicVolume;
        // Shown as a truncated percentage: a volume of 0.756 shows as 75.
        textSound.text = ((int)(GameManager.soundVolume * 100)).ToString();
        textMusic.text = ((int)(GameManager.musicVolume * 100)).ToString();
        touchControlsCheckBox.IsOn = GameManager.showTouchControls == 1;

        // The drop-down lists Unity's quality level names, so its index is the level number passed
        // to QualitySettings.
        qualityDropDownMenu.ItemList = new List<string>(QualitySettings.names);
        qualityDropDownMenu.UpdateList();
        qualityDropDownMenu.Index = GameManager.qualityLevel;
        qualityDropDownMenu.SetSelectedItem();

        initialized = true;
    }

    public override void OnNavigatedFrom()
    {
        AdvertisementHandler.HideAds();
    }

    public void OnReset()
    {
        uiControllerNavigation.ShowResetDialog();
    }

    public void OnMessageDialogResetYes()
    {
        // After Reset, the controls and live audio are refreshed from the restored values.
        GameManager.Reset();

        sliderSound.Value = GameManager.soundVolume;
        textSound.text = ((int)(GameManager.soundVolume * 100)).ToString();
        GameManager.SetSFX();

        sliderMusic.Value = GameManager.musicVolume;
        textMusic.text = ((int)(GameManager.musicVolume * 100)).ToString();
        GameManager.SetMusic();

        knightCustomizer.EquipShield();
        knightCustomizer.EquipWeapon();
        knightCustomizer.ChangeColor();

        touchControlsCheckBox.IsOn = GameManager.showTouchControls == 1;

        // Quality is switched only when the restored level differs from the selected one.
        if (qualityDropDownMenu.Index != GameManager.qualityLevel)
        {
            qualityDropDownMenu.Index = GameManager.qualityLevel;
            QualitySettings.SetQualityLevel(GameManager.qualityLevel);
        }

        GA.API.Design.NewEvent("UI:Click:ButtonReset");
        uiControllerNavigation.CloseCurrentDialog();
    }

    public void OnMessageDialogResetNo()
    {
        uiControllerNavigation.CloseCurrentDialog();
    }

    public void OnSoundScroll()
    {
        GameManager.SetSoundVolume(sliderSound.Value);
        // Saved at once on each scroll change.
        PlayerPrefs.Save();

        textSound.text = ((int)(GameManager.soundVolume * 100)).ToString();
        GameManager.SetSFX();
    }

    public void OnMusicScroll()
    {
        GameManager.SetMusicVolume(sliderMusic.Value);
        PlayerPrefs.Save();

        textMusic.text = ((int)(GameManager.musicVolume * 100)).ToString();
        GameManager.SetMusic();
    }

    public void OnTouchControlsToggled()
    {
        // Stored as 1 or 0, the values that the HUD's touch-control check compares against.
        GameManager.SetTouchControls(touchControlsCheckBox.IsOn ? 1 : 0);
        GameManager.Save();
    }

    public void OnQualityChanged()
    {
        // Skips when the selection equals the stored level, which is the case when OnNavigatedTo
        // sets the index itself.
        if (initialized && GameManager.qualityLevel != qualityDropDownMenu.Index)
        {
            GameManager.SetQualityLevel(qualityDropDownMenu.Index);
            GameManager.SetParticleQuality(qualityDropDownMenu.Index);
            GameManager.Save();
            QualitySettings.SetQualityLevel(GameManager.qualityLevel);
        }
    }

    public void OnViewControls()
    {
        uiControllerNavigation.ShowControlsDialog();
    }
}
