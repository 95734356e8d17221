/*
 * Checks combat rules in the Cemetery quest level, using zombies spawned at exact offsets from the
 * knight. It covers damage blocked or reflected by the shield, which zombies a swing reaches,
 * knock-back with its pause of pathfinding, and the payout when a level completes. Each check
 * reads the health, positions or GameManager totals right after one action.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules a quest level rests on: block and reflect, the attack cone, and the rewards
/// of a completed level with its kill streaks.</summary>
public class CombatRuleTests
{
    private static Play EnterCemetery()
    {
        // Seed 3 with no setup action, so the save starts from its defaults.
        Play play = new Play(3);
        play.Do("click buttonPlay", "click buttonQuests", "click windowLevels/buttonInteract");
        return play;
    }

    private static Enemy ZombieAt(Vector3 position)
    {
        SpawnManager.SpawnZombie(position, Vector2.zero);
        // First throws InvalidOperationException if no enemy lies within 0.01 of the spawn point.
        return GameObject.FindGameObjectsWithTag("Enemy").Select(g => g.GetComponent<Enemy>()).First(e => (e.transform.position - position).magnitude < 0.01f);
    }

    [Fact]
    public void ABlockTakesTheShieldsShareAndAReflectHitsTheAttacker()
    {
        using (EnterCemetery())
        {
            KnightController knight = Fighting.Knight;
            Shield shield = knight.GetComponentInChildren<Shield>();
            Enemy zombie = ZombieAt(knight.transform.position + new Vector3(0, 0, 5));

            shield.blockChance = 0f;
            knight.ApplyDamage(100, zombie);
            // An unblocked 100 leaves exactly 1000, which the next assertion uses as its base.
            Assert.Equal(1000f, knight.currentHealth, 3);

            shield.blockChance = 1f;
            knight.ApplyDamage(100, zombie);
            // A sure block lets through only 100 × (1 − blockPercentage), and the attacking zombie
            // is not hurt.
            Assert.Equal(1000f - 100 * (1 - shield.blockPercentage), knight.currentHealth, 3);
            Assert.Equal(zombie.maxHealth, zombie.currentHealth);

            knight.reflectSkill.Activate();
            knight.reflectSkill.bonus2 = 1f;
            knight.ApplyDamage(100, zombie);
            // The reflected share, 100 × bonus1 × reflectFactor, comes off the attacker's health.
            Assert.Equal(zombie.maxHealth - 100 * knight.reflectSkill.bonus1 * shield.reflectFactor, zombie.currentHealth, 3);
        }
    }

    [Fact]
    public void AnAttackHitsOnlyTheZombiesInFrontWithinTheWeaponsRange()
    {
        using (Play play = EnterCemetery())
        {
            Vector3 at = Fighting.Knight.transform.position;
            // The front zombie stands about 1.12 away, ahead and to the side. The one behind is 1
            // back and the far one 4 ahead; those two must stay at full health.
            Enemy front = ZombieAt(at + new Vector3(0.5f, 0, 1));
            Enemy behind = ZombieAt(at + new Vector3(0, 0, -1));
            Enemy far = ZombieAt(at + new Vector3(0, 0, 4));
            play.Do("press Skill1");
            // 15 × 1.01 is the damage expected from one swing.
            Assert.Equal(front.maxHealth - 15 * 1.01f, front.currentHealth, 3);
            Assert.Equal(behind.maxHealth, behind.currentHealth);
            Assert.Equal(far.maxHealth, far.currentHealth);
        }
    }

    [Fact]
    public void AnImpactKnocksASurvivingZombieBackAndItsAgentWaitsForTheTween()
    {
        using (Play play = EnterCemetery())
        {
            Vector3 at = Fighting.Knight.transform.position;
            Enemy zombie = ZombieAt(at + new Vector3(0, 0, 2));
            play.Do("wait 1");
            Vector3 from = zombie.transform.position;
            zombie.ApplyImpact(at, 4, 0.01f);
            play.Do("wait 0.3");
            // Within 0.3 s the zombie is pushed more than 0.2 farther from the impact point.
            Assert.True((zombie.transform.position - at).magnitude > (from - at).magnitude + 0.2f);
            // During the push the navigation agent is off, and 0.3 s later it is back on.
            Assert.False(zombie.GetComponent<NavMeshAgent>().enabled);
            play.Do("wait 0.3");
            Assert.True(zombie.GetComponent<NavMeshAgent>().enabled);
        }
    }

    [Fact]
    public void ACompletedLevelPaysTheDoneQuestsAndEveryKillOfItsStreaks()
    {
        using (Play play = EnterCemetery())
        {
            int coins = GameManager.coins, experience = GameManager.experience;
            // Streaks of 3 and 5 make 8 streak kills to be paid.
            GameManager.killStreaks.Add(3);
            GameManager.killStreaks.Add(5);
            GameManager.secondaryQuest2.AddObjective(GameManager.secondaryQuest2.requiredObjectives);
            // The secondary quest is finished first, then the primary quest, which ends the level.
            GameManager.primaryQuest.AddObjective(GameManager.primaryQuest.requiredObjectives);
            play.Do("wait 0.1");

            // For example: starting coins + primary reward + secondary reward + 8 ×
            // KillStreakCoinReward.
            Assert.Equal(coins + GameManager.primaryQuest.coinReward + GameManager.secondaryQuest2.coinReward + 8 * GameConfig.KillStreakCoinReward, GameManager.coins);
            Assert.Equal(experience + GameManager.primaryQuest.experienceReward + GameManager.secondaryQuest2.experienceReward + 8 * GameConfig.KillStreakExperienceReward, GameManager.experience);
            // Two completed quests give two diamonds and fill the second star but not the third.
            Assert.Equal(2, GameManager.diamonds);
            Assert.Equal(2, GameManager.completedQuests);
            Assert.Equal("StarFull", play.Find<tk2dSprite>("star2Sprite").spriteName);
            Assert.NotEqual("StarFull", play.Find<tk2dSprite>("star3Sprite").spriteName);
            Assert.True(play.Logged("analytics Gameplay:QuestCompleted:KilledEnemies 8"));
        }
    }
}
