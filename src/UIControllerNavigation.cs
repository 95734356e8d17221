/*
 * Runs the main menu. It loads game data, then moves between full-screen windows kept on a
 * navigation stack, and opens modal dialogs that are tracked one at a time in currentDialog.
 * Navigate is the single path for windows: it calls OnNavigatedFrom on the window being left and
 * OnNavigatedTo on the one shown, and animates both. It also updates the back button, and shows or
 * hides the status panel from the shown controller's showStatusPanel. Dialogs bypass the stack and
 * are closed through CloseCurrentDialog. The Escape key closes an open dialog first, then goes
 * back, and at the bottom window asks to quit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIControllerNavigation : UIControllerBase
{
    /// <summary>
    /// Active only while CanGoBack is true; this is set at the end of every Navigate.
    /// </summary>
    public GameObject backButton;
    public GameObject statusPanel;
    /// <summary>
    /// Full-screen windows, reached through Navigate and stacked; the dialog fields below are shown
    /// over them without touching the stack.
    /// </summary>
    public Transform windowMenu;
    public Transform windowGameModes;
    public Transform windowChapters;
    public Transform windowLevels;
    public Transform windowArmory;
    public Transform windowEquipment;
    public Transform windowKnight;
    public Transform windowSkill;
    public Transform windowOptions;
    public Transform windowAbout;

    /// <summary>
    /// Shop, purchase, daily reward, information and loading need a UIControllerBase component,
    /// because Awake reads one from each; the other dialogs are only shown and hidden.
    /// </summary>
    public Transform dialogShop;
    public Transform dialogPurchase;
    public Transform dialogQuit;
    public Transform dialogReset;
    public Transform dialogDailyReward;
    public Transform dialogInformation;
    public Transform dialogLoading;
    public Transform dialogControls;
    public Transform dialogInvite;

    /// <summary>
    /// Passed to GameManager.InitAudio together with the level name "Menu".
    /// </summary>
    public AudioClip[] musicMenu;
    public AudioClip audioClipShop;
    public AudioClip audioClipFire;
    public AudioClip audioClipWater;
    /// <summary>
    /// Objects passed with the fire and water clips to SoundManager.PlaySFX in Start.
    /// </summary>
    public GameObject fire1;
    public GameObject fire2;
    public GameObject water;

    /// <summary>
    /// The top entry is the visible window. The bottom entry is the menu window, pushed by the
    /// GoToMenu call at the end of Awake, and CanGoBack keeps GoBack from popping it.
    /// </summary>
    private Stack<Transform> navigationStack = new Stack<Transform>();
    private Transform selfTransform;
    /// <summary>
    /// Holds a single dialog reference, and showing another dialog replaces it; null means no
    /// dialog is open, which IsDialogOpen and the Escape handling rely on.
    /// </summary>
    private Transform currentDialog;
    private UIStatusPanel uiStatusPanel;
    private UIControllerBase uiControllerShop;
    private UIControllerBase uiControllerPurchase;
    private UIControllerBase uiControllerDailyReward;
    private UIControllerBase uiControllerInformation;
    private UIControllerBase uiControllerLoading;

    private readonly string levelName = "Menu";
    /// <summary>
    /// Id under which the shop sound is passed to PlayCappedSFX.
    /// </summary>
    private readonly string cappedIdShop = "Shop";

    private void Awake()
    {
        // Saved data is loaded and GameManager is initialized before anything below, or in Start,
        // reads its values.
        GameManager.LoadAll();
        GameManager.Initialize();

        selfTransform = this.transform;
        // Controller lookups are cached here so the dialog Show methods can call OnNavigatedTo on
        // them directly.
        uiStatusPanel = statusPanel.GetComponent<UIStatusPanel>();
        uiControllerShop = dialogShop.GetComponent<UIControllerBase>();
        uiControllerPurchase = dialogPurchase.GetComponent<UIControllerBase>();
        uiControllerDailyReward = dialogDailyReward.GetComponent<UIControllerBase>();
        uiControllerInformation = dialogInformation.GetComponent<UIControllerBase>();
        uiControllerLoading = dialogLoading.GetComponent<UIControllerBase>();

        // Every window and dialog goes through RegisterWindow before the first navigation.
        RegisterWindow(windowMenu);
        RegisterWindow(windowGameModes);
        RegisterWindow(windowChapters);
        RegisterWindow(windowLevels);
        RegisterWindow(windowArmory);
        RegisterWindow(windowEquipment);
        RegisterWindow(windowKnight);
        RegisterWindow(windowSkill);
        RegisterWindow(windowOptions);
        RegisterWindow(windowAbout);
        RegisterWindow(dialogShop);
        RegisterWindow(dialogPurchase);
        RegisterWindow(dialogQuit);
        RegisterWindow(dialogReset);
        RegisterWindow(dialogDailyReward);
        RegisterWindow(dialogInformation);
        RegisterWindow(dialogLoading);
        RegisterWindow(dialogControls);
        RegisterWindow(dialogInvite);

        // Runs last. The stack is still empty here, so Navigate has nothing to hide and the menu
        // becomes the only stacked window.
        GoToMenu();
    }

    private void Start()
    {
        // The saved level is applied only when it differs from the current one, which avoids an
        // unneeded quality switch at each menu start.
        if (GameManager.qualityLevel != QualitySettings.GetQualityLevel())
        {
            QualitySettings.SetQualityLevel(GameManager.qualityLevel);
        }

        GameManager.SetSFX();
        GameManager.SetMusic();
        GameManager.InitAudio(levelName, musicMenu);

        // Plays the fire and water clips on their scene objects at the current SFX volume.
        SoundManager.PlaySFX(fire1, audioClipFire, true, SoundManager.Instance.volumeSFX);
        SoundManager.PlaySFX(fire2, audioClipFire, true, SoundManager.Instance.volumeSFX);
        SoundManager.PlaySFX(water, audioClipWater, true, SoundManager.Instance.volumeSFX);

        // Sends one analytics design event per stored stat each time the menu scene starts; counts
        // and flags are cast to float for the event value.
        GA.API.Design.NewEvent("Stats:Game:Coins", (float)GameManager.coins);
        GA.API.Design.NewEvent("Stats:Game:Diamonds", (float)GameManager.diamonds);
        GA.API.Design.NewEvent("Stats:Game:Level", (float)GameManager.level);
        GA.API.Design.NewEvent("Stats:Game:Experience", (float)GameManager.experience);
        GA.API.Design.NewEvent("Stats:Game:Quests", (float)GameManager.completedQuests);
        GA.API.Design.NewEvent("Stats:Game:Equipments", (float)GameManager.purchasedEquipment.Count);
        GA.API.Design.NewEvent("Stats:Game:Levels", (float)GameManager.purchasedLevels.Count);
        GA.API.Design.NewEvent("Stats:Options:SoundVolume", GameManager.soundVolume);
        GA.API.Design.NewEvent("Stats:Options:MusicVolume", GameManager.musicVolume);
        GA.API.Design.NewEvent("Stats:Options:Joystick", (float)GameManager.showTouchControls);
        GA.API.Design.NewEvent("Stats:Options:Quality", (float)GameManager.qualityLevel);
        GA.API.Design.NewEvent("Stats:Social:Facebook", (float)GameManager.socialFacebook);
        GA.API.Design.NewEvent("Stats:Social:Twitter", (float)GameManager.socialTwitter);
        GA.API.Design.NewEvent("Stats:Social:Youtube", (float)GameManager.socialYoutube);
        GA.API.Design.NewEvent("Stats:Social:GooglePlus", (float)GameManager.socialGooglePlus);
        GA.API.Design.NewEvent("Stats:Social:Rating", (float)GameManager.showRatingDialog);
        GA.API.Design.NewEvent("Stats:Social:DailyRewardDays", (float)GameManager.dailyRewardDays);
    }

    private void Update()
    {
        // Escape first closes an open dialog, then unwinds the window stack, and only at the
        // bottom window opens the quit dialog; while the quit dialog is open, Escape closes it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsDialogOpen())
            {
                CloseCurrentDialog();
            }
            else if (!IsDialogOpen() && CanGoBack())
            {
                GoBack();
            }
            else
            {
                ShowQuitDialog();
            }
        }
    }

    /// <summary>
    /// Empty overrides: this controller drives the other windows and has no show or leave work of
    /// its own.
    /// </summary>
    public override void OnNavigatedTo(Dictionary<string, object> args) {}
    public override void OnNavigatedFrom() {}

    public void OnMessageDialogQuitYes()
    {
        Application.Quit();
    }

    public void OnMessageDialogQuitNo()
    {
        CloseCurrentDialog();
    }

    /// <summary>
    /// A non-null currentWindow is shown and pushed as a new window. Null means go back: the top is
    /// popped and whatever lies under it is shown. Going back from Armory to Menu, for example: Pop
    /// removes Armory and hides it, Peek returns Menu, Menu is shown, and nothing is pushed.
    /// </summary>
    private void Navigate(Transform currentWindow, Dictionary<string, object> args)
    {
        var fromStack = (currentWindow != null);

        // Hides the window being left, using Peek when moving forward and Pop when going back. On
        // the first call from Awake the stack is empty, so Peek throws and the catch skips hiding;
        // any other exception in this block, including one from OnNavigatedFrom, is also dropped.
        try
        {
            var hideWindow = (fromStack ? navigationStack.Peek() : navigationStack.Pop());
            var hideController = hideWindow.GetComponent<UIControllerBase>();
            hideController.OnNavigatedFrom();
            // Windows are animated with a horizontal offset; the dialogs below use a vertical one.
            AnimateHideWindow(hideWindow, new Vector3(5, 0, 0));
        }
        catch (Exception)
        {
            /* do nothing */
        }

        if (!fromStack)
        {
            // Going back shows the window now on top. This needs the stack to have held at least
            // two windows, which Update checks through CanGoBack.
            currentWindow = navigationStack.Peek();
        }

        var showController = currentWindow.GetComponent<UIControllerBase>();

        AnimateShowWindow(currentWindow, new Vector3(5, 0, 0));
        // OnNavigatedTo runs before the push, so while the new window handles its args,
        // GetCurrentWindow still returns the window that was left.
        showController.OnNavigatedTo(args);

        if (fromStack)
        {
            navigationStack.Push(currentWindow);
        }

        // The back button and status panel are set after the push, so they reflect the new stack
        // and the shown controller.
        backButton.SetActive(CanGoBack());

        if (showController.showStatusPanel)
        {
            ShowStatusPanel();
        }
        else
        {
            HideStatusPanel();
        }
    }

    public bool CanGoBack()
    {
        // Needs more than one entry, so that going back always leaves a window to show.
        return navigationStack != null ? navigationStack.Count > 1 : false;
    }

    public void GoBack()
    {
        Navigate(null, null);
    }

    public Transform GetCurrentWindow()
    {
        // Peek throws if the stack is empty, which is the case before Awake's GoToMenu runs.
        return navigationStack != null ? navigationStack.Peek() : null;
    }

    public void GoToMenu()
    {
        GA.API.Design.NewEvent("UI:Navigation:Menu");
        Navigate(windowMenu, null);
    }

    public void GoToGameModes()
    {
        GA.API.Design.NewEvent("UI:Navigation:GameModes");
        Navigate(windowGameModes, null);
    }

    public void GoToChapters()
    {
        GA.API.Design.NewEvent("UI:Navigation:Chapters");
        Navigate(windowChapters, null);
    }

    public void GoToLevels()
    {
        GA.API.Design.NewEvent("UI:Navigation:Levels");
        Navigate(windowLevels, null);
    }

    public void GoToArmory()
    {
        GA.API.Design.NewEvent("UI:Navigation:Armory");
        Navigate(windowArmory, null);
    }

    public void GoToEquipment(EquipmentType type, EquipmentLevel level)
    {
        // The enum names of type and level are appended to the event name with no separator.
        GA.API.Design.NewEvent("UI:Navigation:Equipments" + type + level);
        // The keys come from UIControllerEquipement so the equipment window can read type and
        // level in its OnNavigatedTo.
        Dictionary<string, object> args = new Dictionary<string, object>()
        {
            { UIControllerEquipement.EquipmentTypeKey, type },
            { UIControllerEquipement.EquipmentLevelKey, level },
        };
        Navigate(windowEquipment, args);
    }

    public void GoToKnight()
    {
        GA.API.Design.NewEvent("UI:Navigation:Knight");
        Navigate(windowKnight, null);
    }

    public void GoToSkill(int skillIndex)
    {
        GA.API.Design.NewEvent("UI:Navigation:Skill" + skillIndex);
        Dictionary<string, object> args = new Dictionary<string, object>()
        {
            { UIControllerSkill.SkillIndex, skillIndex },
        };
        // The skill index is passed under UIControllerSkill.SkillIndex for the skill window to
        // read.
        Navigate(windowSkill, args);
    }

    public void GoToOptions()
    {
        GA.API.Design.NewEvent("UI:Navigation:Options");
        Navigate(windowOptions, null);
    }

    public void GoToAbout()
    {
        GA.API.Design.NewEvent("UI:Navigation:About");
        Navigate(windowAbout, null);
    }

    public void ShowStatusPanel()
    {
        statusPanel.SetActive(true);
        // The panel re-reads its values each time it is shown.
        uiStatusPanel.UpdateUI();
    }

    public void HideStatusPanel()
    {
        statusPanel.SetActive(false);
    }

    public Transform GetCurrentDialog()
    {
        return currentDialog;
    }

    /// <summary>
    /// Forgets the dialog without hiding it; CloseCurrentDialog hides the dialog and then calls
    /// this.
    /// </summary>
    public void ClearCurrentDialog()
    {
        currentDialog = null;
    }

    /// <summary>
    /// Dialogs are never pushed; they are tracked only in currentDialog, so Escape closes them
    /// before any back navigation.
    /// </summary>
    public void ShowQuitDialog()
    {
        AnimateShowWindow(dialogQuit, new Vector3(0, 5, 0));
        currentDialog = dialogQuit;
    }

    public void ShowShopDialog()
    {
        GA.API.Design.NewEvent("UI:Navigation:Shop");
        AnimateShowWindow(dialogShop, new Vector3(0, 5, 0));
        // Played through PlayCappedSFX under the Shop id, at this object's position.
        SoundManager.PlayCappedSFX(audioClipShop, cappedIdShop, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
        // The shop gets no arguments; its controller is told it is shown after the animation
        // starts.
        uiControllerShop.OnNavigatedTo(null);
        currentDialog = dialogShop;
    }

    public void ShowPurchaseDialog(PurchasableItem purchasable)
    {
        AnimateShowWindow(dialogPurchase, new Vector3(0, 5, 0));
        Dictionary<string,object> args = new Dictionary<string,object>();
        // The item goes under UIControllerPurchase.PurchasableItemKey, the key its OnNavigatedTo
        // reads.
        args.Add(UIControllerPurchase.PurchasableItemKey, purchasable);
        uiControllerPurchase.OnNavigatedTo(args);
        currentDialog = dialogPurchase;
    }

    public void ShowResetDialog()
    {
        AnimateShowWindow(dialogReset, new Vector3(0, 5, 0));
        currentDialog = dialogReset;
    }

    public void ShowDailyRewardDialog(DateTime now, int days)
    {
        AnimateShowWindow(dialogDailyReward, new Vector3(0, 5, 0));
        Dictionary<string,object> args = new Dictionary<string,object>();
        // Passes the current time and day count under the daily reward controller's own keys.
        args.Add(UIControllerDailyReward.NowKey, now);
        args.Add(UIControllerDailyReward.DaysKey, days);
        uiControllerDailyReward.OnNavigatedTo(args);
        currentDialog = dialogDailyReward;
    }

    public void ShowLoadingDialog()
    {
        // Shown without animation and activated explicitly, unlike the other dialogs.
        ShowWindow(dialogLoading);
        dialogLoading.gameObject.SetActive(true);
        uiControllerLoading.OnNavigatedTo(null);
        currentDialog = dialogLoading;
    }

    public void ShowControlsDialog()
    {
        AnimateShowWindow(dialogControls, new Vector3(0, 5, 0));
        currentDialog = dialogControls;
    }

    public void ShowInviteDialog()
    {
        AnimateShowWindow(dialogInvite, new Vector3(0, 5, 0));
        currentDialog = dialogInvite;
    }

    public void ShowInformationDialog(string title, string description, Currency reward)
    {
        AnimateShowWindow(dialogInformation, new Vector3(0, 5, 0));
        Dictionary<string,object> args = new Dictionary<string,object>();
        // Title, description and reward go under the information controller's keys, so one dialog
        // serves any message.
        args.Add(UIControllerInformation.TitleKey, title);
        args.Add(UIControllerInformation.DescriptionKey, description);
        args.Add(UIControllerInformation.RewardKey, reward);
        uiControllerInformation.OnNavigatedTo(args);
        currentDialog = dialogInformation;
    }

    public void CloseCurrentDialog()
    {
        // Callers such as Update check IsDialogOpen before calling this.
        AnimateHideWindow(currentDialog, new Vector3(0, 5, 0));
        ClearCurrentDialog();
    }

    public bool IsDialogOpen()
    {
        return currentDialog != null;
    }
}
