/*
 * Holds the player's saved progress and settings as static fields, plus the state of the run in
 * progress. LoadAll reads every saved field from PlayerPrefs, falling back to GameConfig defaults.
 * Save writes them all back through the Set methods and ends with PlayerPrefs.Save. Each Set and
 * Purchase method changes its field and its PlayerPrefs key together, while AddCoins, AddDiamonds,
 * AddExperience and IncreaseCompletedQuests change only fields until Save. Start draws new quests
 * and snapshots the currencies; Restart reuses the quests already drawn, so Start or NextQuest
 * must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The saved progress, kept in PlayerPrefs with the GameConfig defaults, and the state of the
/// session being played.
/// </summary>
public static class GameManager
{
    //Saved progress
    public static int coins;
    public static int diamonds;
    public static int level;
    public static int experience;
    public static int completedQuests;
    public static EquipmentType weaponType;
    public static EquipmentLevel weaponLevel;
    public static EquipmentType shieldType;
    public static EquipmentLevel shieldLevel;
    public static KnightColor knightColor;
    /// <summary>
    /// The purchase and equipment lists are each stored under one PlayerPrefs string, with every id
    /// followed by a semicolon.
    /// </summary>
    public static List<string> purchasedEquipment;
    public static List<string> purchasedLevels;
    public static List<string> purchasedChapters;
    public static List<string> newEquipment;
    public static List<string> checkedEquipment;
    /// <summary>
    /// Keys are skill ids, used directly as PlayerPrefs keys. LoadAll fills only the ids found in
    /// GameConfig.DefaultSkillLevels.
    /// </summary>
    public static Dictionary<string, int> skillLevels;
    /// <summary>
    /// One entry per GameConfig chapter, saved under "Stars" plus the chapter id, and 0 when never
    /// saved.
    /// </summary>
    public static Dictionary<string, int> chapterStars;
    public static float soundVolume;
    public static float musicVolume;
    public static int showTouchControls;
    public static int showRatingDialog;
    public static int socialFacebook;
    public static int socialTwitter;
    public static int socialYoutube;
    public static int socialGooglePlus;
    public static string dailyRewardDate;
    public static int dailyRewardDays;
    public static GameDifficulty gameDifficulty;
    public static int qualityLevel;
    /// <summary>
    /// When nothing is saved, this defaults to the loaded quality level cast to ParticleQuality.
    /// </summary>
    public static ParticleQuality particleQuality;

    //Session
    public static GameState gameState;
    public static GameMode gameMode;
    public static LevelConfig levelConfig;
    public static Quest primaryQuest;
    public static Quest secondaryQuest1;
    public static Quest secondaryQuest2;
    /// <summary>
    /// Cleared together with currentKillStreak, lastKillTime and enemyKilled by ClearKillStreak.
    /// </summary>
    public static List<int> killStreaks = new List<int>();
    public static int currentKillStreak;
    /// <summary>
    /// -1 is the value before any kill is recorded, and ClearKillStreak restores it.
    /// </summary>
    public static float lastKillTime = -1f;
    public static float allowedTimeBetweenKills = 3f;
    public static bool enemyKilled;
    public static bool chapterCompleted;
    /// <summary>
    /// The coins, diamonds and experience at the last Start or Restart, taken by TakeSnapshots.
    /// </summary>
    public static int prevCoins;
    public static int prevDiamonds;
    public static int prevExperience;

    //Load and save
    //The engine's level at the start, before the saved one is applied: the default, also after a reset
    private static readonly int startQualityLevel = QualitySettings.GetQualityLevel();

    public static void LoadAll()
    {
        coins = PlayerPrefs.GetInt("Coins", GameConfig.DefaultCoins);
        diamonds = PlayerPrefs.GetInt("Diamonds", GameConfig.DefaultDiamonds);
        level = PlayerPrefs.GetInt("Level", GameConfig.DefaultLevel);
        experience = PlayerPrefs.GetInt("Experience", GameConfig.DefaultExperience);
        completedQuests = PlayerPrefs.GetInt("CompletedQuests", GameConfig.DefaultCompletedQuests);
        weaponType = (EquipmentType)PlayerPrefs.GetInt("WeaponType", (int)GameConfig.DefaultWeaponType);
        weaponLevel = (EquipmentLevel)PlayerPrefs.GetInt("WeaponLevel", (int)GameConfig.DefaultWeaponLevel);
        shieldType = (EquipmentType)PlayerPrefs.GetInt("ShieldType", (int)GameConfig.DefaultShieldType);
        shieldLevel = (EquipmentLevel)PlayerPrefs.GetInt("ShieldLevel", (int)GameConfig.DefaultShieldLevel);
        knightColor = (KnightColor)PlayerPrefs.GetInt("KnightColor", (int)GameConfig.DefaultKnightColor);
        purchasedEquipment = ToList(PlayerPrefs.GetString("PurchasedEquipment", GameConfig.DefaultPurchasedEquipment));
        purchasedLevels = ToList(PlayerPrefs.GetString("PurchasedLevels", GameConfig.DefaultPurchasedLevels));
        purchasedChapters = ToList(PlayerPrefs.GetString("PurchasedChapters", GameConfig.DefaultPurchasedChapters));
        newEquipment = ToList(PlayerPrefs.GetString("NewEquipment", GameConfig.DefaultNewEquipment));
        checkedEquipment = ToList(PlayerPrefs.GetString("CheckedEquipment", GameConfig.DefaultCheckedEquipment));
        // Each default skill id is read under its own key, with its default level as the fallback.
        skillLevels = GameConfig.DefaultSkillLevels.ToDictionary(skill => skill.Key, skill => PlayerPrefs.GetInt(skill.Key, skill.Value));
        // The dictionary keys come from the chapter list, not from what was saved.
        chapterStars = GameConfig.Chapters.ToDictionary(chapter => chapter.uniqueId, chapter => PlayerPrefs.GetInt("Stars" + chapter.uniqueId, 0));
        soundVolume = PlayerPrefs.GetFloat("SoundVolume", GameConfig.DefaultSoundVolume);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", GameConfig.DefaultMusicVolume);
        showTouchControls = PlayerPrefs.GetInt("ShowTouchControls", GameConfig.DefaultShowTouchControls);
        showRatingDialog = PlayerPrefs.GetInt("ShowRatingDialog", GameConfig.DefaultShowRatingDialog);
        socialFacebook = PlayerPrefs.GetInt("SocialFacebook", GameConfig.DefaultSocialFacebook);
        socialTwitter = PlayerPrefs.GetInt("SocialTwitter", GameConfig.DefaultSocialTwitter);
        socialYoutube = PlayerPrefs.GetInt("SocialYoutube", GameConfig.DefaultSocialYoutube);
        socialGooglePlus = PlayerPrefs.GetInt("SocialGooglePlus", GameConfig.DefaultSocialGooglePlus);
        dailyRewardDate = PlayerPrefs.GetString("DailyRewardDate", GameConfig.DefaultDailyRewardDate);
        dailyRewardDays = PlayerPrefs.GetInt("DailyRewardDays", GameConfig.DefaultDailyRewardDays);
        gameDifficulty = (GameDifficulty)PlayerPrefs.GetInt("GameDifficulty", GameConfig.DefaultGameDifficulty);
        // The fallback is the engine's level captured at class start, not a GameConfig value.
        qualityLevel = PlayerPrefs.GetInt("QualityLevel", startQualityLevel);
        // Must follow the quality line, because the particle fallback is the qualityLevel just
        // loaded.
        particleQuality = (ParticleQuality)PlayerPrefs.GetInt("ParticleQuality", qualityLevel);
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.SetInt("Diamonds", diamonds);
        PlayerPrefs.SetInt("Level", level);
        PlayerPrefs.SetInt("Experience", experience);
        PlayerPrefs.SetInt("CompletedQuests", completedQuests);
        // The Set helpers write both field and key; passing in the current field values leaves the
        // fields as they are and writes the keys.
        SetWeapon(weaponType, weaponLevel);
        SetShield(shieldType, shieldLevel);
        SetKnightColor(knightColor);
        PlayerPrefs.SetString("PurchasedEquipment", ToIds(purchasedEquipment));
        PlayerPrefs.SetString("PurchasedLevels", ToIds(purchasedLevels));
        PlayerPrefs.SetString("PurchasedChapters", ToIds(purchasedChapters));
        PlayerPrefs.SetString("NewEquipment", ToIds(newEquipment));
        PlayerPrefs.SetString("CheckedEquipment", ToIds(checkedEquipment));
        // Iterates over a copy, because SetSkillLevel writes into this same dictionary; the
        // chapter loop below does the same.
        foreach (var skill in skillLevels.ToList())
        {
            SetSkillLevel(skill.Key, skill.Value);
        }
        foreach (var stars in chapterStars.ToList())
        {
            SetChapterStars(stars.Key, stars.Value);
        }
        SetSoundVolume(soundVolume);
        SetMusicVolume(musicVolume);
        SetTouchControls(showTouchControls);
        SetRatingDialog(showRatingDialog);
        SetSocialFacebook(socialFacebook);
        SetSocialTwitter(socialTwitter);
        SetSocialYoutube(socialYoutube);
        SetSocialGooglePlus(socialGooglePlus);
        SetDailyRewardDate(dailyRewardDate);
        SetDailyRewardDays(dailyRewardDays);
        SetGameDifficulty((int)gameDifficulty);
        SetQualityLevel(qualityLevel);
        SetParticleQuality((int)particleQuality);
        // Only Save ends with PlayerPrefs.Save; the single Set and Purchase calls just set keys.
        PlayerPrefs.Save();
    }

    //Back to the defaults, saved
    public static void Reset()
    {
        // With every key gone, LoadAll takes each default, and Save writes those defaults back as
        // saved values.
        PlayerPrefs.DeleteAll();
        LoadAll();
        Save();
    }

    //Session flow
    public static void Initialize()
    {
        // Unlike Start, this draws no quests, takes no snapshot and leaves the state at None.
        gameState = GameState.None;
        ClearKillStreak();
        chapterCompleted = false;
    }

    public static void Start()
    {
        // The snapshot is taken before play, so the prev values are the amounts at the start of
        // this run.
        TakeSnapshots();
        NextQuest();
        ClearKillStreak();
        chapterCompleted = false;
        gameState = GameState.Playing;
    }

    public static void Restart()
    {
        TakeSnapshots();
        // Needs quests from an earlier Start or NextQuest; it resets their progress instead of
        // drawing new ones.
        primaryQuest.Reset();
        secondaryQuest1.Reset();
        secondaryQuest2.Reset();
        ClearKillStreak();
        chapterCompleted = false;
        gameState = GameState.Playing;
    }

    //A primary quest and two secondary ones, no two of the same type
    public static void NextQuest()
    {
        // The primary quest is drawn freely; each secondary is redrawn until CompareTo reports it
        // differs from every quest drawn before it.
        primaryQuest = Quest.GenerateRandom(QuestPriority.Primary);
        do
        {
            secondaryQuest1 = Quest.GenerateRandom(QuestPriority.Secondary);
        }
        while (secondaryQuest1.CompareTo(primaryQuest) == 0);
        do
        {
            secondaryQuest2 = Quest.GenerateRandom(QuestPriority.Secondary);
        }
        while (secondaryQuest2.CompareTo(primaryQuest) == 0 || secondaryQuest2.CompareTo(secondaryQuest1) == 0);
    }

    public static void Pause()
    {
        gameState = GameState.Paused;
    }

    public static void Resume()
    {
        gameState = GameState.Playing;
    }

    public static void Failed()
    {
        gameState = GameState.Failed;
    }

    public static void Completed()
    {
        gameState = GameState.Completed;
    }

    public static void Menu()
    {
        // Sets the same None state that Initialize does.
        gameState = GameState.None;
    }

    public static Quest GetQuestForType(QuestType type)
    {
        // Checks the primary first, then the secondaries in order, and returns the first match. It
        // gives null when no quest matches or none were drawn.
        foreach (Quest quest in new[] { primaryQuest, secondaryQuest1, secondaryQuest2 })
        {
            if (quest != null && quest.IsTypeOf(type))
            {
                return quest;
            }
        }
        return null;
    }

    //Currency and experience
    public static void AddCoins(int value)
    {
        coins += value;
    }

    public static void AddDiamonds(int value)
    {
        diamonds += value;
    }

    public static void AddExperience(int value)
    {
        // The field changes here only; it reaches PlayerPrefs at the next Save.
        experience += value;

        // Reaching level L unlocks UnlockableEquipmentIds[L - 1], which is marked new.
        while (level < GameConfig.MaxCharacterLevel && experience >= GameConfig.LevelRequirementsTotal[level])
        {
            // One call can raise several levels. From level 1, experience past
            // LevelRequirementsTotal[1] and [2] reaches level 3 and marks
            // UnlockableEquipmentIds[1] and [2] new. Levels stop at MaxCharacterLevel.
            level++;
            // Unlock slots that lie past the end of the list or hold an empty id add nothing.
            if (level - 1 < GameConfig.UnlockableEquipmentIds.Length && !string.IsNullOrEmpty(GameConfig.UnlockableEquipmentIds[level - 1]))
            {
                newEquipment.Add(GameConfig.UnlockableEquipmentIds[level - 1]);
            }
        }
    }

    public static float GetLevelProgress()
    {
        // Progress inside the current level: with a total of 100 at level - 1, a requirement of 50
        // and 125 experience, this gives 25 / 50 = 0.5. Anything at or beyond the requirement
        // reads as 1.
        return Mathf.Min((float)(experience - GameConfig.LevelRequirementsTotal[level - 1]) / GameConfig.LevelRequirements[level], 1f);
    }

    public static void IncreaseCompletedQuests(int value)
    {
        completedQuests += value;
    }

    //Purchases
    public static void PurchaseEquipment(string uniqueId)
    {
        // Writes the list's key at once, but without PlayerPrefs.Save; the level and chapter
        // purchases below do the same.
        purchasedEquipment.Add(uniqueId);
        PlayerPrefs.SetString("PurchasedEquipment", ToIds(purchasedEquipment));
    }

    public static bool IsEquipmentPurchased(string uniqueId)
    {
        return purchasedEquipment.Contains(uniqueId);
    }

    public static void PurchaseLevel(string uniqueId)
    {
        purchasedLevels.Add(uniqueId);
        PlayerPrefs.SetString("PurchasedLevels", ToIds(purchasedLevels));
    }

    public static bool IsLevelPurchased(string uniqueId)
    {
        return purchasedLevels.Contains(uniqueId);
    }

    public static void PurchaseChapter(string uniqueId)
    {
        purchasedChapters.Add(uniqueId);
        PlayerPrefs.SetString("PurchasedChapters", ToIds(purchasedChapters));
    }

    public static bool IsChapterPurchased(string uniqueId)
    {
        return purchasedChapters.Contains(uniqueId);
    }

    //New and checked equipment
    public static bool IsEquipmentNew(string uniqueId)
    {
        return newEquipment.Contains(uniqueId);
    }

    public static bool IsEquipmentChecked(string uniqueId)
    {
        return checkedEquipment.Contains(uniqueId);
    }

    public static void AddCheckedEquipment(string uniqueId)
    {
        // List.Add keeps duplicates, so the same id can appear twice if added twice.
        checkedEquipment.Add(uniqueId);
        PlayerPrefs.SetString("CheckedEquipment", ToIds(checkedEquipment));
    }

    public static void RemoveNewEquipment(string uniqueId)
    {
        // List.Remove drops only the first occurrence of the id.
        newEquipment.Remove(uniqueId);
        PlayerPrefs.SetString("NewEquipment", ToIds(newEquipment));
    }

    //Settings
    public static void SetWeapon(EquipmentType type, EquipmentLevel equipmentLevel)
    {
        weaponType = type;
        weaponLevel = equipmentLevel;
        PlayerPrefs.SetInt("WeaponType", (int)type);
        PlayerPrefs.SetInt("WeaponLevel", (int)equipmentLevel);
    }

    public static void SetShield(EquipmentType type, EquipmentLevel equipmentLevel)
    {
        shieldType = type;
        shieldLevel = equipmentLevel;
        PlayerPrefs.SetInt("ShieldType", (int)type);
        PlayerPrefs.SetInt("ShieldLevel", (int)equipmentLevel);
    }

    public static void SetKnightColor(KnightColor color)
    {
        knightColor = color;
        PlayerPrefs.SetInt("KnightColor", (int)color);
    }

    public static void SetSkillLevel(string uniqueId, int skillLevel)
    {
        // The indexer adds the id when it is missing and overwrites it otherwise.
        skillLevels[uniqueId] = skillLevel;
        PlayerPrefs.SetInt(uniqueId, skillLevel);
    }

    public static void SetChapterStars(string uniqueId, int stars)
    {
        chapterStars[uniqueId] = stars;
        PlayerPrefs.SetInt("Stars" + uniqueId, stars);
    }

    public static void SetSoundVolume(float volume)
    {
        soundVolume = volume;
        PlayerPrefs.SetFloat("SoundVolume", volume);
    }

    public static void SetMusicVolume(float volume)
    {
        musicVolume = volume;
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    public static void SetTouchControls(int value)
    {
        showTouchControls = value;
        PlayerPrefs.SetInt("ShowTouchControls", value);
    }

    public static void SetRatingDialog(int value)
    {
        showRatingDialog = value;
        PlayerPrefs.SetInt("ShowRatingDialog", value);
    }

    public static void SetSocialFacebook(int value)
    {
        socialFacebook = value;
        PlayerPrefs.SetInt("SocialFacebook", value);
    }

    public static void SetSocialTwitter(int value)
    {
        socialTwitter = value;
        PlayerPrefs.SetInt("SocialTwitter", value);
    }

    public static void SetSocialYoutube(int value)
    {
        socialYoutube = value;
        PlayerPrefs.SetInt("SocialYoutube", value);
    }

    public static void SetSocialGooglePlus(int value)
    {
        socialGooglePlus = value;
        PlayerPrefs.SetInt("SocialGooglePlus", value);
    }

    public static void SetDailyRewardDate(string date)
    {
        dailyRewardDate = date;
        PlayerPrefs.SetString("DailyRewardDate", date);
    }

    public static void SetDailyRewardDays(int days)
    {
        dailyRewardDays = days;
        PlayerPrefs.SetInt("DailyRewardDays", days);
    }

    public static void SetGameDifficulty(int difficulty)
    {
        // The int is cast and stored as given; Easy is 1.
        gameDifficulty = (GameDifficulty)difficulty;
        PlayerPrefs.SetInt("GameDifficulty", difficulty);
    }

    public static void SetQualityLevel(int value)
    {
        qualityLevel = value;
        PlayerPrefs.SetInt("QualityLevel", value);
    }

    public static void SetParticleQuality(int value)
    {
        particleQuality = (ParticleQuality)value;
        PlayerPrefs.SetInt("ParticleQuality", value);
    }

    //Audio
    public static void SetSFX()
    {
        // Pushes the stored volume into SoundManager; the saved value is unchanged. SetMusic does
        // the same for music.
        SoundManager.Instance.volumeSFX = soundVolume;
    }

    public static void SetMusic()
    {
        SoundManager.Instance.volumeMusic = musicVolume;
    }

    public static void InitAudio(string levelName, AudioClip[] clips)
    {
        // Hands the level name and its clips straight to SoundManager.PlayMusic.
        SoundManager.PlayMusic(levelName, clips);
    }

    //Helpers
    private static void TakeSnapshots()
    {
        // Used by Start and Restart; these are the prev values that the run's gains can be
        // compared against.
        prevCoins = coins;
        prevDiamonds = diamonds;
        prevExperience = experience;
    }

    private static void ClearKillStreak()
    {
        killStreaks.Clear();
        currentKillStreak = 0;
        lastKillTime = -1f;
        enemyKilled = false;
    }

    //"id;id;" as GameConfig keeps the purchase lists
    private static List<string> ToList(string ids)
    {
        // "a;b;" gives [a, b]. An empty string, or one of only semicolons, gives an empty list, so
        // ids must not contain ';'.
        return ids.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    private static string ToIds(List<string> ids)
    {
        // [a, b] becomes "a;b;" and an empty list becomes "", which ToList reads back as the same
        // list.
        return string.Concat(ids.Select(id => id + ";"));
    }
}
