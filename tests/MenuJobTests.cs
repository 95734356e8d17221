/*
 * Drives the menu scene the way a player would, mostly through clicks, keys and drags given to
 * Play.Do. Assertions check GameManager, the text of the UI, the Screen snapshot and the logged
 * lines. Setup actions seed the saved preferences before start. Play.Restart then shows which
 * changes were saved. Most tests start from the default save (100 coins, level 1, no diamonds),
 * and the expected totals are computed from those values.
 */
using System;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 13: the menu scene from the start, driven as a player drives it.</summary>
public class MenuJobTests
{
    [Fact]
    public void StartLoadsDefaultsShowsTheMenuAndSendsTheStatistics()
    {
        // No seed or setup, so the menu opens on the default save.
        using (Play play = new Play())
        {
            Assert.True(play.Shows("windowMenu"));
            // The default save shows 100 coins and level 1.
            Assert.Equal("¤100", play.Text("statusPanel/textCoins"));
            Assert.Equal("1", play.Text("statusPanel/textLevel"));
            Assert.True(play.Logged("music Menu MenuMusic"));
            Assert.True(play.Logged("sound Fire looping on fire1"));
            Assert.True(play.Logged("sound Water looping on water"));
            // The start sends the coin total to analytics.
            Assert.True(play.Logged("analytics Stats:Game:Coins 100"));
            Assert.Contains("knight Blue weapon SwordWooden(Clone) shield BucklerWooden(Clone)", play.Screen);
        }
    }

    [Fact]
    public void NavigationGoesForwardAndBackAndEscapeOnTheMenuAsksToQuit()
    {
        using (Play play = new Play())
        {
            play.Do("click buttonPlay");
            Assert.True(play.Shows("windowGameModes"));
            // A window replaces the menu rather than stacking over it.
            Assert.False(play.Shows("windowMenu"));
            play.Do("click backButton");
            Assert.True(play.Shows("windowMenu"));
            // The back button is hidden on the top-level menu.
            Assert.False(play.Shows("backButton"));

            play.Do("click buttonArmory", "click buttonKiteShield");
            Assert.Equal("Wooden KiteShield\nUnlocked after level 9", play.Text("windowEquipment/equipmentText"));
            // Each Escape closes one level: two Escapes go from equipment back to the menu.
            play.Do("press Escape", "press Escape", "click buttonKnight", "click buttonSkillLeap");
            Assert.Equal("Leap", play.Text("labelSkillName"));
            // From Options, one Escape goes back to the menu before About is opened.
            play.Do("press Escape", "press Escape", "click buttonOptions", "press Escape", "click buttonAbout");
            Assert.True(play.Shows("windowAbout"));
            // The second Escape reaches the menu itself, where it asks to quit.
            play.Do("press Escape", "press Escape");
            Assert.True(play.Shows("dialogQuit"));
            play.Do("click dialogQuit/buttonNo");
            Assert.False(play.Shows("dialogQuit"));
            // No keeps the game running; only Yes sets Quit.
            Assert.False(play.Session.Quit);
            play.Do("press Escape", "click dialogQuit/buttonYes");
            Assert.True(play.Session.Quit);
        }
    }

    [Fact]
    public void DailyRewardIsOfferedOnceADayAndCollectPaysAndSaves()
    {
        using (Play play = new Play())
        {
            play.Do("wait 1");
            // The daily reward dialog has not appeared after 1 s but has by 2.5 s.
            Assert.False(play.Shows("dialogDailyReward"));
            play.Do("wait 1.5");
            Assert.Equal("Today", play.Text("day1Name"));
            play.Do("click buttonCollect");
            Assert.False(play.Shows("dialogDailyReward"));
            // The first day pays 300: from 100 up to 400.
            Assert.Equal(400, GameManager.coins);
            Assert.True(play.Logged("analytics Marketing:DailyReward:Day1"));

            play.Restart();
            play.Do("wait 3");
            // On the same day a restart neither offers the reward nor pays it again.
            Assert.False(play.Shows("dialogDailyReward"));
            Assert.Equal(400, GameManager.coins);
            Assert.Equal(1, GameManager.dailyRewardDays);
        }
    }

