/*
 * Holds the game's fixed tuning data as static fields. This covers starting values for a new
 * player's saved state, the chapter, level and quest tables, per-level character, enemy, trap and
 * crystal numbers, skill costs and bonuses, the equipment unlock list, rewards, and the diamond
 * packs offered for sale. Other classes read these values; for example, Skill.Initialize reads
 * SkillCosts and both skill bonus tables at its stored level. DefaultSkillLevels is not readonly,
 * and the contents of every array, list and dictionary here remain writable even where the field
 * is readonly.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameConfig
{
    //Initial values
    public static readonly int DefaultCoins = 100;
	/// <summary>
	/// A new player starts with 100 coins, no diamonds, level 1 and no experience.
	/// </summary>
	public static readonly int DefaultDiamonds = 0;
	public static readonly int DefaultLevel = 1;
	public static readonly int DefaultExperience = 0;
    /// <summary>
    /// The default weapon and shield are given as a separate type and level, matching the type and
    /// level pair that Weapon.IsEquipped and Shield.IsEquiped compare against GameManager.
    /// </summary>
    public static readonly EquipmentType DefaultWeaponType = EquipmentType.Sword;
    public static readonly EquipmentLevel DefaultWeaponLevel = EquipmentLevel.Wooden;
    public static readonly EquipmentType DefaultShieldType = EquipmentType.Buckler;
    public static readonly EquipmentLevel DefaultShieldLevel = EquipmentLevel.Wooden;
	public static readonly KnightColor DefaultKnightColor = KnightColor.Blue;
	/// <summary>
	/// Built from enum names as type name plus level name, each followed by a semicolon, which
	/// gives "SwordWooden;BucklerWooden;". This matches the id format of UnlockableEquipmentIds
	/// entries such as "AxeWooden", and the two items are the default weapon and shield above.
	/// </summary>
	public static readonly string DefaultPurchasedEquipment = EquipmentType.Sword.ToString() + EquipmentLevel.Wooden.ToString() + ";" + EquipmentType.Buckler.ToString() + EquipmentLevel.Wooden.ToString() + ";";
    /// <summary>
    /// Uses the same semicolon-terminated list format. The single starting entry names the first
    /// entry of Levels, and the chapter default names the first entry of Chapters, which has no
    /// required chapter.
    /// </summary>
    public static readonly string DefaultPurchasedLevels = "Cemetery;";
    public static readonly string DefaultPurchasedChapters = "Chapter00Tutorial;";
	/// <summary>
	/// New and checked equipment lists start empty, with no entries in the semicolon list format.
	/// </summary>
	public static readonly string DefaultNewEquipment = string.Empty;
	public static readonly string DefaultCheckedEquipment = string.Empty;
    public static readonly float DefaultSoundVolume = 1;
    public static readonly float DefaultMusicVolume = 0.2f;
    /// <summary>
    /// Kept as ints rather than bools; both start at 1.
    /// </summary>
    public static readonly int DefaultShowTouchControls = 1;
	public static readonly int DefaultShowRatingDialog = 1;
    /// <summary>
    /// Every skill starts at level 0. The same four ids key SkillBonuses1 and SkillBonuses2, so
    /// level 0 selects the first entry of each bonus array and SkillCosts[0], which is 1000 coins
    /// for the first upgrade.
    /// </summary>
    public static Dictionary<string, int> DefaultSkillLevels = new Dictionary<string, int>
    { 
        { "SkillAttack", 0 }, 
        { "SkillReflect", 0 }, 
        { "SkillLeap", 0 }, 
        { "SkillWhirlwind", 0 } 
    };
    /// <summary>
    /// Each social counter or flag starts at 0.
    /// </summary>
    public static readonly int DefaultSocialFriendInvite = 0;
    public static readonly int DefaultSocialFacebook = 0;
    public static readonly int DefaultSocialTwitter = 0;
    public static readonly int DefaultSocialYoutube = 0;
    public static readonly int DefaultSocialGooglePlus = 0;
    /// <summary>
    /// The daily reward date starts empty and the streak at 0 days.
    /// </summary>
    public static readonly string DefaultDailyRewardDate = string.Empty;
    public static readonly int DefaultDailyRewardDays = 0;
    public static readonly int DefaultCompletedQuests = 0;
    public static readonly int DefaultGameDifficulty = 2;

    //Data
    public static readonly Chapter[] Chapters = {
	                                                new Chapter { uniqueId = "Chapter00Tutorial", name = "Tutorial", requiredChapterId = string.Empty }, 
	                                                new Chapter { uniqueId = "Chapter01Town", name = "Town", requiredChapterId = "Chapter00Tutorial", requiredStars = 1, coinCost = 1000, terrainType = TerrainType.Gravel },
	                                                new Chapter { uniqueId = "Chapter02Island", name = "Island", requiredChapterId = "Chapter01Town", requiredStars = 1, coinCost = 2000 }
                                   };
    /// <summary>
    /// Unlisted fields keep the Level class defaults. Cemetery sets only its name and gravel
    /// terrain and is the default purchased level, while Catacombs needs 25 completed quests and
    /// 5000 coins. In Chapters above, each chapter names the one before it in requiredChapterId,
    /// forming the chain Tutorial, Town, Island.
    /// </summary>
    public static readonly Level[] Levels = {
	                                                new Level { name = "Cemetery", terrainType = TerrainType.Gravel },
	                                                new Level { name = "Catacombs", requiredQuests = 25, coinCost = 5000 }
                                   };
    /// <summary>
    /// The first entry is a bare new Quest(), so it takes the Quest class's default type and
    /// priority. The other entries override only the type.
    /// </summary>
    public static readonly Quest[] PrimaryQuestPool = { 
                                                    new Quest(), 
	                                                new Quest { type = QuestType.Survive }, 
                                                    new Quest { type = QuestType.CollectMinerals }, 
													new Quest { type = QuestType.DestroyCrystals },
                                                };
	/// <summary>
	/// Covers the same quest types as the primary pool plus CollectCoins, with every entry
	/// explicitly set to Secondary priority.
	/// </summary>
	public static readonly Quest[] SecondaryQuestPool = { 
                                                    new Quest { priority = QuestPriority.Secondary }, 
	                                                new Quest { type = QuestType.Survive, priority = QuestPriority.Secondary }, 
                                                    new Quest { type = QuestType.CollectMinerals, priority = QuestPriority.Secondary }, 
                                                    new Quest { type = QuestType.CollectCoins, priority = QuestPriority.Secondary },
                                                    new Quest { type = QuestType.DestroyCrystals, priority = QuestPriority.Secondary }, 
                                                };

    //Character definition
    public static readonly int MaxCharacterLevel = 100;
    /// <summary>
    /// Holds 101 entries, indexes 0 to 100, which is MaxCharacterLevel plus one. Entry 0 is 0, and
    /// each later entry is the experience step for that index; the trailing comments mark every
    /// tenth entry.
    /// </summary>
    public static readonly int[] LevelRequirements = { 0, 406, 416, 432, 456, 488, 530, 581, 643, 716, //10 level
                                                    801, 899, 1009, 1133, 1271, 1424, 1592, 1775, 1974, 2189, //20 level
                                                    2421, 2670, 2937, 3222, 3525, 3847, 4188, 4549, 4929, 5330, //30 level
                                                    5751, 6193, 6656, 7141, 7647, 8176, 8727, 9301, 9899, 10519,//40 level
                                                    11164, 11832, 12525, 13242, 13984, 14751, 15544, 16363, 17207, 18078, //50 level
                                                    18975, 19899, 20850, 21828, 22834, 23868, 24929, 26019, 27138, 28285, //60 level
                                                    29462, 30668, 31903, 33168, 34463, 35788, 37144, 38530, 39948, 41396, //70 level
	                                                42876, 44388, 45931, 47506, 49114, 50754, 52427, 54132, 55871, 57643, //80 level
                                                    59449, 61288, 63162, 65069, 67011, 68988, 70999, 73045, 75127, 77243, //90 level
                                                    79396, 81584, 83808, 86068, 88365, 90698, 93068, 95475, 97919, 100400, 102919 };
    /// <summary>
    /// Running totals of LevelRequirements: each entry equals the previous total plus
    /// LevelRequirements at the same index. For example, index 3 is 406 + 416 + 432 = 1254, and the
    /// last entry is 2946952 + 102919 = 3049871. Changing any step above means recomputing every
    /// later total here, or the two tables disagree.
    /// </summary>
    public static readonly int[] LevelRequirementsTotal = { 0, 406, 822, 1254, 1710, 2198, 2728, 3309, 3952, 4668, //10 level
                                                    5469, 6368, 7377, 8510, 9781, 11205, 12797, 14572, 16546, 18735, //20 level
                                                    21156, 23826, 26763, 29985, 33510, 37357, 41545, 46094, 51023, 56353, //30 level
                                                    62104, 68297, 74953, 82094, 89741, 97917, 106644, 115945, 125844, 136363, //40 level
                                                    147527, 159359, 171884, 185126, 199110, 213861, 229405, 245768, 262975, 281053, //50 level
                                                    300028, 319927, 340777, 362605, 385439, 409307, 434236, 460255, 487393, 515678, //60 level
                                                    545140, 575808, 607711, 640879, 675342, 711130, 748274, 786804, 826752, 868148, //70 level
	                                                911024, 955412, 1001343, 1048849, 1097963, 1148717, 1201144, 1255276, 1311147, 1368790, //80 level
                                                    1428239, 1489527, 1552689, 1617758, 1684769, 1753757, 1824756, 1897801, 1972928, 2050171, //90 level
                                                    2129567, 2211151, 2294959, 2381027, 2469392, 2560090, 2653158, 2748633, 2846552, 2946952, 3049871 };
    /// <summary>
    /// Per its comment, the base value applies at level 1, and the paired Increment field is the
    /// step size that goes with it.
    /// </summary>
    public static readonly float CharacterHealthBase = 1000f; //Initial for level 1
    public static readonly float CharacterHealthIncrement = 100;
	public static readonly float CharacterAttackModifierBase = 1f; //Initial modifier for level 1
    /// <summary>
    /// A step of 0.01 on an attack modifier whose level 1 value is 1.
    /// </summary>
    public static readonly float CharacterAttackModifierIncrement = 0.01f;

    //Enemy definition
    public static readonly float ZombieHealthBase = 100f;
    public static readonly float ZombieHealthIncrement = 20f;
    public static readonly float ZombieAttackDamageBase = 10f;
    public static readonly float ZombieAttackDamageIncrement = 1f;
    /// <summary>
    /// The attack interval is given as a range with bases from 1.5 to 2.5 seconds.
    /// </summary>
    public static readonly float ZombieMinAttackIntervalBase = 1.5f;
    public static readonly float ZombieMaxAttackIntervalBase = 2.5f;
    public static readonly float ZombieAttackIntervalDecrement = 0.005f;

    //Trap definition
    public static readonly float TrapDamageBase = 50f;
    public static readonly float TrapDamageIncrement = 10f;

    //Crystal definition
    public static readonly float CrystalHealthBase = 500f;
    public static readonly float CrystalHealthIncrement = 50f;

    //Skills definition
    public static readonly int MaxSkillLevel = 5;
    /// <summary>
    /// Indexed by current skill level in Skill.Initialize, so the six entries cover levels 0 to 5.
    /// For example, a level 2 skill costs 5000 coins to upgrade. The final 0 is the cost shown at
    /// MaxSkillLevel 5, where Skill.IsPurchased already returns true.
    /// </summary>
    public static readonly int[] SkillCosts = { 1000, 2500, 5000, 10000, 25000, 0 };
    /// <summary>
    /// Skill.Initialize reads this table as SkillBonuses1[uniqueId][level], so each array needs six
    /// entries for levels 0 to 5. A level above 5 throws IndexOutOfRangeException, and an id not
    /// listed here throws KeyNotFoundException. For example, SkillAttack at level 3 gives 1.75.
    /// SkillLeap's values fall from 1 to 0.5 as the level rises, while the others grow.
    /// </summary>
    public static readonly Dictionary<string, float[]> SkillBonuses1 = new Dictionary<string, float[]>
    {
        //1x
	    { "SkillAttack", new[] { 1f, 1.25f, 1.5f, 1.75f, 2f, 2.25f} },

        //0.5x
        { "SkillReflect", new[] { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f } },

        //1s
        { "SkillLeap", new[] { 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f } },

	    //1x
        { "SkillWhirlwind", new[] { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f } }
    };
    /// <summary>
    /// Read as Skill.bonus2 in the same way as SkillBonuses1, with the same four keys and six
    /// entries each. For example, SkillWhirlwind gives 2 at level 0 and 3 at level 5, and SkillLeap
    /// gives exactly its level number.
    /// </summary>
    public static readonly Dictionary<string, float[]> SkillBonuses2 = new Dictionary<string, float[]>
    {
        //0%
        { "SkillAttack", new[] { 0f, 0.05f, 0.1f, 0.15f, 0.20f, 0.25f} },

        //50%
        { "SkillReflect", new[] { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f } },

        { "SkillLeap", new[] { 0f, 1f, 2f, 3f, 4f, 5f } },

        { "SkillWhirlwind", new[] { 2f, 2.2f, 2.4f, 2.6f, 2.8f, 3f } }
    };

    //Equipment definition
    public static readonly string[] UnlockableEquipmentIds = {
                                                              string.Empty, 
                                                              "AxeWooden",
                                                              string.Empty,
		                                                      "ClubWooden",
		                                                      "DoubleAxeWooden",
				                                              "SquareShieldWooden",
		                                                      "HammerWooden",
		                                                      "MaceAxeWooden",
		                                                      "KiteShieldWooden",
		                                                      "SwordReinforced",
		                                                      "AxeReinforced",
		                                                      "BucklerReinforced",
		                                                      "ClubReinforced",
		                                                      "DoubleAxeReinforced",
				                                              "SquareShieldReinforced",
		                                                      "HammerReinforced",
		                                                      "MaceAxeReinforced",
		                                                      "KiteShieldReinforced",
		                                                      "SwordIron",
		                                                      "AxeIron",
		                                                      "BucklerIron",
		                                                      "ClubIron",
		                                                      "DoubleAxeIron",
				                                              "SquareShieldIron",
		                                                      "HammerIron",
		                                                      "MaceAxeIron",
		                                                      "KiteShieldIron",
		                                                      "SwordSteel",
		                                                      "AxeSteel",
		                                                      "BucklerSteel",
		                                                      "ClubSteel",
		                                                      "DoubleAxeSteel",
				                                              "SquareShieldSteel",
		                                                      "HammerSteel",
		                                                      "MaceAxeSteel",
		                                                      "KiteShieldSteel",
		                                                      "SwordSilver",
		                                                      "AxeSilver",
		                                                      "BucklerSilver",
		                                                      "ClubSilver",
		                                                      "DoubleAxeSilver",
				                                              "SquareShieldSilver",
		                                                      "HammerSilver",
		                                                      "MaceAxeSilver",
		                                                      "KiteShieldSilver"
	                                                        };

    //Rewards
    public static readonly int KillStreakCoinReward = 2;
    /// <summary>
    /// A kill streak pays 2 coins and 1 experience point per award, compared with 2 experience for
    /// an enemy, 25 for a crystal and 1 for a mineral.
    /// </summary>
    public static readonly int KillStreakExperienceReward = 1;
	public static readonly int EnemyExperienceReward = 2;
	public static readonly int CrystalExperienceReward = 25;
	public static readonly int MineralExperienceReward = 1;
	/// <summary>
	/// Each completed quest pays 1 diamond, 150 coins and 100 experience.
	/// </summary>
	public static readonly int QuestDiamondReward = 1;
	public static readonly int QuestCoinReward = 150;
	public static readonly int QuestExperienceReward = 100;
	/// <summary>
	/// A social action pays 500 coins.
	/// </summary>
	public static readonly int SocialCoinReward = 500;

    //Daily rewards (Daily streak)
    public static readonly int DailyRewardPeriod = 5;
	/// <summary>
	/// Has five entries, the same count as DailyRewardPeriod, so it holds one value for each day of
	/// the period.
	/// </summary>
	public static readonly int[] DailyRewards = { 300, 600, 900, 1800, 10 };

    //Diamonds
	public static readonly int CurrencyExchangeRate = 100;

    //Consumables
    public static readonly string DiamondPackSId = "DiamondPackS";
    /// <summary>
    /// These five ids are the shared keys of the four consumable dictionaries below. Adding a pack
    /// means adding an entry with the same id to each of them.
    /// </summary>
    public static readonly string DiamondPackMId = "DiamondPackM";
    public static readonly string DiamondPackLId = "DiamondPackL";
    public static readonly string DiamondPackXLId = "DiamondPackXL";
    public static readonly string DiamondPackXXLId = "DiamondPackXXL";
    /// <summary>
    /// Maps each pack id to the diamonds it grants, from 100 for the small pack to 6500 for the
    /// largest.
    /// </summary>
    public static readonly Dictionary<string, Currency> ConsumableRewards = new Dictionary<string, Currency>
    {
        { DiamondPackSId, new Currency { type = CurrencyType.Diamond, value = 100 } },
        { DiamondPackMId, new Currency { type = CurrencyType.Diamond, value = 400 } },
        { DiamondPackLId, new Currency { type = CurrencyType.Diamond, value = 900 } },
        { DiamondPackXLId, new Currency { type = CurrencyType.Diamond, value = 1900 } },
        { DiamondPackXXLId, new Currency { type = CurrencyType.Diamond, value = 6500 } }
    };
    /// <summary>
    /// Prices are stored as whole hundredths. For example, 149 matches the formatted string "1.49
    /// $" for the small pack below, so the two tables must be edited together.
    /// </summary>
    public static readonly Dictionary<string, int> ConsumablePrices = new Dictionary<string, int>
    {
        { DiamondPackSId, 149 },
        { DiamondPackMId, 449 },
        { DiamondPackLId, 799 },
        { DiamondPackXLId, 1499 },
        { DiamondPackXXLId, 4799 }
    };

    /// <summary>
    /// User-facing names for the five packs, keyed by the same ids.
    /// </summary>
    public static readonly Dictionary<string, string> ConsumableDisplayNames = new Dictionary<string, string>
    {
        { DiamondPackSId, "Small Diamond Pack" },
        { DiamondPackMId, "Medium Diamond Pack" },
        { DiamondPackLId, "Large Diamond Pack" },
        { DiamondPackXLId, "Huge Diamond Pack" },
        { DiamondPackXXLId, "Mega Diamond Pack" }
    };

    /// <summary>
    /// Ready-made price strings that mirror ConsumablePrices divided by 100.
    /// </summary>
    public static readonly Dictionary<string, string> ConsumableFormattedPrices = new Dictionary<string, string>
    {
        { DiamondPackSId, "1.49 $" },
        { DiamondPackMId, "4.49 $" },
        { DiamondPackLId, "7.99 $" },
        { DiamondPackXLId, "14.99 $" },
        { DiamondPackXXLId, "47.99 $" }
    };

    //In-game tooltips
    public static readonly List<string> Tips = new List<string> { 
                                                    "Tip: You can upgrade your equipments in the Armory menu.",
                                                    "Tip: You can upgrade your skills in the Knight menu.",
                                                    "Tip: Upgrade your Attack skill to increase your critical hit chance.",
                                                    "Tip: Reflect damages attacking enemies for a short period of time.",
                                                    "Tip: Your Reflect skill has a chance to reflect incoming damage.",
                                                    "Tip: Upgrade your Reflect skill to increase reflected damage.",
                                                    "Tip: Use Whirlwind if the zombies try to overwhelm you.",
                                                    "Tip: Upgrade your Whirlwind skill to increase it's damage and radius",
                                                    "Tip: Closer enemies take more damage from Whirlwind.",
                                                    "Tip: Leap can be used both for offense and defense.",
                                                    "Tip: Use your Leap skill to slow enemies on impact.",
                                                    "Tip: Upgrade your Leap skill to improve it's slow amount and duration.",
                                                    "Tip: You can change your graphics settings in the Options menu.",
                                                    "Tip: Use traps at the right moment to eliminate your enemies.",
                                                    "Tip: Complete the requested number of quest to unlock a new level.",
                                                    "Tip: Use a healthpack to restore your health in a critical situation.",
                                                    "Tip: Don't forget to upgrade your skills and equipments before battles.",
                                                    "Tip: You gain extra health and attack damage on each level.",
                                                    "Tip: Complete secondary quests for additional rewards."
                                            };
}
