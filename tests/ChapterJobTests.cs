/*
 * Plays one chapter from the main menu to its end, then through a second chapter's restart and
 * failure, and back to the menu. It picks difficulty index 0 and follows the objective label
 * through each step. It checks progress against the static fields of GameManager, the scene name,
 * the UI, and the lines Play has logged. The test depends on the order of these steps: each
 * objective only appears after the one before it is finished. It ends with a restart, so it can
 * check that the stars earned were saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 16: a chapter from Play on the chapters window, its objectives in order.</summary>
public class ChapterJobTests
{
    /// <summary>
    /// Reads the objective label's current text, which the assertions compare exactly, markup codes
    /// included.
    /// </summary>
    private static string Objective(Play play) { return play.Text("objectiveText"); }

    [Fact]
    public void TheObjectivesRunInOrderAndTheLastCompletesTheChapter()
    {
        // The setup action Play.Armed is passed as a method group and runs before the game starts.
        using (Play play = new Play(1, Play.Armed))
        {
            // Picks difficulty index 0, which the analytics check further down confirms is Easy.
            play.Do("click buttonPlay", "pick dropDownMenuDifficulty 0", "click buttonChapters", "click windowChapters/buttonInteract");
            Assert.Equal("Chapter00Tutorial", Engine.SceneName);
            // At the start, the first objective shows and the highlight over the attack button is
            // on.
            Assert.Equal("Attack: press the attack button", Objective(play));
            Assert.True(play.Find<Transform>("uiHighlight").gameObject.activeSelf);

            // One attack finishes the first objective; the short wait lets the label change.
            play.Do("click buttonSkill1", "wait 0.1");
            Assert.Equal("Reach the gate", Objective(play));

            // Reaching the gate plays the camera's cutscene, then play goes on.
            play.WalkTo(new Vector3(0, 0, 8), 0.5f, () => GameManager.gameState == GameState.Cutscene);
            // The predicate stops the walk as soon as the cutscene starts, so the knight stops at
            // the gate.
            Assert.Equal(GameState.Cutscene, GameManager.gameState);
            play.Do("wait 1.5");
            // The scene is still a cutscene at 1.5 s and back to Playing by 2.5 s, so the cutscene
            // lasts between those two times.
            Assert.Equal(GameState.Cutscene, GameManager.gameState);
            play.Do("wait 1");
            Assert.Equal(GameState.Playing, GameManager.gameState);
            play.Do("wait 0.1");
            Assert.Equal("Clear the crypt", Objective(play));

            // The crypt's zone spawns two zombies on Easy; the room clears once they are dead.
            play.WalkTo(new Vector3(0, 0, 16), 0.5f);
            // FightUntil returns false if the condition is not met within the limit of 40, and
            // Assert.True then fails the test.
            Assert.True(play.FightUntil(() => Objective(play).StartsWith("Survive the horde"), 40));
            // The survive objective is read the moment it starts, so its timer still shows its
            // full time.
            Assert.Equal("Survive the horde: ^c0f0f00:10^cffff", Objective(play));

            play.WalkTo(new Vector3(0, 0, 24), 0.5f);
            Assert.True(play.FightUntil(() => Objective(play).StartsWith("Clear both towers"), 40));
            Assert.True(play.Find<SpawnZoneTrigger>("hordeZone").IsCompleted());
            Assert.True(play.Find<ObjectiveTrigger>("objectiveEastTower").IsActive());

            play.WalkTo(new Vector3(8, 0, 32), 0.5f);
            // With only the east tower done, the group's text marks that line completed while the
            // group itself goes on.
            Assert.True(play.FightUntil(() => Objective(play).Contains("COMPLETED^cffff East tower"), 40));
            play.WalkTo(new Vector3(-8, 0, 32), 0.5f);
            // The west tower is the last objective, so finishing it completes the chapter and
            // opens the completed window.
            Assert.True(play.FightUntil(() => play.Shows("windowCompleted"), 40));

            // Rewards by difficulty, the stars saved, and the rating dialog's Rate.
            Assert.Equal(GameState.Completed, GameManager.gameState);
            // On Easy the chapter pays one diamond and saves one star; the rule tests expect three
            // of each at difficulty 3.
            Assert.Equal(1, GameManager.diamonds);
            Assert.Equal(1, GameManager.chapterStars["Chapter00Tutorial"]);
            Assert.True(play.Logged("analytics Chapter:Difficulty:Easy"));
            // Kill streaks closed by the playing window are paid: experience from them and the kills.
            int streakKills = GameManager.killStreaks.Sum(), kills = play.Session.Log.Count(line => line == "sound ZombieDie");
            Assert.True(streakKills > 0 && play.Logged("analytics Gameplay:QuestCompleted:KilledEnemies " + streakKills));
            // For example, with 4 kills whose streaks add up to 4, the label reads 100 +
            // 4·EnemyExperienceReward + 4·KillStreakExperienceReward, followed by "xp".
            Assert.Equal(100 + kills * GameConfig.EnemyExperienceReward + streakKills * GameConfig.KillStreakExperienceReward + "xp", play.Text("gainedExperienceLabel"));
            int coins = GameManager.coins;
            play.Do("click buttonRate");
            Assert.Contains(play.Session.Log, line => line.StartsWith("url market://details?id="));
            // Rate opens the store page and pays 500 coins.
            Assert.Equal(coins + 500, GameManager.coins);

            // The next chapter, then restart, death and the menu.
            play.Do("click buttonNextChapter");
            Assert.Equal("Chapter01Town", Engine.SceneName);
            // A restart from pause must be confirmed; it reloads the same chapter back at its
            // first objective.
            play.Do("click buttonPause", "click windowPaused/buttonRestart", "click messageDialogRestart/buttonYes");
            Assert.Equal("Chapter01Town", Engine.SceneName);
            Assert.Equal("Attack: press the attack button", Objective(play));
            // Setting health to zero is enough to fail the chapter within 0.1 s.
            Fighting.Knight.currentHealth = 0;
            play.Do("wait 0.1");
            Assert.True(play.Shows("windowFailed"));
            // Restarted from the failed window, the chapter plays again.
            play.Do("click windowFailed/buttonRestart", "click messageDialogRestart/buttonYes", "click buttonSkill1", "wait 0.1");
            Assert.Equal("Reach the gate", Objective(play));
            play.Do("click buttonPause");
            Assert.True(play.Shows("windowPaused"));
            // Health is set to zero while paused, but the failed window is only opened after
            // Resume and a wait.
            Fighting.Knight.currentHealth = 0;
            play.Do("click windowPaused/buttonResume", "wait 0.1", "click windowFailed/buttonMenu", "click messageDialogMenu/buttonYes");
            Assert.Equal("Menu", Engine.SceneName);

            play.Restart();
            // The star saved earlier survives a restart, and the later failures did not lower it.
            Assert.Equal(1, GameManager.chapterStars["Chapter00Tutorial"]);
        }
    }
}