    [Fact]
    public void SocialPagesOpenAndTheFirstVisitPaysWhenTheRewardDialogCloses()
    {
        using (Play play = new Play())
        {
            play.Do("click buttonFacebook");
            Assert.True(play.Logged("url https://www.facebook.com/examplestudio"));
            Assert.Equal("Reward", play.Text("labelTitle"));
            // The reward is not yet paid while its dialog is open.
            Assert.Equal(100, GameManager.coins);
            play.Do("click dialogInformation/buttonClose");
            // Closing the dialog pays 500: from 100 up to 600.
            Assert.Equal(600, GameManager.coins);

            play.Do("click buttonFacebook");
            // A network already visited shows no reward dialog again.
            Assert.False(play.Shows("dialogInformation"));
            play.Do("click buttonTwitter", "click dialogInformation/buttonClose", "click buttonYoutube", "click dialogInformation/buttonClose", "click buttonGooglePlus", "click dialogInformation/buttonClose");
            // Four networks at 500 each: 100 + 4 × 500 = 2100.
            Assert.Equal(2100, GameManager.coins);
            Assert.True(play.Logged("url https://google.com/+ExampleStudio"));

            play.Do("click buttonInvite");
            Assert.True(play.Shows("dialogInvite"));
            play.Do("click dialogInvite/buttonClose");
            Assert.False(play.Shows("dialogInvite"));
        }
    }

    [Fact]
    public void KnightColourIsShownAndSaved()
    {
        using (Play play = new Play())
        {
            play.Do("click buttonKnight", "click buttonRed");
            Assert.Contains("knight Red", play.Screen);
            play.Restart();
            Assert.Contains("knight Red", play.Screen);
        }
    }

    [Fact]
    public void ArmoryBuysWithCoinsOrDiamondsOffersMixedOrTheShopAndEquips()
    {
        // Level 2 unlocks the wooden axe; its id in NewEquipment marks it as new.
        Action save = () =>
        {
            PlayerPrefs.SetInt("Level", 2);
            PlayerPrefs.SetInt("Experience", 406);
            PlayerPrefs.SetInt("Diamonds", 30);
            PlayerPrefs.SetString("NewEquipment", "AxeWooden;");
        };
        using (Play play = new Play(1, save))
        {
            // Short of coins: the dialog offers all coins plus diamonds for the rest.
            play.Do("click buttonArmory", "click buttonAxe");
            Assert.Equal("Wooden Axe\nRequired level 2", play.Text("windowEquipment/equipmentText"));
            Assert.Equal("Damage", play.Text("text1"));
            Assert.Equal("25", play.Text("value1"));
            // Opening the axe clears its new mark and marks it as checked.
            Assert.False(GameManager.IsEquipmentNew("AxeWooden"));
            Assert.True(GameManager.IsEquipmentChecked("AxeWooden"));
            play.Do("click interactionButton");
            // 100 coins against a 500 price leaves 400 missing.
            Assert.Equal("You need ¤400 more coins for this\npurchase.", play.Text("labelMissingCoins"));
            // Four diamonds cover the 400 missing coins, one per 100, the same rate as the skill
            // upgrade further down.
            Assert.Equal("¤4", play.Text("labelDiamondCost"));
            play.Do("click dialogPurchase/buttonBuy");
            Assert.False(play.Shows("dialogPurchase"));
            // Buying spends all the coins as well as the diamonds: 30 − 4 = 26.
            Assert.Equal(0, GameManager.coins);
            Assert.Equal(26, GameManager.diamonds);
            Assert.Equal("Equip", play.Text("interactionText"));

            // An owned piece is equipped and the preview changes.
            play.Do("click interactionButton");
            Assert.Contains("weapon AxeWooden(Clone)", play.Screen);
            // Clicking again on an owned piece equips it.
            Assert.True(play.Shows("equippedText"));

            // A locked piece costs diamonds: with enough it is bought, short of them the shop opens.
            play.Do("press Horizontal 1");
            Assert.Equal("Reinforced Axe\nUnlocked after level 11", play.Text("windowEquipment/equipmentText"));
            Assert.Equal("¤28", play.Text("equipmentPrice/textPrice"));
            play.Do("click interactionButton");
            // 28 is more than the 26 diamonds held, so the shop opens and nothing is spent.
            Assert.True(play.Shows("dialogShop"));
            Assert.Equal(26, GameManager.diamonds);
            // Goes back, then over to the reinforced sword.
            play.Do("click dialogShop/buttonClose", "click pervEquipmentButton", "click backButton", "click buttonSword", "click nextEquipmentButton");
            Assert.Equal("¤25", play.Text("equipmentPrice/textPrice"));
            play.Do("click interactionButton");
            // 26 − 25 leaves 1 diamond.
            Assert.Equal(1, GameManager.diamonds);
            Assert.True(GameManager.IsEquipmentPurchased("SwordReinforced"));

            play.Restart();
            // The equipped axe and the purchase both survive a restart.
            Assert.Contains("weapon AxeWooden(Clone)", play.Screen);
            Assert.True(GameManager.IsEquipmentPurchased("SwordReinforced"));
        }
    }

