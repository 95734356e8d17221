/*
 * Drives the Cemetery quest level the way a player would. One run covers fighting, pickups,
 * skills, healing, traps, terrain and a teleport. A second run covers quests, the rating dialog,
 * restart, failure and saving. Both start from EnterCemetery with a seed and a save setup, and
 * assert on the static state of GameManager, on objects found by tag or name, and on logged
 * sounds. The steps depend on each other: positions, cooldowns and quest counts carry over from
 * one block to the next.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14 and 15: a quest level from Play on the levels window.</summary>
public class LevelJobTests
{
    /// <summary>The best weapon and shield, and a few diamonds.</summary>
    private static readonly Action Armed = () =>
    {
        // Five diamonds give the heal below something to spend, so the count can be seen to drop
        // to 4.
        Play.Armed();
        PlayerPrefs.SetInt("Diamonds", 5);
    };

    private static Play EnterCemetery(int seed, Action save)
    {
        // The seed chooses what the level rolls; the setup action writes the save before start.
        Play play = new Play(seed, save);
        play.Do("click buttonPlay", "click buttonQuests", "click windowLevels/buttonInteract");
        Assert.Equal("Cemetery", Engine.SceneName);
        return play;
    }

    [Fact]
    public void TheKnightFightsTheZombiesWithItsSkillsAndTheLevelAroundIt()
    {
        using (Play play = EnterCemetery(1, Armed))
        {
            KnightController knight = Fighting.Knight;
            // Screen is a text snapshot of the view; the armed setup shows its weapon here.
            Assert.Contains("weapon MaceAxeSilver(Clone)", play.Screen);

            // Zombies come to the knight and hit it; a swing at one in front kills it.
            play.Do("wait 15");
            // After 15 s of standing still, zombies have reached the knight and hurt it.
            Assert.True(knight.currentHealth < knight.maxHealth);
            Assert.True(play.Logged("sound ZombieAttack"));
            // Experience above zero is the first sign that a zombie was killed.
            Assert.True(play.FightUntil(() => GameManager.experience > 0, 20));
            Assert.True(play.Logged("sound ZombieDie"));
            Assert.True(GameManager.currentKillStreak > 0);
            // The kill streak label shows the same number as the counter.
            Assert.Equal(GameManager.currentKillStreak.ToString(), play.Text("killStreakText"));

            // A coin dropped and a mineral for its quest are collected by walking over them.
            Assert.True(play.FightUntil(() => GameManager.coins > 100 || GameObject.FindGameObjectWithTag("Coin") != null, 60));
            GameObject coin = GameObject.FindGameObjectWithTag("Coin");
            // A null here means fighting already walked over the coin.
            if (coin != null)
            {
                play.WalkTo(coin.transform.position, 0.2f);
            }
            // Exactly one coin, worth GameManager.level, on top of the default 100.
            Assert.Equal(100 + GameManager.level, GameManager.coins);
            Quest minerals = GameManager.GetQuestForType(QuestType.CollectMinerals);
            int collected = minerals.completedObjectives;
            play.WalkTo(GameObject.FindGameObjectWithTag("Mineral").transform.position, 0.2f);
            // Walking onto a mineral adds to its quest's completed objectives.
            Assert.True(minerals.completedObjectives > collected);

            // Reflect, leap and whirlwind, each then on its cooldown.
            play.Do("wait 4", "press Skill2");
            Assert.True(play.Logged("sound Defend"));
            play.Do("wait 3");
            // Three seconds later the skill still shows its cooldown overlay.
            Assert.True(play.Shows("buttonSkill2/cooldown"));
            play.Do("press Skill3", "wait 1");
            Assert.True(play.Logged("sound Leap"));
            Assert.True(play.Logged("sound Impact"));
            play.Do("press Skill4");
            Assert.True(play.Logged("sound Whirlwind"));

            // Below 40 % health a diamond heals.
            knight.currentHealth = knight.maxHealth * 0.3f;
            play.Do("wait 0.1");
            play.Do("click consumable");
            Assert.Equal(knight.maxHealth, knight.currentHealth);
            // The heal spent one diamond: 5 down to 4.
            Assert.Equal(4, GameManager.diamonds);

            // Traps, a terrain zone and a teleport.
            play.WalkTo(new Vector3(10, 0, -4), 0.3f);
            Assert.True(play.Logged("sound TrapActivator"));
            play.WalkTo(new Vector3(-10, 0, -4), 0.3f);
            Assert.Equal(TerrainType.Water, knight.currentTerrain);
            Assert.True(play.Logged("sound StepGravel") && play.Logged("sound StepWater"));
            play.WalkTo(new Vector3(-4, 0, -4), 0.3f);
            Assert.Equal(TerrainType.Gravel, knight.currentTerrain);
            play.WalkTo(new Vector3(0, 0, -10), 0.3f);
            // Holding the vertical axis back for half a second on the teleport pad sends the
            // knight beyond z 10.
            play.Do("hold Vertical -1", "wait 0.5", "release Vertical");
            Assert.True(play.Logged("sound Teleport"));
            Assert.True(knight.transform.position.z > 10);
        }
    }

    [Fact]
    public void QuestsCompleteWithRewardsFailOnDeathAndTheDialogsAskFirst()
    {
        // Seed 2 rolls a crystal quest as the primary one.
        using (Play play = EnterCemetery(2, Armed))
        {
            play.Do("wait 3");
            // By 3 s the primary quest text has appeared.
            Assert.Equal("Destroy 3 crystals", play.Text("questTextPrimary"));
            play.Do("click buttonPause");
            Assert.Equal("0/3 crystals destroyed", play.Text("windowPaused/questTextPrimary"));
            play.Do("click buttonResume");

            // Fills the first secondary quest completely, without playing it.
            GameManager.secondaryQuest1.AddObjective(GameManager.secondaryQuest1.requiredObjectives);
            int coins = GameManager.coins;
            // A trap tripped on the way is still cooling down when the next quest starts.
            TrapActivator trap = play.Find<TrapActivator>("trapActivator");
            // A 60 s cooldown cannot run out before the next quest starts.
            trap.cooldownDuration = 60;
            play.WalkTo(new Vector3(10, 0, -4), 0.3f);
            // ToList gets every Crystal component before the loop starts destroying their objects.
            foreach (Crystal crystal in GameObject.FindGameObjectsWithTag("Crystal").Select(g => g.GetComponent<Crystal>()).ToList())
            {
                // The walk stops within 1.2, close enough to hit the crystal.
                play.WalkTo(crystal.transform.position, 1.2f);
                Assert.True(play.FightUntilDestroyed(crystal, 30));
            }
            play.Do("wait 1");
            Assert.True(play.Shows("windowCompleted"));
            Assert.Equal("StarFull", play.Find<tk2dSprite>("star2Sprite").spriteName);
            // Two quests: the secondary filled above and the primary from the crystals.
            Assert.Equal(2, GameManager.completedQuests);
            // The coins label shows exactly what the level paid.
            Assert.Equal((GameManager.coins - coins).ToString(), play.Text("receivedCoinsLabel"));
            Assert.True(GameManager.coins - coins >= GameManager.primaryQuest.coinReward);

            // The rating dialog: Later keeps it for next time.
            Assert.True(play.Shows("messageDialogRating"));
            play.Do("click buttonLater");
            Assert.False(play.Shows("messageDialogRating"));
            Assert.Equal(1, GameManager.showRatingDialog);

            Assert.False(trap.IsReady());
            play.Do("click buttonNextQuest");
            // Starting the next quest makes the tripped trap ready again.
            Assert.True(trap.IsReady());
            Assert.True(play.Shows("windowPlaying"));
            Assert.Equal(GameState.Playing, GameManager.gameState);
            // Only the primary quest is done this time, so the count reaches 3 and the second star
            // stays empty.
            GameManager.primaryQuest.AddObjective(GameManager.primaryQuest.requiredObjectives);
            play.Do("wait 1", "click buttonNoThanks");
            // No Thanks clears the flag that Later had left set to 1.
            Assert.Equal(0, GameManager.showRatingDialog);
            Assert.Equal(3, GameManager.completedQuests);
            Assert.Equal("StarEmpty", play.Find<tk2dSprite>("star2Sprite").spriteName);

            // Restart and menu ask first.
            play.Do("click windowCompleted/buttonMenu", "click messageDialogMenu/buttonNo");
            // Answering No on the menu dialog keeps the level loaded.
            Assert.Equal("Cemetery", Engine.SceneName);
            play.Do("click windowCompleted/buttonRestart", "click messageDialogRestart/buttonYes");
            Assert.True(play.Shows("windowPlaying"));
            // A confirmed restart resets the primary quest's progress.
            Assert.Equal(0, GameManager.primaryQuest.completedObjectives);

            // Standing still, the knight dies and the level fails.
            GameManager.gameState = GameState.Playing;
            Fighting.Knight.currentHealth = 1;
            play.Do("wait 30");
            Assert.True(play.Shows("windowFailed"));
            Assert.Equal(GameState.Failed, GameManager.gameState);
            play.Do("click windowFailed/buttonMenu", "click messageDialogMenu/buttonYes");
            Assert.Equal("Menu", Engine.SceneName);

            play.Restart();
            // After leaving and restarting, the saved quest count is still 3.
            Assert.Equal(3, GameManager.completedQuests);
        }
    }
}
