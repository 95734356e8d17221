/*
 * Checks single chapter rules in the tutorial chapter: an area entered too early, scaling by
 * difficulty, and a group of objectives. Each test starts the game with a difficulty already
 * saved, so it never uses the drop-down. It then moves the knight or sets objective state
 * directly, and reads the objects it finds in the scene.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules a chapter rests on: objectives of each kind, spawn zones and rooms, and
/// the difficulty scaling them and the rewards.</summary>
public class ChapterRuleTests
{
    /// <summary>
    /// Writes the difficulty index into the saved preferences before start, then goes straight from
    /// Play to Chapters to the first chapter.
    /// </summary>
    private static Play EnterTutorial(int difficulty)
    {
        Play play = new Play(1, () =>
        {
            Play.Armed();
            PlayerPrefs.SetInt("GameDifficulty", difficulty);
        });
        play.Do("click buttonPlay", "click buttonChapters", "click windowChapters/buttonInteract");
        return play;
    }

    [Fact]
    public void AnAreaEnteredBeforeItsObjectiveIsActiveCountsOnlyOnTheNextEntry()
    {
        using (Play play = EnterTutorial(2))
        {
            ObjectiveArea gate = play.Find<ObjectiveArea>("objectiveGate");
            // The knight stands inside the gate area before the first objective is done, so the
            // gate is not yet active.
            play.WalkTo(new Vector3(0, 0, 7.5f), 0.3f);
            play.Do("click buttonSkill1", "wait 0.1");
            Assert.True(gate.IsActive());
            Assert.False(gate.IsCompleted());
            // Leaving to z 3 and walking back in is a fresh entry, and only that entry counts.
            play.WalkTo(new Vector3(0, 0, 3), 0.3f);
            play.WalkTo(new Vector3(0, 0, 7.5f), 0.3f);
            Assert.True(gate.IsCompleted());
        }
    }

    [Fact]
    public void DifficultyScalesTheSpawnsTheTimeToSurviveAndTheRewards()
    {
        using (Play play = EnterTutorial(3))
        {
            SpawnZoneCount crypt = play.Find<SpawnZoneCount>("cryptZone");
            ObjectiveTime survive = play.Find<ObjectiveTime>("objectiveSurvive");
            play.Do("click buttonSkill1");
            play.WalkTo(new Vector3(0, 0, 16), 0.5f);
            // At difficulty 3 the crypt's spawn interval is at most 0.7 of 3 s; 1e-4 allows for
            // float rounding.
            Assert.True(crypt.spawnIntervalMax <= 3f * 0.7f + 1e-4f);
            play.Do("wait 12");
            // After 12 s the zone has spawned all six of its zombies and counts as completed, even
            // with zombies still alive. The crypt objective, by contrast, waits for the room to
            // clear.
            Assert.Equal(6, crypt.spawnedZombies);
            Assert.True(crypt.IsCompleted());
            Assert.True(SpawnManager.GetActiveZombies() > 0);
            Assert.False(play.Find<ObjectiveTrigger>("objectiveCrypt").IsCompleted());

            Assert.True(play.FightUntil(() => survive.IsActive(), 60));
            // At this difficulty the horde must be survived for 30 s; on Easy it is 10 s.
            Assert.Equal(30, survive.secondsMax);

            int coins = GameManager.coins;
            // Setting the flag directly runs the completion path; 0.1 s is enough for it.
            GameManager.chapterCompleted = true;
            play.Do("wait 0.1");
            Assert.Equal(3, GameManager.diamonds);
            // Coins are checked only as a lower bound, three quest rewards, because kills made
            // along the way also pay.
            Assert.True(GameManager.coins - coins >= 3 * GameConfig.QuestCoinReward);
            Assert.Equal(3, GameManager.chapterStars["Chapter00Tutorial"]);
        }
    }

    [Fact]
    public void AGroupCompletesOnlyWhenEachOfItsObjectivesIs()
    {
        using (Play play = EnterTutorial(1))
        {
            ObjectiveGroup towers = play.Find<ObjectiveGroup>("objectiveTowers");
            // Setting the public trigger field finishes a sub-objective without walking to the
            // tower.
            play.Find<ObjectiveTrigger>("objectiveEastTower").trigger = true;
            Assert.False(towers.IsCompleted());
            Assert.Contains("- ^c0f0fCOMPLETED^cffff East tower", towers.GetDescription());
            play.Find<ObjectiveTrigger>("objectiveWestTower").trigger = true;
            Assert.True(towers.IsCompleted());
        }
    }
}