    [Fact]
    public void SkillsShowTheirLevelsTryPlaysAPreviewAndUpgradeBuysTheNextLevel()
    {
        // Only the coins are set: 1100, enough for one upgrade.
        using (Play play = new Play(1, () => PlayerPrefs.SetInt("Coins", 1100)))
        {
            play.Do("click buttonKnight");
            Assert.Equal("Reflect", play.Text("buttonSkillReflect/skillName"));
            play.Do("click buttonSkillAttack");
            Assert.Equal("Critical damage: 125/150/175/200/225 percent.", play.Text("labelSkillBonus1"));
            Assert.Equal("¤1,000", play.Text("skillPrice/textPrice"));
            play.Do("click buttonTry");
            Assert.True(play.Logged("sound Attack"));

            play.Do("click buttonUpgrade");
            // The upgrade costs 1000, leaving 100.
            Assert.Equal(100, GameManager.coins);
            Assert.Equal(1, GameManager.skillLevels["SkillAttack"]);
            // The bonus reached at the new level is picked out in the text, and the next price is
            // shown.
            Assert.Equal("Critical damage: ^c0f0f125^cffff/150/175/200/225 percent.", play.Text("labelSkillBonus1"));
            Assert.Equal("StarFull", play.Find<tk2dSprite>("windowSkill/skillLevel/star1").spriteName);
            Assert.Equal("¤2,500", play.Text("skillPrice/textPrice"));

            // Short of coins, the purchase dialog asks for diamonds; short of those, the shop opens.
            play.Do("click buttonUpgrade");
            // 2500 − 100 = 2400 missing, so 24 diamonds.
            Assert.Equal("¤24", play.Text("labelDiamondCost"));
            play.Do("click dialogPurchase/buttonBuy");
            // With no diamonds, Buy opens the shop and the level stays at 1.
            Assert.True(play.Shows("dialogShop"));
            Assert.Equal(1, GameManager.skillLevels["SkillAttack"]);
        }
    }

    [Fact]
    public void GameModesSaveTheDifficultyAndOpenLevelsOrChapters()
    {
        using (Play play = new Play())
        {
            play.Do("click buttonPlay", "pick dropDownMenuDifficulty 2");
            // Index 2 of the drop-down is Hard.
            Assert.Equal(GameDifficulty.Hard, GameManager.gameDifficulty);
            play.Do("click buttonQuests");
            Assert.True(play.Shows("windowLevels"));
            // The quests path sets the Endless mode.
            Assert.Equal(GameMode.Endless, GameManager.gameMode);
            play.Do("click backButton", "click buttonChapters");
            Assert.True(play.Shows("windowChapters"));
            play.Restart();
            // The difficulty picked survives a restart.
            Assert.Equal(GameDifficulty.Hard, GameManager.gameDifficulty);
        }
    }

    [Fact]
    public void LevelsStepPlayTheUnlockedOneAndBuyALockedOneWithDiamonds()
    {
        using (Play play = new Play(1, () => PlayerPrefs.SetInt("Diamonds", 60)))
        {
            play.Do("click buttonPlay", "click buttonQuests", "click nextLevelButton");
            Assert.Equal("Catacombs", play.Text("labelLevel"));
            // Catacombs is locked behind a quest count, or can be bought.
            Assert.Equal("Complete 25 quests to unlock OR", play.Text("labelRequirement"));
            Assert.Equal("¤50", play.Text("levelPrice/textPrice"));
            play.Do("click windowLevels/buttonInteract");
            // 60 − 50 leaves 10 diamonds.
            Assert.Equal(10, GameManager.diamonds);
            // Once bought, the button changes to Play; only a second click loads the level.
            Assert.Equal("Play", play.Text("windowLevels/labelInteraction"));
            play.Do("click windowLevels/buttonInteract");
            Assert.Equal("Catacombs", Engine.SceneName);
            Assert.True(GameManager.IsLevelPurchased("Catacombs"));
        }
    }

    [Fact]
    public void ChaptersPlayTheUnlockedOneAndBuyALockedOne()
    {
        using (Play play = new Play(1, () => PlayerPrefs.SetInt("Diamonds", 10)))
        {
            play.Do("click buttonPlay", "click buttonChapters", "click nextChapterButton");
            Assert.Equal("Town", play.Text("labelChapter"));
            Assert.Equal("¤10", play.Text("chapterPrice/textPrice"));
            play.Do("click nextChapterButton", "click windowChapters/buttonInteract");
            // The chapter after Town costs more than the 10 diamonds held, so the shop opens.
            Assert.True(play.Shows("dialogShop"));
            play.Do("click dialogShop/buttonClose", "click pervChapterButton", "click windowChapters/buttonInteract");
            // Town's price of 10 uses every diamond.
            Assert.Equal(0, GameManager.diamonds);
            play.Do("click windowChapters/buttonInteract");
            Assert.Equal("Chapter01Town", Engine.SceneName);
        }
    }

