/*
 * Defines a quest: its type and priority, progress counters, rewards and an icon name, plus
 * display text built from per-type format tables. GenerateRandom picks a template from the primary
 * or secondary pool in GameConfig and calls Clone on it. Clone rolls a fresh target for the type
 * and derives the coin and experience rewards from that target. During play the caller feeds
 * progress through AddObjective, reads GetStatus for display and checks IsCompleted. Reset zeroes
 * progress without touching the target or the rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Quest : IComparable<Quest>  {
	/// <summary>
	/// Description templates keyed by type, where {0} receives requiredObjectives; a type missing
	/// here makes GetDescription throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<QuestType, string> descriptions = new Dictionary<QuestType, string>() {
		{QuestType.KillZombies, "Eliminate {0} zombies"},
		{QuestType.Survive, "Survive for {0} seconds"},
		{QuestType.CollectMinerals, "Collect {0} minerals"},
		{QuestType.CollectCoins, "Collect {0} coins"},
		{QuestType.DestroyCrystals, "Destroy {0} crystals"},
		{QuestType.Capture, "Capture {0} objectives"},
		{QuestType.Find, "Find {0} hidden objects"},
		{QuestType.Consumable, "Use {0} consumable"},
		{QuestType.Hero, "Survive with more than {0}% health"},
	};
	
	/// <summary>
	/// Status templates take {0} as completed and {1} as required; the Hero entry puts the target
	/// first, so 95 of 90 reads as more than 90% health (95%).
	/// </summary>
	private static Dictionary<QuestType, string> statuses = new Dictionary<QuestType, string>() {
		{QuestType.KillZombies, "{0}/{1} zombies eliminated"},
		{QuestType.Survive, "{0}/{1} seconds survived"},
		{QuestType.CollectMinerals, "{0}/{1} minerals collected"},
		{QuestType.CollectCoins, "{0}/{1} coins collected"},
		{QuestType.DestroyCrystals, "{0}/{1} crystals destroyed"},
		{QuestType.Capture, "{0}/{1} objectives captured"},
		{QuestType.Find, "{0}/{1} hidden objects found"},
		{QuestType.Consumable, "{0}/{1} consumables used"},
		{QuestType.Hero, "Survive with more than {1}% health ({0}%)"},
	};
	
	public QuestType type;
	public QuestPriority priority;
	
	public int completedObjectives;
	public int requiredObjectives;
	public int diamondReward;
	public int coinReward;
	public int coinModifier;
	public int experienceReward;
	public int experienceModifier;
	public string spriteName;
	
	public string GetDescription() {
		return string.Format(descriptions[type], requiredObjectives);
	}	
	
	public string GetStatus() {
		return string.Format(statuses[type], completedObjectives, requiredObjectives);
	}
	
	public void Reset() {
		completedObjectives = 0;
	}
	
	/// <summary>
	/// Adds without clamping, so progress can pass requiredObjectives; IsCompleted uses &gt;=, so
	/// overshoot still counts as done.
	/// </summary>
	public void AddObjective(int value) {
		completedObjectives += value;
	}
	
	public bool IsTypeOf(QuestType type) {
		return this.type == type;	
	}
	
	public bool IsCompleted() {
		return completedObjectives >= requiredObjectives;	
	}
	
	public bool IsPrimary() {
		return priority == QuestPriority.Primary;
	}
		
	/// <summary>
	/// Modifiers scale from the clone's freshly rolled requiredObjectives, so rewards track the
	/// rolled target.
	/// </summary>
	public Quest Clone() {
		// Only type and priority come from the template; the target, modifiers and sprite are set
		// per type below. Unity's integer Random.Range excludes its upper bound, so KillZombies
		// rolls 30 to 60 in steps of 10, Survive 90 to 150, CollectMinerals 12, 16 or 20, and
		// CollectCoins 10, 15 or 20.
		Quest clone = new Quest();
		
		clone.type = type;
		clone.priority = priority;
		clone.completedObjectives = 0;
		
		switch (type) {
		case QuestType.KillZombies:
			clone.requiredObjectives = UnityEngine.Random.Range(3, 7) * 10;
			clone.experienceModifier = Mathf.RoundToInt(clone.requiredObjectives * 0.75f);
			clone.coinModifier = clone.requiredObjectives;
			clone.spriteName = "Skull";
			break;
		case QuestType.Survive:
			clone.requiredObjectives = UnityEngine.Random.Range(9, 16) * 10;
			clone.experienceModifier = Mathf.RoundToInt(clone.requiredObjectives * 0.25f);
			// Example: a 120-second target gives 120 * 0.3333 = 39.996, rounded to 40 coins, and
			// 120 * 0.25 = 30 experience.
			clone.coinModifier = Mathf.RoundToInt(clone.requiredObjectives * 0.3333f);
			clone.spriteName = "Hourglass";
			break;
		case QuestType.CollectMinerals:
			clone.requiredObjectives = UnityEngine.Random.Range(3, 6) * 4;
			clone.experienceModifier = Mathf.RoundToInt(clone.requiredObjectives * 1.5f);
			clone.coinModifier = Mathf.RoundToInt(clone.requiredObjectives * 2);
			clone.spriteName = "Mineral";
			break;
		case QuestType.CollectCoins:
			clone.requiredObjectives = UnityEngine.Random.Range(2, 5) * 5;
			clone.experienceModifier = Mathf.RoundToInt(clone.requiredObjectives * 1.5f);
			clone.coinModifier = Mathf.RoundToInt(clone.requiredObjectives * 2);
			clone.spriteName = string.Empty;
			break;
		case QuestType.DestroyCrystals:
			clone.requiredObjectives = 3;
			clone.experienceModifier = 0;
			clone.coinModifier = clone.requiredObjectives * 3;
			clone.spriteName = "Crystal";
			break;
		case QuestType.Capture:
			clone.requiredObjectives = 3;
			clone.experienceModifier = 0;
			clone.coinModifier = 0;
			clone.spriteName = string.Empty;
			break;
		case QuestType.Find:
			clone.requiredObjectives = 5;
			clone.experienceModifier = 0;
			clone.coinModifier = 0;
			clone.spriteName = string.Empty;
			break;
		case QuestType.Consumable:
			clone.requiredObjectives = 1;
			clone.experienceModifier = 0;
			clone.coinModifier = 0;
			clone.spriteName = string.Empty;
			break;
		case QuestType.Hero:
			clone.requiredObjectives = 90;
			clone.experienceModifier = 0;
			clone.coinModifier = 0;
			clone.spriteName = string.Empty;
			break;
		};
		
		// Example: a KillZombies clone needing 40 gets coinReward QuestCoinReward + 40 and
		// experienceReward QuestExperienceReward + 30 (40 * 0.75); the diamond reward is flat for
		// every type.
		clone.diamondReward = GameConfig.QuestDiamondReward;
		clone.coinReward = GameConfig.QuestCoinReward + clone.coinModifier;
		clone.experienceReward = GameConfig.QuestExperienceReward + clone.experienceModifier;
		
		return clone;
	}

	/// <summary>
	/// Compares by type only: the same type gives 0, while a different type or null gives 1, so
	/// this instance never orders before another.
	/// </summary>
	public int CompareTo(Quest other) {
		if (other == null) {
			return 1;
		}
		
		if (this.type == other.type) {
			return 0;
		} else {
			return 1;
		}
	}
	
	/// <summary>
	/// Returns a fresh clone of a random pool entry, so the pool templates themselves are not
	/// changed. Any priority other than Primary or Secondary returns null, and an empty pool makes
	/// the index lookup throw.
	/// </summary>
	public static Quest GenerateRandom(QuestPriority questPriority) {
		Quest question = null;
		
		if (questPriority == QuestPriority.Primary) {
			int index = UnityEngine.Random.Range(0, GameConfig.PrimaryQuestPool.Length);
			question = GameConfig.PrimaryQuestPool[index].Clone();
		} else if (questPriority == QuestPriority.Secondary) {
			int index = UnityEngine.Random.Range(0, GameConfig.SecondaryQuestPool.Length);
			question = GameConfig.SecondaryQuestPool[index].Clone();
		}
		
		return question;
	}
}
