/*
 * Runs the in-chapter UI and flow: it swaps between the playing, paused, completed and failed
 * windows, shows confirmation and rating dialogs on top of them, and loads the next scene. Awake
 * caches the sub-controllers and scene add-ons, registers the windows and shows the playing
 * window; Start then sets up audio, particle detail and the next-chapter button. Each frame Update
 * polls the Pause button and watches the knight and GameManager.chapterCompleted to end the
 * chapter. currentWindow holds the one full-screen window and currentDialog the dialog over it,
 * and the Pause button, the button handlers and HideDialog all read and clear currentDialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterController : UIControllerBase
{
    #region Public Properties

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
    public tk2dUIItem buttonNextChapter;
    public tk2dSprite buttonNextChapterGraphics;
    public tk2dTextMesh buttonNextChapterText;
    public AudioClip[] musicLevel;
    #endregion Public Properties

    #region Private Properties

    /// <summary>
    /// Window controllers cached in Awake from components on the window objects; Start and the
    /// end-of-chapter paths call into them.
    /// </summary>
    private UIControllerChapterPlaying uiControllerPlaying;
    private UIControllerQuestCompleted uiControllerQuestCompleted;
    private UIControllerLoading uiControllerLoading;
    /// <summary>
    /// The full-screen window now shown; each GoTo method animates it out before showing its own
    /// window and storing it here.
    /// </summary>
    private GameObject currentWindow;
    /// <summary>
    /// The dialog shown over the current window, or null; it is set before a dialog animates in and
    /// cleared when it is hidden, so the Pause button closes it first.
    /// </summary>
    private GameObject currentDialog;
    /// <summary>
    /// Optional scene objects looked up by name in Awake; either may be null, and the particle
    /// toggles then do nothing.
    /// </summary>
    private GameObject addonsMedium;
    private GameObject addonsHigh;

    #endregion Private Properties

    #region Public Methods

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
    }

    public override void OnNavigatedFrom()
    {
    }

    #endregion Public Methods

    #region Private Methods

    private void Awake()
    {
        InitializeUICamera();

        // Cache
        uiControllerPlaying = windowPlaying.GetComponent<UIControllerChapterPlaying>();
        uiControllerQuestCompleted = windowCompleted.GetComponent<UIControllerQuestCompleted>();
        uiControllerLoading = windowLoading.GetComponent<UIControllerLoading>();
        addonsMedium = GameObject.Find("AddonsMedium");
        addonsHigh = GameObject.Find("AddonsHigh");

        // Register, make sure every window is registered!
        RegisterWindow(windowPlaying.transform);
        RegisterWindow(windowPaused.transform);
        RegisterWindow(windowCompleted.transform);
        RegisterWindow(windowFailed.transform);
        RegisterWindow(messageDialogRestart.transform);
        RegisterWindow(messageDialogMenu.transform);
        RegisterWindow(messageDialogRating.transform);

        // currentWindow is still null here, so the playing window animates in without hiding
        // anything first.
        GoToPlaying();
    }

    private void Start()
    {
        uiControllerPlaying.InitializeUI();
        joystick.Initialize();
        GameManager.SetSFX();
        GameManager.SetMusic();
        GameManager.InitAudio(GameManager.levelConfig.levelName, musicLevel);

        // Low and any unlisted value turn both add-on groups off, Medium turns on only the medium
        // group, and High turns on both.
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

        knightController.Reset(knightController.transform);

        var chapterOrder = GameManager.levelConfig.order;
        // With five chapters maxChapterOrder is 4, so order 4 disables and greys the button;
        // OnNextChapter indexes GameConfig.Chapters with order + 1 and depends on this.
        var maxChapterOrder = GameConfig.Chapters.Length - 1;
        // Make sure we can only go to next chapter when not on last chapter
        if (chapterOrder < maxChapterOrder)
        {
            buttonNextChapter.enabled = true;

            buttonNextChapterGraphics.color = Color.white;
            buttonNextChapterText.color = Color.white;
        }
        else
        {
            buttonNextChapter.enabled = false;

            buttonNextChapterGraphics.color = Color.gray;
            buttonNextChapterText.color = Color.gray;
        }
    }

    /// <summary>
    /// The Pause button is handled before the end states, and the end states are only checked while
    /// the state is Playing. Failure is checked before completion, so if the knight dies on the
    /// frame the objectives finish, the chapter counts as failed.
    /// </summary>
    private void Update()
    {
        // Handle initial pause
        if (Input.GetButtonDown("Pause"))
        {
            // check for dialog
            if (currentDialog != null)
            {
                // An open dialog takes the Pause button for itself: the dialog closes and the
                // window under it stays as it is.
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
                    // Quit to the menu
                    OnMessageDialogMenuYes();
                }
            }
        }

        // Handle end states
        if (!knightController.IsAlive() && GameManager.gameState == GameState.Playing)
        {
            ChapterFailed();
        }
        else if (GameManager.chapterCompleted && GameManager.gameState == GameState.Playing)
        {
            ChapterCompleted();
        }
    }

    /// <summary>
    /// Button entry points; unlike the Pause key in Update, each acts only in the one state it
    /// leaves and ignores presses otherwise.
    /// </summary>
    public void OnPause()
    {
        if (GameManager.gameState == GameState.Playing)
            Pause();
    }

    public void OnResume()
    {
        if (GameManager.gameState == GameState.Paused)
            Resume();
    }

    public void OnRestart()
    {
        // The dialog is recorded before it animates in so that the Pause key or the No handler can
        // close it.
        currentDialog = messageDialogRestart;

        AnimateShowWindow(messageDialogRestart.transform, new Vector3(0f, 5f, 0));
    }

    /// <summary>
    /// Reloads the current chapter's scene by name. GameManager.Restart and the dialog hiding run
    /// before the load check, so they take effect even when the scene cannot be streamed; only the
    /// loading window and the load itself depend on that check.
    /// </summary>
    public void OnMessageDialogRestartYes()
    {
        // Hide ads
        AdvertisementHandler.HideAds();

        // Reconfigur game manager to reload everything
        GameManager.Restart();

        if (currentDialog != null)
        {
            // The dialog is hidden with HideWindow rather than HideDialog's animated hide, so
            // currentDialog is cleared by hand.
            HideWindow(currentDialog.transform);
            currentDialog = null;
        }


        GA.API.Design.NewEvent("UI:Click:RestartLevel");

        string nextLevel = GameManager.levelConfig.levelName;
        if (Application.CanStreamedLevelBeLoaded(nextLevel))
        {
            // Only show loading window when able to load level!
            windowLoading.SetActive(true);

            // Show loading screen
            ShowWindow(windowLoading.transform);
            uiControllerLoading.OnNavigatedTo(null);
            Application.LoadLevel(nextLevel);
        }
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

        AnimateShowWindow(messageDialogMenu.transform, new Vector3(0f, 5f, 0));
    }

    /// <summary>
    /// Also reached from Update when the Pause key is pressed on the completed or failed screen.
    /// Follows the same order as the restart path but calls GameManager.Menu and loads the scene
    /// named Menu.
    /// </summary>
    public void OnMessageDialogMenuYes()
    {
        // Hide ads
        AdvertisementHandler.HideAds();


        GA.API.Design.NewEvent("UI:Click:QuitLevel");

        // Reconfigur game manager to reload everything
        GameManager.Menu();
        if (currentDialog != null)
        {
            HideWindow(currentDialog.transform);
            currentDialog = null;
        }

        if (Application.CanStreamedLevelBeLoaded("Menu"))
        {
            // Only show loading window when able to load level!
            windowLoading.SetActive(true);

            // Show loading screen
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
    /// Opens the store page, grants GameConfig.SocialCoinReward coins and sets the rating setting
    /// to 0, then saves so the coins and the setting are stored together.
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
    /// Only logs and closes the dialog; the rating setting is left as it is, so the check in
    /// ChapterCompleted can show the dialog again.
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
    /// Loads the chapter after the current one. nextOrder indexes GameConfig.Chapters directly, so
    /// this must only run when Start left the button enabled.
    /// </summary>
    public void OnNextChapter()
    {
        // Hide ads
        AdvertisementHandler.HideAds();

        // Reconfigur game manager to reload everything
        GameManager.Restart();
        if (currentDialog != null)
        {
            HideWindow(currentDialog.transform);
            currentDialog = null;
        }

        GA.API.Design.NewEvent("UI:Click:NextChapter");

        // Configure the next chapter
        int nextOrder = GameManager.levelConfig.order + 1;
        Chapter nextChapter = GameConfig.Chapters[nextOrder];
        // GameManager.levelConfig is replaced before the load, so the loaded scene and its Start
        // check see the new order; for example order 2 becomes chapter 3's uniqueId, terrainType
        // and order 3, and that uniqueId is also the scene name loaded.
        GameManager.levelConfig = new LevelConfig()
        {
            levelName = nextChapter.uniqueId,
            terrainType = nextChapter.terrainType,
            order = nextOrder
        };

        string nextLevel = nextChapter.uniqueId;
        if (Application.CanStreamedLevelBeLoaded(nextLevel))
        {
            // Only show loading window when able to load level!
            windowLoading.SetActive(true);

            // Show loading screen
            ShowWindow(windowLoading.transform);
            uiControllerLoading.OnNavigatedTo(null);
            Application.LoadLevel(nextLevel);
        }
    }

    /// <summary>
    /// Ads are shown on the pause screen and hidden again by Resume.
    /// </summary>
    private void Pause()
    {
        GoToPause();
        joystick.Reset();
        GameManager.Pause();
        AdvertisementHandler.ShowAds();
    }

    private void Resume()
    {
        GameManager.Resume();
        GoToPlaying();
        AdvertisementHandler.HideAds();
    }

    /// <summary>
    /// Ends the chapter as failed: stops spawning, tells GameManager, shows the failed window and
    /// moves the camera to the knight's camTransform in a coroutine.
    /// </summary>
    private void ChapterFailed()
    {
        // Show ads
        AdvertisementHandler.ShowAds();

        knightController.QuestFailed();
        SpawnManager.Instance.spawnEnabled = false;

        GameManager.Failed();
        joystick.Reset();
        GoToFailed();

        StartCoroutine(cam.Transition(knightController.camTransform, 1, 1));
    }

    /// <summary>
    /// Ends the chapter as won: clears the field, pays out rewards, updates stars and saves, then
    /// switches the UI, shows the rating dialog if due and configures sharing.
    /// </summary>
    private void ChapterCompleted()
    {
        // Show ads
        AdvertisementHandler.ShowAds();

        // Kill all remaining enemies
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemyObj in enemies)
        {
            Enemy enemy = enemyObj.GetComponent<Enemy>();
            // Each Enemy-tagged object must carry an Enemy component; it is dealt its own
            // maxHealth in damage.
            enemy.ApplyDamage(enemy.maxHealth, 1f, 0f);
        }

        // Deactivate all remaining coins 
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject coinObj in coins)
        {
            coinObj.SetActive(false);
        }

        // Rewards
        int gameDifficulty = (int)GameManager.gameDifficulty;
        // Base rewards scale linearly with the difficulty value: at difficulty 3, diamonds are 3 ×
        // QuestDiamondReward, and coins and experience follow the same rule.
        int diamondReward = GameConfig.QuestDiamondReward * (int)gameDifficulty;
        int coinReward = GameConfig.QuestCoinReward * (int)gameDifficulty;
        int experienceReward = GameConfig.QuestExperienceReward * (int)gameDifficulty;
        int killStreak = 0;



        GA.API.Design.NewEvent("Chapter:Difficulty:" + GameManager.gameDifficulty);

        // Killstreaks
        foreach (int killStreakValue in GameManager.killStreaks)
        {
            // Each recorded streak adds its length times the per-kill rewards; with streaks 3 and
            // 5 at difficulty 2, coins are 2 × QuestCoinReward + 8 × KillStreakCoinReward and
            // killStreak totals 8, the kill count logged below.
            coinReward += killStreakValue * GameConfig.KillStreakCoinReward;
            experienceReward += killStreakValue * GameConfig.KillStreakExperienceReward;
            killStreak += killStreakValue;
        }

        GA.API.Design.NewEvent("Gameplay:QuestCompleted:Killstreaks",GameManager.killStreaks.Count);
        GA.API.Design.NewEvent("Gameplay:QuestCompleted:KilledEnemies", (float)killStreak);

        GameManager.AddDiamonds(diamondReward);
        GameManager.AddCoins(coinReward);
        GameManager.AddExperience(experienceReward);

        var chapterUniqueId = GameManager.levelConfig.levelName;
        var stars = GameManager.chapterStars[chapterUniqueId];
        // Stars only go up: with 3 stored and difficulty 2 nothing changes, while with 1 stored it
        // becomes 2.
        if (stars < gameDifficulty)
        {
            GameManager.SetChapterStars(chapterUniqueId, (int)gameDifficulty);
        }

        // Save the game
        GameManager.Save();

        // Make sure we can not display this message again
        GameManager.Completed();
        knightController.QuestCompleted();
        SpawnManager.Instance.spawnEnabled = false;

        joystick.Reset();
        GoToCompleted();

        // Update dialog values for rewards
        uiControllerQuestCompleted.UpdateUI(gameDifficulty);

        // The rating dialog opens over the completed window only while showRatingDialog is 1; the
        // Rate and No Thanks handlers set the rating setting to 0.
        if (GameManager.showRatingDialog == 1)
        {
            currentDialog = messageDialogRating;

            AnimateShowWindow(messageDialogRating.transform, new Vector3(0f, 5f, 0));
        }

        StartCoroutine(cam.Transition(knightController.camTransform, 1, 1));

        TileUpdater.Instance.UpdateTile(
            GameManager.gameMode,
            GameManager.levelConfig.levelName,
            GameManager.levelConfig.order);

        // Sharing uses the chapter name found by order, the difficulty value and the coin total
        // including kill-streak bonuses.
        PlatformManager.ConfigureShare(
            GameConfig.Chapters[GameManager.levelConfig.order].name,
            (int)gameDifficulty,
            coinReward,
            GameManager.level,
            true);
    }

    /// <summary>
    /// Builds two resolution overrides for the tk2d camera: one named and sized after the current
    /// screen, for example 1920x1080, with a width-based scale and centred fit, followed by tk2d's
    /// default override. The camera matrix is then rebuilt so the overrides apply before Awake
    /// shows any window.
    /// </summary>
    private void InitializeUICamera()
    {
        tk2dCamera.Instance.resolutionOverride = new tk2dCameraResolutionOverride[] {
            new tk2dCameraResolutionOverride() {
                name = Screen.width + "x" + Screen.height,
                width = Screen.width,
                height = Screen.height,
                scale = GameHelper.CalculateUIScaleForScreenWidth(Screen.width),
                fitMode = tk2dCameraResolutionOverride.FitMode.Center,
            },
            tk2dCameraResolutionOverride.DefaultOverride
        };
        tk2dCamera.Instance.UpdateCameraMatrix();
    }

    /// <summary>
    /// The four GoTo methods share one pattern: animate the current window out by a horizontal
    /// offset of 5, animate their own window in by the same offset, record it as currentWindow and
    /// log a navigation event.
    /// </summary>
    private void GoToPlaying()
    {
        // Handle previous window
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5f, 0,0));
        }

        AnimateShowWindow(windowPlaying.transform, new Vector3(5f, 0, 0));
        currentWindow = windowPlaying;

        GA.API.Design.NewEvent("UI:Navigation:Playing");
    }

    private void GoToPause()
    {
        // Handle previous window
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5f, 0, 0));
        }

        AnimateShowWindow(windowPaused.transform, new Vector3(5f, 0, 0));
        currentWindow = windowPaused;

        GA.API.Design.NewEvent("UI:Navigation:Pause");

    }

    private void GoToCompleted()
    {
        // Handle previous window
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5f, 0, 0));
        }

        AnimateShowWindow(windowCompleted.transform, new Vector3(5f, 0, 0));
        currentWindow = windowCompleted;

        GA.API.Design.NewEvent("UI:Navigation:ChapterCompleted");

    }

    private void GoToFailed()
    {
        // Handle previous window
        if (currentWindow != null)
        {
            AnimateHideWindow(currentWindow.transform, new Vector3(5f, 0, 0));
        }

        AnimateShowWindow(windowFailed.transform, new Vector3(5f, 0, 0));
        currentWindow = windowFailed;

        GA.API.Design.NewEvent("UI:Navigation:ChapterFailed");

    }

    /// <summary>
    /// Hides a dialog with the same vertical offset dialogs use to show, then clears currentDialog;
    /// the parameter named transform hides the component's own transform property inside this
    /// method.
    /// </summary>
    private void HideDialog(Transform transform)
    {
        AnimateHideWindow(transform, new Vector3(0f, 5f, 0));
        currentDialog = null;
    }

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

    #endregion Private Methods
}
