/*
 * Runs the in-level screen flow: it switches between the playing, paused, completed and failed
 * windows, shows confirmation and rating dialogs on top, and checks each frame for the knight's
 * death or the primary quest's completion. GameManager.gameState decides what the pause button and
 * the OnPause/OnResume handlers do, while currentWindow and currentDialog track what is on screen
 * so the next transition can hide it. Restart and next-quest reset the game, spawner, camera,
 * joystick and each cached trap activator before returning to the playing window. Completion
 * totals rewards from three quests and kill streaks, saves them and reports analytics.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelController : UIControllerBase
{
    public GameObject windowPlaying;
    public GameObject windowPaused;
    public GameObject windowCompleted;
    public GameObject windowFailed;
    public GameObject windowLoading;
    public GameObject messageDialogRestart;
    public GameObject messageDialogMenu;
    public GameObject messageDialogRating;

    public TopDownCamera cam;
    public JoystickControl joystick;
    public KnightController knightController;
    
    public AudioClip[] musicLevel;

    private UIControllerPlaying uiControllerPlaying;
    private UIControllerPaused uiControllerPaused;
    private UIControllerQuestCompleted uiControllerQuestCompleted;
    private UIControllerLoading uiControllerLoading;

    /// <summary>
    /// The window currently shown; each GoTo method slides it out before showing its replacement,
    /// then stores the replacement here.
    /// </summary>
    private GameObject currentWindow;
    /// <summary>
    /// Dialog currently shown over the window, or null; the pause button closes it first instead of
    /// changing game state, and HideDialog clears it.
    /// </summary>
    private GameObject currentDialog;
    /// <summary>
    /// Both addon groups are found by name in Awake and may be null, which the toggle methods
    /// tolerate.
    /// </summary>
    private GameObject addonsMedium;
    private GameObject addonsHigh;

    private bool playing;

    /// <summary>
    /// Collected once in Awake so restarts and next quests can reset every trap without searching
    /// the scene again.
    /// </summary>
    private List<TrapActivator> trapActivators;

    private readonly string trapActivatorTag = "TrapActivator";

    /// <summary>
    /// Called on navigation to this window.
    /// </summary>
    /// <param name="args">Additional arguments for the navigation.</param>
    public override void OnNavigatedTo(Dictionary<string, System.Object> args)
    {

    }

    /// <summary>
    /// Called on navigation from this window.
    /// </summary>
    public override void OnNavigatedFrom()
    {

    }

    private void Awake()
    {
        // Sets the UI camera scale for the current screen before any window is registered or
        // shown.
        InitializeUICamera();

        uiControllerPlaying = windowPlaying.GetComponent<UIControllerPlaying>();
        uiControllerPaused = windowPaused.GetComponent<UIControllerPaused>();
        uiControllerQuestCompleted = windowCompleted.GetComponent<UIControllerQuestCompleted>();
        uiControllerLoading = windowLoading.GetComponent<UIControllerLoading>();
        addonsMedium = GameObject.Find("AddonsMedium");
        addonsHigh = GameObject.Find("AddonsHigh");

        GameObject[] trapActivatorGOs = GameObject.FindGameObjectsWithTag(trapActivatorTag);
        trapActivators = new List<TrapActivator>(trapActivatorGOs.Length);
        foreach (GameObject trapActivatorGO in trapActivatorGOs)
        {
            trapActivators.Add(trapActivatorGO.GetComponent<TrapActivator>());
        }

        // Windows and dialogs are registered with the base controller; windowLoading is not, and
        // is instead activated directly when leaving for the menu.
        RegisterWindow(windowPlaying.transform);
        RegisterWindow(windowPaused.transform);
        RegisterWindow(windowCompleted.transform);
        RegisterWindow(windowFailed.transform);
        RegisterWindow(messageDialogRestart.transform);
        RegisterWindow(messageDialogMenu.transform);
        RegisterWindow(messageDialogRating.transform);

        // The level always opens in the playing window; currentWindow is still null here, so
        // nothing is hidden first.
        GoToPlaying();
    }
    
	private void Start()
    {
        // Start runs after every Awake, so the controllers fetched there are available.
        uiControllerPlaying.InitializeUI();
        joystick.Initialize();

        GameManager.SetSFX();
        GameManager.SetMusic();
        GameManager.InitAudio(GameManager.levelConfig.levelName, musicLevel);

        // Low disables both addon groups, Medium enables only AddonsMedium, High enables both; any
        // other value falls back to the Low setting.
        switch (GameManager.particleQuality)
        {
            case ParticleQuality.Low:
                ToggleMediumParticles(false);
                ToggleHighParticles(false);
                break;
            case ParticleQuality.Medium:
                ToggleMediumParticles(true);
                ToggleHighParticles(false);
                break;
            case ParticleQuality.High:
                ToggleMediumParticles(true);
                ToggleHighParticles(true);
                break;
            default:
                ToggleMediumParticles(false);
                ToggleHighParticles(false);
                break;
        }
    }

    private void Update()
    {
        // An open dialog is closed first; otherwise the button toggles between playing and paused,
        // and on the completed or failed screen it quits to the menu as if the menu dialog had
        // been confirmed.
        if (Input.GetButtonDown("Pause"))
        {
            if (currentDialog != null)
            {
                HideDialog(currentDialog.transform);
            }
            else
            {
                if (GameManager.gameState == GameState.Playing)
                {
                    Pause();
                }
                else if (GameManager.gameState == GameState.Paused)
                {
                    Resume();
                }
                else if (GameManager.gameState == GameState.Completed || GameManager.gameState == GameState.Failed)
                {
                    OnMessageDialogMenuYes();
                }
            }
        }

        // Check for quest failure or when the primary quest has been completed
        if (!knightController.IsAlive() && GameManager.gameState == GameState.Playing)
        {
            // Death is checked before completion, so if both happen in the same frame the quest
            // fails; once gameState leaves Playing neither branch fires again.
            QuestFailed();
        }
        else if (GameManager.primaryQuest.IsCompleted() && GameManager.gameState == GameState.Playing)
        {
            QuestCompleted();
        }
    }

    /// <summary>
    /// Button handlers act only when the state matches, so a second pause click while paused, or a
    /// resume after the quest ended, does nothing.
    /// </summary>
    public void OnPause()
    {
        if (GameManager.gameState == GameState.Playing)
        {
            Pause();
        }
    }

    public void OnResume()
    {
        if (GameManager.gameState == GameState.Paused)
        {
            Resume();
        }
    }

    /// <summary>
    /// Only opens the confirmation; nothing is reset until OnMessageDialogRestartYes. Dialogs slide
    /// along Y, while windows slide along X.
    /// </summary>
    public void OnRestart()
    {
        currentDialog = messageDialogRestart;
        AnimateShowWindow(messageDialogRestart.transform, new Vector3(0, 5, 0));
    }

    public void OnMessageDialogRestartYes()
    {
        AdvertisementHandler.HideAds();

        // Stops coroutines started on this controller, including a camera transition left running
        // from a finished or failed quest.
        StopAllCoroutines();

        GameManager.Restart();
        SpawnManager.Reset();
        
        uiControllerPlaying.Reset();
        cam.Reset();
        joystick.Reset();
        
        // Reset traps
        foreach (TrapActivator trapActivator in trapActivators)
        {
            trapActivator.Reset();
        }

        // The dialog is hidden after the reset, and HideDialog sets currentDialog back to null.
        if (currentDialog != null)
        {
            HideDialog(currentDialog.transform);
        }

        GA.API.Design.NewEvent("UI:Click:RestartLevel");
        GoToPlaying();
    }

    public void OnMessageDialogRestartNo()
    {
        if (currentDialog != null)
        {
            HideDialog(currentDialog.transform);
        }
    }

    public void OnMenu()
    {
        currentDialog = messageDialogMenu;
        AnimateShowWindow(messageDialogMenu.transform, new Vector3(0, 5, 0));
    }

    /// <summary>
    /// Also reached from the pause button on the completed or failed screen, where currentDialog
    /// may be null.
    /// </summary>
    public void OnMessageDialogMenuYes()
    {
        AdvertisementHandler.HideAds();

        GA.API.Design.NewEvent("UI:Click:QuitLevel");
        GameManager.Menu();

        if (currentDialog != null)
        {
            // Hidden without the dialog slide, so currentDialog is cleared by hand here.
            HideWindow(currentDialog.transform);
            currentDialog = null;
        }

        // The loading window is shown and Menu loaded only when that scene can be streamed;
        // otherwise no scene change happens here.
        if (Application.CanStreamedLevelBeLoaded("Menu"))
        {
            windowLoading.SetActive(true);
            ShowWindow(windowLoading.transform);
            uiControllerLoading.OnNavigatedTo(null);
            
            Application.LoadLevel("Menu");
        }
    }

    public void OnMessageDialogMenuNo()
    {
        if (currentDialog != null)
        {
            HideDialog(currentDialog.transform);
        }
    }

    /// <summary>
    /// Rating grants the social coin reward and sets the rating flag to 0, which keeps
    /// QuestCompleted from opening the dialog again; the change is saved at once.
    /// </summary>
    public void OnMessageDialogRatingRate()
    {
        PlatformManager.LinkToStorePage();
        GameManager.AddCoins(GameConfig.SocialCoinReward);
        GameManager.SetRatingDialog(0);
        GameManager.Save();

        GA.API.Design.NewEvent("Marketing:Rating:Rate");

        if (currentDialog != null)
        {
            HideDialog(currentDialog.transform);
        }
    }

    /// <summary>
    /// Later leaves the rating flag untouched, so the dialog can open again after the next
    /// completed quest.
    /// </summary>
    public void OnMessageDialogRatingLater()
    {
        GA.API.Design.NewEvent("Marketing:Rating:Later");

        if (currentDialog != null)
        {
            HideDialog(currentDialog.transform);
        }
    }

    public void OnMessageDialogRatingNoThanks()
    {
        GameManager.SetRatingDialog(0);
        GameManager.Save();

        GA.API.Design.NewEvent("Marketing:Rating:NoThanks");

        if (currentDialog != null)
        {
            HideDialog(currentDialog.transform);
        }
    }

    /// <summary>
    /// Same reset as a restart, with GameManager.NextQuest between the game reset and the spawner
    /// reset; unlike restart, it hides no dialog.
    /// </summary>
    public void OnNextQuest()
    {
        AdvertisementHandler.HideAds();

        GA.API.Design.NewEvent("UI:Click:NextQuest");


        StopAllCoroutines();

        GameManager.Restart();
        GameManager.NextQuest();
        SpawnManager.Reset();

        uiControllerPlaying.Reset();
        cam.Reset();
        joystick.Reset();

        // Reset traps
        foreach (TrapActivator trapActivator in trapActivators)
        {
            trapActivator.Reset();
        }

        GoToPlaying();
    }

    private void Pause()
    {
        // The pause window is shown before GameManager switches the state to Paused.
        GoToPause();
        joystick.Reset();
        GameManager.Pause();

        AdvertisementHandler.ShowAds();
    }

    private void Resume()
    {
        // State is resumed before the playing window returns, and ads are hidden again.
        GameManager.Resume();
        GoToPlaying();

        AdvertisementHandler.HideAds();
    }

    private void QuestFailed()
    {
        AdvertisementHandler.ShowAds();

        knightController.QuestFailed();
        SpawnManager.Instance.spawnEnabled = false;
        GameManager.Failed();
        joystick.Reset();
        GoToFailed();
        // Started on this controller, so StopAllCoroutines in a restart or next quest ends it.
        StartCoroutine(cam.Transition(knightController.camTransform, 1f, 1));
    }

    private void QuestCompleted()
    {
        AdvertisementHandler.ShowAds();

        // Kill all enemies and destroy all coins
        GameObject[] enemyGOs = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemyGO in enemyGOs)
        {
            Enemy enemy = enemyGO.GetComponent<Enemy>();
            enemy.ApplyDamage(enemy.maxHealth, 1, 0);
        }

        GameObject[] coinGOs = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject coinGO in coinGOs)
        {
            coinGO.SetActive(false);
        }

		int earnedDiamonds = 0;
		int earnedCoins = 0;
		int earnedExperience = 0;
        int completedQuests = 0;
		int killedBandits = 0;

        // Update only calls this method once the primary quest is complete, yet it is checked like
        // the secondary ones; each completed quest adds its diamond, coin and experience rewards
        // and one to completedQuests, which ends between 0 and 3.
        if (GameManager.primaryQuest.IsCompleted())
        {
			earnedDiamonds += GameManager.primaryQuest.diamondReward;
			earnedCoins += GameManager.primaryQuest.coinReward;
			earnedExperience += GameManager.primaryQuest.experienceReward;
            ++completedQuests;

            GA.API.Design.NewEvent("Quests:Completed:" + GameManager.primaryQuest.type.ToString());
        }
        else
        {
            GA.API.Design.NewEvent("Quests:Failed:" + GameManager.primaryQuest.type.ToString());
        }

        if (GameManager.secondaryQuest1.IsCompleted())
        {
			earnedDiamonds += GameManager.secondaryQuest1.diamondReward;
			earnedCoins += GameManager.secondaryQuest1.coinReward;
			earnedExperience += GameManager.secondaryQuest1.experienceReward;
            ++completedQuests;

            GA.API.Design.NewEvent("Quests:Completed:" + GameManager.secondaryQuest1.type.ToString());
        }
        else
        {
            GA.API.Design.NewEvent("Quests:Failed:" + GameManager.secondaryQuest1.type.ToString());
        }

        if (GameManager.secondaryQuest2.IsCompleted())
        {
			earnedDiamonds += GameManager.secondaryQuest2.diamondReward;
			earnedCoins += GameManager.secondaryQuest2.coinReward;
			earnedExperience += GameManager.secondaryQuest2.experienceReward;
            ++completedQuests;

            GA.API.Design.NewEvent("Quests:Completed:" + GameManager.secondaryQuest2.type.ToString());
        }
        else
        {
            GA.API.Design.NewEvent("Quests:Failed:" + GameManager.secondaryQuest2.type.ToString());
        }

		// Each entry is the kill count of one streak and is multiplied by the per-kill rewards.
		// Example: streaks 3 and 5 with a coin reward of 2 give 16 coins and 8 killed bandits.
		foreach (int killStreak in GameManager.killStreaks)
        {
			earnedCoins += killStreak * GameConfig.KillStreakCoinReward;
			earnedExperience += killStreak * GameConfig.KillStreakExperienceReward;
			killedBandits += killStreak;
		}

		GA.API.Design.NewEvent("Gameplay:QuestCompleted:Killstreaks", GameManager.killStreaks.Count);
		GA.API.Design.NewEvent("Gameplay:QuestCompleted:KilledEnemies", killedBandits);

        // Give rewards
        GameManager.AddDiamonds(earnedDiamonds);
        GameManager.AddCoins(earnedCoins);
        GameManager.AddExperience(earnedExperience);
        GameManager.IncreaseCompletedQuests(completedQuests);
        // Rewards are saved before the state switches to Completed and before the share data is
        // configured.
        GameManager.Save();

        GameManager.Completed();
        
        knightController.QuestCompleted();
        SpawnManager.Instance.spawnEnabled = false;
        joystick.Reset();
        GoToCompleted();

        // The completed window receives the number of finished quests, from 0 to 3.
        uiControllerQuestCompleted.UpdateUI(completedQuests);

        // The rating dialog opens over the completed window only while the saved flag is exactly
        // 1; rate and no-thanks set it to 0.
        if (GameManager.showRatingDialog == 1)
        {
            currentDialog = messageDialogRating;
            AnimateShowWindow(messageDialogRating.transform, new Vector3(0, 5, 0));
        }

        StartCoroutine(cam.Transition(knightController.camTransform, 1f, 1));

        TileUpdater.Instance.UpdateTile(GameManager.gameMode, GameManager.levelConfig.levelName, GameManager.levelConfig.order);

        // The level order indexes GameConfig.Levels, so it must lie within that array; the share
        // data carries the quest count, coins earned in this run and the current level.
        PlatformManager.ConfigureShare(GameConfig.Levels[GameManager.levelConfig.order].name,
                                        completedQuests,
                                        earnedCoins,
                                        GameManager.level,
                                        true);
    }

    private void InitializeUICamera()
    {
        // Replaces the tk2d overrides with one matching the exact current screen size, scaled for
        // its width and centered, followed by the default override for other resolutions;
        // UpdateCameraMatrix applies the change at once.
        tk2dCamera.Instance.resolutionOverride = new tk2dCameraResolutionOverride[] { new tk2dCameraResolutionOverride()
        {
            name = Screen.width + "x" + Screen.height,
            width =  Screen.width,
            height = Screen.height,
            scale = GameHelper.CalculateUIScaleForScreenWidth(Screen.width),
            fitMode = tk2dCameraResolutionOverride.FitMode.Center
        }, tk2dCameraResolutionOverride.DefaultOverride };

        tk2dCamera.Instance.UpdateCameraMatrix();
    }

    /// <summary>
    /// Each GoTo method slides the current window out and the target in along X, records the target
    /// as currentWindow and logs a navigation event.
    /// </summary>
    private void GoToPlaying()
    {
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5, 0, 0));
        }

        AnimateShowWindow(windowPlaying.transform, new Vector3(5, 0, 0));
        currentWindow = windowPlaying;

        GA.API.Design.NewEvent("UI:Navigation:Playing");
    }

    private void GoToPause()
    {
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5, 0, 0));
        }

        // The paused window's data is refreshed before it animates in.
        uiControllerPaused.UpdateUI();
        AnimateShowWindow(windowPaused.transform, new Vector3(5, 0, 0));
        currentWindow = windowPaused;

        GA.API.Design.NewEvent("UI:Navigation:Pause");
    }

    private void GoToCompleted()
    {
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5, 0, 0));
        }

        AnimateShowWindow(windowCompleted.transform, new Vector3(5, 0, 0));
        currentWindow = windowCompleted;

        GA.API.Design.NewEvent("UI:Navigation:QuestCompleted");
    }

    private void GoToFailed()
    {
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5, 0, 0));
        }

        AnimateShowWindow(windowFailed.transform, new Vector3(5, 0, 0));
        currentWindow = windowFailed;

        GA.API.Design.NewEvent("UI:Navigation:QuestFailed");
    }

    /// <summary>
    /// Dialogs slide out along Y and clear currentDialog, so the pause button goes back to changing
    /// the game state.
    /// </summary>
    private void HideDialog(Transform transform)
    {
        AnimateHideWindow(transform, new Vector3(0, 5, 0));
        currentDialog = null;
    }

    /// <summary>
    /// Either addon group may be missing from the scene; a null reference is skipped in both
    /// toggles.
    /// </summary>
    private void ToggleMediumParticles(bool toggle)
    {
        if (addonsMedium != null)
        {
            addonsMedium.SetActive(toggle);
        }
    }

    private void ToggleHighParticles(bool toggle)
    {
        if (addonsHigh != null)
        {
            addonsHigh.SetActive(toggle);   
        }
    }
}