    [Fact]
    public void ChapterUnlockedByTheStarsOfTheOneBeforeIsPlayable()
    {
        // One saved star in the tutorial unlocks Town without buying it.
        using (Play play = new Play(1, () => PlayerPrefs.SetInt("StarsChapter00Tutorial", 1)))
        {
            play.Do("click buttonPlay", "click buttonChapters", "click nextChapterButton");
            Assert.Equal("Play", play.Text("windowChapters/labelInteraction"));
            play.Do("click windowChapters/buttonInteract");
            Assert.Equal("Chapter01Town", Engine.SceneName);
        }
    }

    [Fact]
    public void OptionsChangeVolumesControlsAndQualityAndResetRestoresTheDefaults()
    {
        using (Play play = new Play())
        {
            // Visiting a social page first raises coins to 600, so a reset can be seen taking them
            // back to 100.
            play.Do("click buttonFacebook", "click dialogInformation/buttonClose", "click buttonOptions");
            Assert.Equal("20", play.Text("textMusic"));
            play.Do("scroll sliderSound 0.5", "scroll sliderMusic 0.756", "toggle touchControlsCheckBox", "pick qualityDropDownMenu 0");
            Assert.Equal("50", play.Text("textSound"));
            // 0.756 shows as 75, so the label drops the fraction rather than rounding.
            Assert.Equal("75", play.Text("textMusic"));
            Assert.Equal(0.5f, SoundManager.Instance.volumeSFX);
            // The check box starts on, so toggling it sets the flag to 0.
            Assert.Equal(0, GameManager.showTouchControls);
            // Quality index 0 also sets the particle quality to Low.
            Assert.Equal(ParticleQuality.Low, GameManager.particleQuality);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            play.Do("click buttonViewControls");
            Assert.True(play.Shows("dialogControls"));
            play.Do("click dialogControls/buttonClose");

            play.Restart();
            Assert.Equal(0.5f, GameManager.soundVolume);
            Assert.Equal(0, GameManager.qualityLevel);
            play.Do("click buttonOptions", "click buttonReset", "click dialogReset/buttonNo");
            // No on the reset dialog keeps the 600 coins.
            Assert.Equal(600, GameManager.coins);
            play.Do("click buttonReset", "click dialogReset/buttonYes");
            Assert.False(play.Shows("dialogReset"));
            // Yes restores the defaults: coins, sound, touch controls, the social reward and the
            // quality.
            Assert.Equal(100, GameManager.coins);
            Assert.Equal("100", play.Text("textSound"));
            Assert.Contains("touchControlsCheckBox=on", play.Screen);
            Assert.Equal(0, GameManager.socialFacebook);
            Assert.Contains("qualityDropDownMenu=High", play.Screen);
            play.Restart();
            // After the reset and a restart, the quality level is 2 with High particles.
            Assert.Equal((2, ParticleQuality.High), (QualitySettings.GetQualityLevel(), GameManager.particleQuality));
        }
    }

    [Fact]
    public void ShopOpensFromTheBuildingShowsThePricesAndBillingAnswersUnpaid()
    {
        using (Play play = new Play())
        {
            // Tapping this screen point opens the shop from the building.
            play.Do("tap 6 1");
            Assert.True(play.Shows("dialogShop"));
            Assert.Equal("¤0", play.Text("dialogShop/diamondsText"));
            Assert.Equal(new[] { "1.49 $", "4.49 $", "7.99 $", "14.99 $", "47.99 $" }, Engine.GuiLabels);
            play.Do("click buttonDiamondPackS");
            Assert.True(play.Logged("billing purchase DiamondPackS"));
            // An unpaid purchase is logged as a failure and adds no diamonds.
            Assert.True(play.Logged("debug Purchase failed: not paid"));
            Assert.Equal(0, GameManager.diamonds);

            // Only the next purchase is answered as paid.
            OpenIAB.PayNextPurchase();
            play.Do("click buttonDiamondPackM");
            Assert.Equal(400, GameManager.diamonds);
            Assert.Equal("¤400", play.Text("dialogShop/diamondsText"));
            // The 4.49 price is reported as 449, in cents, with the currency.
            Assert.True(play.Logged("analytics InAppPurchase:Consumable:DiamondPackM 449 USD"));
        }
    }

    [Fact]
    public void DraggingOrTheHorizontalKeysTurnTheKnightPreview()
    {
        using (Play play = new Play())
        {
            Transform knight = play.Find<Transform>("knightPreview");
            play.Do("drag 0 1 1 1");
            // rotation.y is the y component of a quaternion, not an angle; the assertions only
            // check whether it changed.
            float afterDrag = knight.rotation.y;
            Assert.NotEqual(0f, afterDrag);
            play.Do("drag 3 1 4 1");
            // A drag from 3 to 4 leaves the preview as it was, unlike the drag from 0 to 1.
            Assert.Equal(afterDrag, knight.rotation.y);
            play.Do("press Horizontal 1");
            // The horizontal key turns the preview as well.
            Assert.NotEqual(afterDrag, knight.rotation.y);
        }
    }
}
