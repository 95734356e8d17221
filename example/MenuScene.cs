/*
 * Builds the menu scene in code: cameras, a knight preview the player can interact with, a
 * UIControllerNavigation, and the windows and dialogs it is given. Each window is a child of the
 * UI root carrying its controller and is stored in the matching nav field; most also get a
 * reference back to nav, so nav is built before any of them. Buttons, drop-downs, scrollbars and
 * the toggle send named messages to nav, to the window's own controller or to the knight
 * customizer. The quit, reset and controls dialogs are plain objects with no controller. Some
 * lists are built from data: chapter and level entries from GameConfig, armory and color buttons
 * from enum names, and skill buttons from the skills.
 */
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The "Menu" scene: the navigation with every window and dialog it names, each with its
/// controller, the status panel, the knight preview, the shop building and the services.
/// Objects are named after the fields that hold them.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        // Only the UI camera's Camera is kept, for the shop dialog further down.
        MainCamera(0, 1, -10);
        Camera uiCamera = UICamera().GetComponent<Camera>();

        // The preview knight gets a 2 by 3 by 2 box with the flag false and a
        // CharacterInteractionHandler; the handler goes to the skill window, which also receives
        // buttonTry's OnTry.
        GameObject knight = Prefabs.Knight("knightPreview", 0, 0, 0);
        Box(knight, 2, 3, 2, false);
        CharacterInteractionHandler interactionHandler = Add<CharacterInteractionHandler>(knight, h =>
        {
            h.audioClipAttack = Clip("Attack");
            h.audioClipDefend = Clip("Defend");
            h.audioClipLeap = Clip("Leap");
            h.audioClipWhirlwind = Clip("Whirlwind");
        });
        // KnightCustomizer is fetched, not added, so it has to come with Prefabs.Knight; without
        // it GetComponent returns null and the menu, equipment and options windows and the color
        // buttons all get null.
        KnightCustomizer knightCustomizer = knight.GetComponent<KnightCustomizer>();
        // Built with null where Arena passes the knight's transform; the same array goes to both
        // the knight and the skill windows.
        Skill[] skills = Prefabs.Skills(null);

        Obj("iapEventListener").AddComponent<IAPEventListener>();
        Obj("tileUpdater").AddComponent<TileUpdater>();

        Transform ui = Obj("UI").transform;
        // Created before every window because most controllers and many buttons point back to it.
        UIControllerNavigation nav = Add<UIControllerNavigation>(Obj("uiControllerNavigation"));
        nav.musicMenu = Clips("MenuMusic");
        nav.audioClipShop = Clip("Shop");
        nav.audioClipFire = Clip("Fire");
        nav.audioClipWater = Clip("Water");
        nav.fire1 = Obj("fire1");
        nav.fire2 = Obj("fire2");
        nav.water = Obj("water");
        // The back button sits on the UI root, outside any window.
        nav.backButton = Button(ui, "backButton", nav, "GoBack");

        // Shop building at (6, 1, 0) with a 3 by 3 by 3 box; its controller holds nav.
        GameObject shop = Obj("shopBuilding", null, 6, 1, 0);
        Box(shop, 3, 3, 3, false);
        Add<ShopController>(shop, s => s.uiControllerNavigation = nav);

        nav.statusPanel = Obj("statusPanel", ui);
        Add<UIStatusPanel>(nav.statusPanel, p =>
        {
            Transform t = nav.statusPanel.transform;
            p.textCoins = Text(t, "textCoins");
            p.textDiamonds = Text(t, "textDiamonds");
            p.textLevel = Text(t, "textLevel");
            p.textExperience = Text(t, "textExperience");
            p.progressBarExperience = Bar(t, "progressBarExperience");
        });

        // Window<T> passes true for the menu and the navigation screens through the skill window;
        // options, about and the Window-built dialogs pass false.
        UIControllerMenu menu = Window<UIControllerMenu>(ui, "windowMenu", true);
        menu.uiControllerNavigation = nav;
        menu.knightCustomizer = knightCustomizer;
        // The friends panel is a child of the menu window; its five buttons go to the menu
        // controller, while the menu's other buttons go to nav.
        menu.friendsPanel = Obj("friendsPanel", menu.transform);
        Button(menu.transform, "buttonPlay", nav, "GoToGameModes");
        Button(menu.transform, "buttonArmory", nav, "GoToArmory");
        Button(menu.transform, "buttonKnight", nav, "GoToKnight");
        Button(menu.transform, "buttonOptions", nav, "GoToOptions");
        Button(menu.transform, "buttonAbout", nav, "GoToAbout");
        Button(menu.transform, "buttonShop", nav, "ShowShopDialog");
        Button(menu.friendsPanel.transform, "buttonFacebook", menu, "OnFacebookLike");
        Button(menu.friendsPanel.transform, "buttonTwitter", menu, "OnTwitterFollow");
        Button(menu.friendsPanel.transform, "buttonYoutube", menu, "OnYoutubeWatch");
        Button(menu.friendsPanel.transform, "buttonGooglePlus", menu, "OnGooglePlus1");
        Button(menu.friendsPanel.transform, "buttonInvite", menu, "OnFriendInvite");
        nav.windowMenu = menu.transform;

        UIControllerGameModes modes = Window<UIControllerGameModes>(ui, "windowGameModes", true);
        modes.uiControllerNavigation = nav;
        // The difficulty drop-down sends OnDifficultyChanged to the modes controller when its
        // selection changes.
        modes.dropDownMenuDifficulty = DropDown(modes.transform, "dropDownMenuDifficulty", modes, "OnDifficultyChanged");
        Button(modes.transform, "buttonQuests", modes, "OnQuestsSelected");
        Button(modes.transform, "buttonChapters", modes, "OnChaptersSelected");
        nav.windowGameModes = modes.transform;

        UIControllerChapters chapters = Window<UIControllerChapters>(ui, "windowChapters", true);
        Transform ct = chapters.transform;
        chapters.uiControllerNavigation = nav;
        chapters.labelChapter = Text(ct, "labelChapter");
        chapters.labelInteraction = Text(ct, "labelInteraction");
        chapters.spriteChapter = Sprite(ct, "spriteChapter");
        chapters.pervChapterButton = Button(ct, "pervChapterButton", chapters, "PrevChapter");
        chapters.nextChapterButton = Button(ct, "nextChapterButton", chapters, "NextChapter");
        // Requirement label and price are grouped under hideableObjects; the levels and skill
        // windows use the same layout.
        chapters.hideableObjects = Obj("hideableObjects", ct);
        chapters.labelRequirement = Text(chapters.hideableObjects.transform, "labelRequirement");
        chapters.chapterPrice = Price(chapters.hideableObjects.transform, "chapterPrice");
        // One UIChapter per GameConfig.Chapters entry, each given its index: three chapters give
        // chapter0, chapter1 and chapter2 with chapterIndex 0, 1 and 2, and an empty list gives an
        // empty array. ToArray creates them once.
        chapters.chapters = Enumerable.Range(0, GameConfig.Chapters.Length).Select(i => Child<UIChapter>(ct, "chapter" + i, c => c.chapterIndex = i)).ToArray();
        Button(ct, "buttonInteract", chapters, "Interact");
        nav.windowChapters = ct;

        UIControllerLevels levels = Window<UIControllerLevels>(ui, "windowLevels", true);
        Transform lt = levels.transform;
        levels.uiControllerNavigation = nav;
        levels.labelCompletedQuests = Text(lt, "labelCompletedQuests");
        levels.labelLevel = Text(lt, "labelLevel");
        levels.labelInteraction = Text(lt, "labelInteraction");
        levels.spriteLevel = Sprite(lt, "spriteLevel");
        levels.pervLevelButton = Button(lt, "pervLevelButton", levels, "PrevLevel");
        levels.nextLevelButton = Button(lt, "nextLevelButton", levels, "NextLevel");
        levels.hideableObjects = Obj("hideableObjects", lt);
        levels.labelRequirement = Text(levels.hideableObjects.transform, "labelRequirement");
        levels.levelPrice = Price(levels.hideableObjects.transform, "levelPrice");
        // Same pattern for levels: GameConfig.Levels.Length entries named level0 onward, each with
        // its levelIndex.
        levels.levels = Enumerable.Range(0, GameConfig.Levels.Length).Select(i => Child<UILevel>(lt, "level" + i, l => l.levelIndex = i)).ToArray();
        Button(lt, "buttonInteract", levels, "Interact");
        nav.windowLevels = lt;

        UIControllerArmory armory = Window<UIControllerArmory>(ui, "windowArmory", true);
        armory.uiControllerNavigation = nav;
        // One button per EquipmentType name: a member Foo yields buttonFoo sending OnFooSelected,
        // so renaming an enum member changes the message name sent to the armory controller.
        foreach (string type in System.Enum.GetNames(typeof(EquipmentType)))
        {
            Button(armory.transform, "button" + type, armory, "On" + type + "Selected");
        }
        nav.windowArmory = armory.transform;

        // Four stat rows, each a bar, a label and a value numbered 1 to 4, plus the lock sprite
        // and the interaction button.
        UIControllerEquipement equipment = Window<UIControllerEquipement>(ui, "windowEquipment", true);
        Transform et = equipment.transform;
        equipment.uiControllerNavigation = nav;
        equipment.equipmentText = Text(et, "equipmentText");
        equipment.progressBar1 = Bar(et, "progressBar1");
        equipment.progressBar2 = Bar(et, "progressBar2");
        equipment.progressBar3 = Bar(et, "progressBar3");
        equipment.progressBar4 = Bar(et, "progressBar4");
        equipment.text1 = Text(et, "text1");
        equipment.value1 = Text(et, "value1");
        equipment.text2 = Text(et, "text2");
        equipment.value2 = Text(et, "value2");
        equipment.text3 = Text(et, "text3");
        equipment.value3 = Text(et, "value3");
        equipment.text4 = Text(et, "text4");
        equipment.value4 = Text(et, "value4");
        equipment.pervEquipmentButton = Button(et, "pervEquipmentButton", equipment, "PrevEquipment");
        equipment.nextEquipmentButton = Button(et, "nextEquipmentButton", equipment, "NextEquipment");
        equipment.spriteLock = Sprite(et, "spriteLock").gameObject;
        equipment.interactionButton = Button(et, "interactionButton", equipment, "Interact");
        equipment.interactionText = Text(equipment.interactionButton.transform, "interactionText");
        // Only the label's object is kept, its text fixed at Equipped.
        equipment.equippedText = Text(et, "equippedText", "Equipped").gameObject;
        equipment.knightCustomizer = knightCustomizer;
        equipment.equipmentPrice = Price(et, "equipmentPrice");
        equipment.audioClipBuy = Clip("Buy");
        equipment.audioClipEquip = Clip("Equip");
        nav.windowEquipment = et;

        UIControllerKnight knightWindow = Window<UIControllerKnight>(ui, "windowKnight", true);
        knightWindow.uiControllerNavigation = nav;
        knightWindow.skills = skills;
        // One button per skill, named and messaged after its uniqueId, with a star row sized by
        // GameConfig.MaxSkillLevel; ToArray creates them once in the order of skills.
        knightWindow.uiSkills = skills.Select(s =>
        {
            GameObject go = Button(knightWindow.transform, "button" + s.uniqueId, knightWindow, "On" + s.uniqueId + "Selected");
            return Add<UISkill>(go, u =>
            {
                u.skillLevel = Stars(go.transform, "skillLevel", GameConfig.MaxSkillLevel);
                u.skillSprite = Sprite(go.transform, "skillSprite");
                u.skillName = Text(go.transform, "skillName");
            });
        }).ToArray();
        foreach (string color in System.Enum.GetNames(typeof(KnightColor)))
        {
            // Color buttons send straight to the knightCustomizer, with the message On + color +
            // Choosen spelled exactly so.
            Button(knightWindow.transform, "button" + color, knightCustomizer, "On" + color + "Choosen");
        }
        nav.windowKnight = knightWindow.transform;

        UIControllerSkill skill = Window<UIControllerSkill>(ui, "windowSkill", true);
        Transform st = skill.transform;
        skill.uiControllerNavigation = nav;
        skill.labelSkillName = Text(st, "labelSkillName");
        skill.labelSkillDescription = Text(st, "labelSkillDescription");
        skill.labelSkillBonus1 = Text(st, "labelSkillBonus1");
        skill.labelSkillBonus2 = Text(st, "labelSkillBonus2");
        skill.spriteSkill = Sprite(st, "spriteSkill");
        // Uses the same star row size as the knight window's skill buttons.
        skill.skillLevel = Stars(st, "skillLevel", GameConfig.MaxSkillLevel);
        skill.hideableObjects = Obj("hideableObjects", st);
        skill.skillPrice = Price(skill.hideableObjects.transform, "skillPrice");
        Button(skill.hideableObjects.transform, "buttonUpgrade", skill, "OnUpgrade");
        Button(st, "buttonTry", skill, "OnTry");
        skill.skills = skills;
        skill.interactionHandler = interactionHandler;
        nav.windowSkill = st;

        UIControllerOptions options = Window<UIControllerOptions>(ui, "windowOptions", false);
        Transform ot = options.transform;
        options.uiControllerNavigation = nav;
        options.sliderSound = Scrollbar(ot, "sliderSound", options, "OnSoundScroll");
        options.sliderMusic = Scrollbar(ot, "sliderMusic", options, "OnMusicScroll");
        options.textSound = Text(ot, "textSound");
        options.textMusic = Text(ot, "textMusic");
        // The toggle sends OnTouchControlsToggled to the options controller's object.
        options.touchControlsCheckBox = Child<tk2dUIToggleControl>(ot, "touchControlsCheckBox", t =>
        {
            t.sendMessageTarget = options.gameObject;
            t.SendMessageOnToggleMethodName = "OnTouchControlsToggled";
        });
        options.qualityDropDownMenu = DropDown(ot, "qualityDropDownMenu", options, "OnQualityChanged");
        options.knightCustomizer = knightCustomizer;
        Button(ot, "buttonReset", options, "OnReset");
        Button(ot, "buttonViewControls", options, "OnViewControls");
        nav.windowOptions = ot;

        UIControllerAbout about = Window<UIControllerAbout>(ui, "windowAbout", false);
        Text(about.transform, "labelAbout", "A knight against the zombie hordes.");
        nav.windowAbout = about.transform;

        UIControllerShop shopDialog = Window<UIControllerShop>(ui, "dialogShop", false);
        shopDialog.uiControllerNavigation = nav;
        shopDialog.diamondsText = Text(shopDialog.transform, "diamondsText");
        shopDialog.uiCamera = uiCamera;
        // Packs are listed once and used twice in the same order, so priceTransforms[i] belongs
        // with buttonDiamondPack of packs[i]; the price objects sit at x = -4 + 2i, giving -4, -2,
        // 0, 2 and 4, on y = -1.
        string[] packs = { "S", "M", "L", "XL", "XXL" };
        shopDialog.priceTransforms = packs.Select((p, i) => Obj("price" + p, shopDialog.transform, -4 + 2 * i, -1, 0).transform).ToArray();
        foreach (string p in packs)
        {
            Button(shopDialog.transform, "buttonDiamondPack" + p, shopDialog, "OnDiamondPack" + p);
        }
        Button(shopDialog.transform, "buttonClose", shopDialog, "OnClose");
        nav.dialogShop = shopDialog.transform;

        UIControllerPurchase purchase = Window<UIControllerPurchase>(ui, "dialogPurchase", false);
        purchase.uiControllerNavigation = nav;
        purchase.labelCurrentDiamonds = Text(purchase.transform, "labelCurrentDiamonds");
        purchase.labelMissingCoins = Text(purchase.transform, "labelMissingCoins");
        purchase.labelDiamondCost = Text(purchase.transform, "labelDiamondCost");
        Button(purchase.transform, "buttonBuy", purchase, "OnBuy");
        Button(purchase.transform, "buttonClose", purchase, "OnClose");
        nav.dialogPurchase = purchase.transform;

        // The quit dialog is a plain object with no controller and no status-panel flag; its
        // answers go to nav.
        nav.dialogQuit = Obj("dialogQuit", ui).transform;
        Text(nav.dialogQuit, "labelQuit", "Do you really want to quit?");
        Button(nav.dialogQuit, "buttonYes", nav, "OnMessageDialogQuitYes");
        Button(nav.dialogQuit, "buttonNo", nav, "OnMessageDialogQuitNo");

        nav.dialogReset = Obj("dialogReset", ui).transform;
        Text(nav.dialogReset, "labelReset", "Reset all progress?");
        // Reset answers go to the options controller, even though nav holds the dialog.
        Button(nav.dialogReset, "buttonYes", options, "OnMessageDialogResetYes");
        Button(nav.dialogReset, "buttonNo", options, "OnMessageDialogResetNo");

        UIControllerDailyReward daily = Window<UIControllerDailyReward>(ui, "dialogDailyReward", false);
        Transform dt = daily.transform;
        daily.uiControllerNavigation = nav;
        // Five days, each with a name, reward text, reward sprite and collected sprite.
        daily.day1Name = Text(dt, "day1Name"); daily.day1Reward = Text(dt, "day1Reward"); daily.day1RewardSprite = Sprite(dt, "day1RewardSprite"); daily.day1CollectedSprite = Sprite(dt, "day1CollectedSprite");
        daily.day2Name = Text(dt, "day2Name"); daily.day2Reward = Text(dt, "day2Reward"); daily.day2RewardSprite = Sprite(dt, "day2RewardSprite"); daily.day2CollectedSprite = Sprite(dt, "day2CollectedSprite");
        daily.day3Name = Text(dt, "day3Name"); daily.day3Reward = Text(dt, "day3Reward"); daily.day3RewardSprite = Sprite(dt, "day3RewardSprite"); daily.day3CollectedSprite = Sprite(dt, "day3CollectedSprite");
        daily.day4Name = Text(dt, "day4Name"); daily.day4Reward = Text(dt, "day4Reward"); daily.day4RewardSprite = Sprite(dt, "day4RewardSprite"); daily.day4CollectedSprite = Sprite(dt, "day4CollectedSprite");
        daily.day5Name = Text(dt, "day5Name"); daily.day5Reward = Text(dt, "day5Reward"); daily.day5RewardSprite = Sprite(dt, "day5RewardSprite"); daily.day5CollectedSprite = Sprite(dt, "day5CollectedSprite");
        Button(dt, "buttonCollect", daily, "OnCollect");
        nav.dialogDailyReward = dt;

        UIControllerInformation information = Window<UIControllerInformation>(ui, "dialogInformation", false);
        information.uiControllerNavigation = nav;
        information.labelTitle = Text(information.transform, "labelTitle");
        information.labelDescription = Text(information.transform, "labelDescription");
        // The information dialog's reward is built by Price, like the price displays of other
        // windows.
        information.rewardObject = Price(information.transform, "rewardObject");
        Button(information.transform, "buttonClose", information, "Hide");
        nav.dialogInformation = information.transform;

        UIControllerLoading loading = Window<UIControllerLoading>(ui, "dialogLoading", false);
        loading.tipText = Text(loading.transform, "tipText");
        nav.dialogLoading = loading.transform;

        // The controls dialog is another plain object; its close button asks nav to close the
        // current dialog, as the invite dialog's does.
        nav.dialogControls = Obj("dialogControls", ui).transform;
        Text(nav.dialogControls, "labelControls", "Move: arrows or stick. Attack, Reflect, Leap, Whirlwind: skill buttons.");
        Button(nav.dialogControls, "buttonClose", nav, "CloseCurrentDialog");

        UIControllerInvite invite = Window<UIControllerInvite>(ui, "dialogInvite", false);
        Text(invite.transform, "labelInvite", "Invite your friends!");
        Button(invite.transform, "buttonClose", nav, "CloseCurrentDialog");
        nav.dialogInvite = invite.transform;
    }

    /// <summary>
    /// Adds controller T under the UI root with the given name and sets showStatusPanel before
    /// returning it.
    /// </summary>
    private static T Window<T>(Transform ui, string name, bool showStatusPanel) where T : UIControllerBase
    {
        return Child<T>(ui, name, w => w.showStatusPanel = showStatusPanel);
    }

    /// <summary>
    /// Points a tk2d drop-down at the target's GameObject with the method name to call when the
    /// selected item changes; taking a Component lets callers pass a controller directly.
    /// </summary>
    private static tk2dUIDropDownMenu DropDown(Transform parent, string name, Component target, string message)
    {
        return Child<tk2dUIDropDownMenu>(parent, name, d =>
        {
            d.SendMessageTarget = target.gameObject;
            d.SendMessageOnSelectedItemChangeMethodName = message;
        });
    }

    /// <summary>
    /// Same wiring for a tk2d scrollbar, whose named method is called when it scrolls.
    /// </summary>
    private static tk2dUIScrollbar Scrollbar(Transform parent, string name, Component target, string message)
    {
        return Child<tk2dUIScrollbar>(parent, name, s =>
        {
            s.SendMessageTarget = target.gameObject;
            s.SendMessageOnScrollMethodName = message;
        });
    }
}
