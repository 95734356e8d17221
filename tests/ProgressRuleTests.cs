/*
 * Checks the game's progress rules by calling GameManager, Quest, Skill, GameHelper, Currency and
 * IAPManager directly rather than through typed commands. Each case opens a fresh Play, which
 * starts a Session on its own temporary progress file and deletes that file on dispose.
 * Persistence is checked by saving, then calling Restart, which builds a new Session from the same
 * file. GameManager state is static and shared between cases, so parallel test runs are turned off
 * for the assembly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules under the jobs: saved progress, experience, quests, daily rewards, skills,
/// formatting and in-app purchases.</summary>
public class ProgressRuleTests
{
    [Fact]
    public void ProgressSurvivesARestartAndResetBringsBackTheDefaults()
    {
        using (Play play = new Play())
        {
            // The later check for 150 shows that a fresh game starts with 100 coins.
            GameManager.AddCoins(50);
            GameManager.SetSkillLevel("SkillLeap", 3);
            GameManager.SetChapterStars("Chapter01Town", 2);
            GameManager.PurchaseLevel("Catacombs");
            // Save has to come before Restart, because the new Session reads only what reached the
            // progress file.
            GameManager.Save();
            play.Restart();
            Assert.Equal(150, GameManager.coins);
            Assert.Equal(3, GameManager.skillLevels["SkillLeap"]);
            Assert.Equal(2, GameManager.chapterStars["Chapter01Town"]);
            Assert.True(GameManager.IsLevelPurchased("Catacombs"));
            // Setting a player's skill level must not change the default table it was copied from.
            Assert.Equal(0, GameConfig.DefaultSkillLevels["SkillLeap"]);

            // Reset followed by Restart shows that the defaults come back from the saved file, not
            // only in memory.
            GameManager.Reset();
            play.Restart();
            Assert.Equal(GameConfig.DefaultCoins, GameManager.coins);
            Assert.Equal(0, GameManager.skillLevels["SkillLeap"]);
            Assert.Equal(0, GameManager.chapterStars["Chapter01Town"]);
            Assert.False(GameManager.IsLevelPurchased("Catacombs"));
            Assert.Equal(new[] { "SwordWooden", "BucklerWooden" }, GameManager.purchasedEquipment);
        }
    }

    [Fact]
    public void ExperienceRaisesLevelsMarksUnlockedEquipmentNewAndGivesTheProgress()
    {
        using (new Play())
        {
            // 405 is one point short of the 406 that leaves level 1, so progress reads 405/406.
            GameManager.AddExperience(405);
            Assert.Equal(1, GameManager.level);
            Assert.Equal(405f / 406f, GameManager.GetLevelProgress(), 5);

            // Reaching exactly 406 leaves zero progress toward level 3 and marks the level-2
            // unlock as new.
            GameManager.AddExperience(1);
            Assert.Equal(2, GameManager.level);
            Assert.Equal(0f, GameManager.GetLevelProgress());
            Assert.True(GameManager.IsEquipmentNew("AxeWooden"));

            // Several levels at once; level 3 unlocks nothing, level 4 the Club.
            GameManager.AddExperience(1254 - 406 + 100);
            // The total is now 1254 plus 100, so the knight is at level 4 with 100 of the 456
            // points needed for level 5.
            Assert.Equal(4, GameManager.level);
            // Earlier unlocks stay in the new list, in the order they were gained.
            Assert.Equal(new[] { "AxeWooden", "ClubWooden" }, GameManager.newEquipment);
            Assert.Equal(100f / 456f, GameManager.GetLevelProgress(), 5);

            // Far more experience than needed stops at the top level, where progress reads as
            // full.
            GameManager.AddExperience(10000000);
            Assert.Equal(GameConfig.MaxCharacterLevel, GameManager.level);
            Assert.Equal(1f, GameManager.GetLevelProgress());
        }
    }

    [Fact]
    public void StartGivesThreeQuestsOfDifferentTypesWhoseRewardsFollowTheRolledCounts()
    {
        using (new Play())
        {
            // Forty seeds give many different rolls, so the distinct-type check does not rest on
            // one draw.
            for (int seed = 0; seed < 40; seed++)
            {
                UnityEngine.Random.seed = seed;
                GameManager.Start();
                Quest[] quests = { GameManager.primaryQuest, GameManager.secondaryQuest1, GameManager.secondaryQuest2 };
                Assert.Equal(3, quests.Select(q => q.type).Distinct().Count());
                Assert.True(GameManager.primaryQuest.IsPrimary());
                Assert.False(GameManager.secondaryQuest1.IsPrimary());
            }

            foreach (Quest template in GameConfig.SecondaryQuestPool)
            {
                Quest quest = template.Clone();
                int n = quest.requiredObjectives;
                // Both tables are indexed by quest type; for example, with n = 4, type 1 adds
                // RoundToInt(1.3332) = 1 coin and 1 experience, while type 4 adds 12 coins and no
                // experience.
                int[] coins = { n, Mathf.RoundToInt(n * 0.3333f), 2 * n, 2 * n, 3 * n };
                int[] experience = { Mathf.RoundToInt(n * 0.75f), Mathf.RoundToInt(n * 0.25f), Mathf.RoundToInt(n * 1.5f), Mathf.RoundToInt(n * 1.5f), 0 };
                Assert.Equal(GameConfig.QuestCoinReward + coins[(int)quest.type], quest.coinReward);
                Assert.Equal(GameConfig.QuestExperienceReward + experience[(int)quest.type], quest.experienceReward);
            }

            QuestType primary = GameManager.primaryQuest.type;
            // Progress and a kill streak are added so that Restart can be seen to clear them while
            // keeping the primary quest's type.
            GameManager.primaryQuest.AddObjective(2);
            GameManager.killStreaks.Add(3);
            GameManager.Restart();
            Assert.Equal(primary, GameManager.primaryQuest.type);
            Assert.Equal(0, GameManager.primaryQuest.completedObjectives);
            Assert.Empty(GameManager.killStreaks);
            Assert.Equal(-1f, GameManager.lastKillTime);
        }
    }

    /// <summary>
    /// Rows: claimed yesterday after day 2 offers day 3; claimed yesterday after day 5 wraps to day
    /// 1; two days ago restarts at day 1; day 5 pays 10 diamonds instead of coins.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 3, false)]
    [InlineData(1, 5, 1, false)]
    [InlineData(2, 3, 1, false)]
    [InlineData(1, 4, 5, true)]
    public void TheDailyRewardStreakGoesOnTheNextDayAndStartsAgainAfterAMissedOne(int daysAgo, int savedDays, int offeredDay, bool diamonds)
    {
        Action save = () =>
        {
            // Going back one more minute puts the saved time a full number of days in the past.
            PlayerPrefs.SetString("DailyRewardDate", DateTime.UtcNow.AddDays(-daysAgo).AddMinutes(-1).ToString());
            PlayerPrefs.SetInt("DailyRewardDays", savedDays);
        };
        using (Play play = new Play(1, save))
        {
            // The wait lets the daily reward screen appear before its labels are read.
            play.Do("wait 2.5");
            Assert.Equal("Today", play.Text("day" + offeredDay + "Name"));
            play.Do("click buttonCollect");
            Assert.Equal(offeredDay, GameManager.dailyRewardDays);
            Assert.Equal(diamonds ? 10 : 0, GameManager.diamonds);
            Assert.Equal(diamonds ? 100 : 100 + GameConfig.DailyRewards[offeredDay - 1], GameManager.coins);
        }
    }

    [Fact]
    public void ASkillIsActiveForItsDurationThenCoolsDownThenIsReady()
    {
        using (new Play())
        {
            // The skill is driven by hand: each run advances the engine by 0.5 s and then updates
            // the skill.
            Skill reflect = Engine.SceneObjects().Select(g => g.GetComponent<Skill>()).First(s => s != null && s.uniqueId == "SkillReflect");
            reflect.Initialize();
            reflect.Activate();
            Action run = () => { Engine.Step(0.5f); reflect.Update(); };
            // Traced: active at 3 s, cooling down at 3.5 s, showing 10 s left and 0.05 at 4 s,
            // still cooling at 13.5 s, and ready at 14 s.
            for (int i = 0; i < 6; i++) run();
            Assert.True(reflect.IsActive());
            run();
            Assert.True(reflect.IsOnCooldown());
            run();
            Assert.Equal(10, reflect.GetCooldownInSeconds());
            Assert.Equal(0.05f, reflect.GetCooldownPercentage(), 3);
            for (int i = 0; i < 19; i++) run();
            Assert.True(reflect.IsOnCooldown());
            run();
            Assert.True(reflect.IsReady());
        }
    }

    [Fact]
    public void TimesPricesAndUIScalesAreFormatted()
    {
        // 3725 s is 62 min 5 s; minutes are not folded into hours.
        Assert.Equal("62:05", GameHelper.FormatTime(3725));
        Assert.Equal("00:09", GameHelper.FormatTime(9));
        // Scale is not monotonic in width: 480 gives 0.5, 1280 gives 0.9, and wider screens get
        // less.
        Assert.Equal(0.5f, GameHelper.CalculateUIScaleForScreenWidth(480));
        Assert.Equal(0.9f, GameHelper.CalculateUIScaleForScreenWidth(1280));
        Assert.Equal(0.8f, GameHelper.CalculateUIScaleForScreenWidth(1920));
        Assert.Equal(0.7f, GameHelper.CalculateUIScaleForScreenWidth(2560));
        Assert.Equal("¤12,345", Currency.FormatValue(12345));
        // At 100 coins per diamond, 150 coins (1.5 diamonds) give 2, so the half is rounded up,
        // not dropped.
        Assert.Equal(2, Currency.ConvertCoinsToDiamonds(150));
        Assert.Equal(300, Currency.ConvertDiamondsToCoins(3));
    }

    [Fact]
    public void AGrantedPackIsSavedAndARevokedOneNeverLeavesLessThanNothing()
    {
        using (Play play = new Play())
        {
            // The S pack grants 100 diamonds; after 40 are spent, revoking it stops at 0 instead
            // of going to -40.
            IAPManager.GrantConsumable(GameConfig.DiamondPackSId);
            Assert.Equal(100, GameManager.diamonds);
            GameManager.AddDiamonds(-40);
            IAPManager.RevokeConsumable(GameConfig.DiamondPackSId);
            Assert.Equal(0, GameManager.diamonds);
            GameManager.AddDiamonds(500);
            // 500 less the M pack leaves 100, so M is worth 400; the restart shows that the result
            // was saved.
            IAPManager.RevokeConsumable(GameConfig.DiamondPackMId);
            Assert.Equal(100, GameManager.diamonds);
            play.Restart();
            Assert.Equal(100, GameManager.diamonds);
        }
    }
}
