/*
 * Drives the in-game HUD each frame while the game is neither paused nor in state None. It reads
 * the knight's health and GameManager's level progress, coins, diamonds and quests, and shows them
 * in bars, texts and short iTween punches. Coins, diamonds and objective counts update only when
 * they differ from the last shown value, which Reset seeds. Update also counts one objective per
 * second for a survive quest, shows the active skill timer, and offers the diamond consumable
 * below 40% health.
 */
using UnityEngine;
using System.Globalization;

public class UIControllerPlaying : MonoBehaviour
{
    public tk2dUIProgressBar healthBar;
    public tk2dTextMesh healthText;
    public GameObject healthSprite;
    public tk2dUIProgressBar experienceBar;
    public tk2dTextMesh experienceText;
    public tk2dTextMesh levelText;
    public GameObject experienceSprite;
    public tk2dTextMesh coinsText;
    public tk2dSpriteAnimator coinSpriteAnimator;
    public tk2dTextMesh diamondsText;
    public GameObject diamondsSprite;
    public GameObject killStreak;
    public tk2dTextMesh killStreakText;
    public GameObject consumable;
    public tk2dTextMesh ConsumablePriceText;
    public tk2dSprite consumableSprite;
    public GameObject objective;
    public tk2dTextMesh objectiveCurrentText;
    public tk2dTextMesh objectiveRequiredText;
    public tk2dSprite objectiveSprite;
    public GameObject time;
    public tk2dTextMesh timeText;
    public tk2dSprite timeSprite;
    public GameObject skill;
    public tk2dUIProgressBar skillBar;
    public tk2dTextMesh skillPercentage;
    public tk2dSprite skillSprite;
    public tk2dClippedSprite skillProgress;
    public UIQuest uiQuest;
    public GameObject touchControls;
    public KnightController knightController;

    /// <summary>
    /// Last values shown; text and animation change only when GameManager's values differ from
    /// these.
    /// </summary>
    private int lastCollectedCoins;
    private int lastCollectedDiamonds;
    /// <summary>
    /// Time.time at which the next survive second is counted.
    /// </summary>
    private float nextTick;
    private int lastCompletedObjectives;
    private float tickInterval = 1f;
    private UIArranger[] uiArrangers;

    private void Awake()
    {
        uiArrangers = GetComponentsInChildren<UIArranger>();
    }

    private void Start()
    {
        Reset();
    }

    private void Update()
    {
        // While paused, nextTick is not advanced. On resume, the first frame ticks once and then
        // reschedules, so the paused time adds a single objective at most.
        if (GameManager.gameState == GameState.Paused || GameManager.gameState == GameState.None)
        {
            return;
        }

        // Update health.
        float health = knightController.IsAlive() ? knightController.GetHealthPercentage() : 0;
        // A dead knight shows 0 health whatever GetHealthPercentage returns.
        healthBar.Value = health;
        healthText.text = ((int)(health * 100)).ToString();

        if (knightController.hit)
        {
            iTween.PunchScale(healthSprite, new Vector3(0.44f, 0.44f, 0.44f), 0.5f);
            // Clearing the flag plays the punch once per hit rather than every frame.
            knightController.hit = false;
        }

        // Update experience and level.
        float experience = GameManager.GetLevelProgress();
        experienceBar.Value = experience;
        experienceText.text = ((int)(experience * 100)).ToString();
        levelText.text = GameManager.level.ToString();

        // Update coins.
        if (lastCollectedCoins != GameManager.coins)
        {
            // "C0" with the invariant culture gives a currency string with no decimals and the
            // generic currency sign, for example 12345 as "¤12,345".
            coinsText.text = GameManager.coins.ToString("C0", CultureInfo.InvariantCulture);
            lastCollectedCoins = GameManager.coins;
            coinSpriteAnimator.Play();
        }

        // Update diamonds.
        if (lastCollectedDiamonds != GameManager.diamonds)
        {
            diamondsText.text = GameManager.diamonds.ToString("C0", CultureInfo.InvariantCulture);
            lastCollectedDiamonds = GameManager.diamonds;
            iTween.PunchScale(diamondsSprite, new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
        }

        // Update the survive quest.
        var surviveQuest = GameManager.GetQuestForType(QuestType.Survive);
        var currentTime = Time.time;
        if (surviveQuest != null && !surviveQuest.IsCompleted() && currentTime >= nextTick)
        {
            // Rescheduled from the current time: a tick at Time.time 10.2 sets the next one at
            // 11.2.
            nextTick = currentTime + tickInterval;

            // Add an objective for each second the knight was alive.
            surviveQuest.AddObjective(1);

            if (surviveQuest.IsPrimary() && !surviveQuest.IsCompleted())
            {
                // Remaining seconds for the countdown; with 60 required and 50 done, 10 are left,
                // and since 10 % 10 is 0, the clock sprite spins.
                int secondsLeft = GameManager.primaryQuest.requiredObjectives - GameManager.primaryQuest.completedObjectives;
                timeText.text = GameHelper.FormatTime(secondsLeft);

                if (secondsLeft % 10 == 0)
                {
                    // Rotation is reset to upright first, so each spin starts from the same angle.
                    timeSprite.transform.rotation = Quaternion.Euler(Vector3.zero);
                    iTween.RotateBy(timeSprite.gameObject, new Vector3(0, 0, 1), 0.5f);
                }
            }
        }

        // Update objectives.
        if (!GameManager.primaryQuest.IsTypeOf(QuestType.Survive) && !GameManager.primaryQuest.IsCompleted() && lastCompletedObjectives != GameManager.primaryQuest.completedObjectives)
        {
            lastCompletedObjectives = GameManager.primaryQuest.completedObjectives;
            objectiveCurrentText.text = lastCompletedObjectives.ToString();
            iTween.PunchScale(objectiveCurrentText.gameObject, new Vector3(0.2f, 0.2f, 0.2f), 0.5f);
        }

        // Kill Streak.
        UpdateKillStreak(killStreak, killStreakText, currentTime);

        // Skill.
        Skill activeSkill = knightController.GetActiveSkill();
        if (activeSkill != null && activeSkill.IsActive())
        {
            float time = activeSkill.GetTimePercentage();
            skillBar.Value = time;
            skillPercentage.text = ((int)(time * 100)).ToString();

            // The sprite and colour are set only when the panel turns on, not on every frame.
            if (!skill.activeSelf)
            {
                skillSprite.SetSprite(activeSkill.activatedSpriteName);
                skillProgress.color = activeSkill.activatedColor;
                skill.SetActive(true);
            }
        }
        else
        {
            if (skill.activeSelf)
            {
                skill.SetActive(false);
            }
        }

        float healthPercentage = knightController.GetHealthPercentage();
        // The consumable input is honoured only below 40% health.
        if (Input.GetButtonDown("Consumable") && healthPercentage < 0.4f)
        {
            UseConsumable();
        }

        // Consumable.
        if (healthPercentage < 0.4f && !consumable.activeSelf && GameManager.diamonds > 0)
        {
            consumable.SetActive(true);
        }
        else if (healthPercentage >= 0.4f && consumable.activeSelf)
        {
            consumable.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the running kill streak, and adds it to GameManager.killStreaks when it ends. The
    /// chapter's playing window shows its streaks the same way.
    /// </summary>
    public static void UpdateKillStreak(GameObject killStreak, tk2dTextMesh killStreakText, float currentTime)
    {
        // Ends a visible streak once the gap since the last kill exceeds the allowed time: with
        // the last kill at 20 and 3 allowed, it ends at 23.1. The count is recorded and
        // lastKillTime is set to -1.
        if (currentTime > GameManager.lastKillTime + GameManager.allowedTimeBetweenKills && killStreak.activeSelf)
        {
            GameManager.killStreaks.Add(GameManager.currentKillStreak);
            GameManager.currentKillStreak = 0;
            GameManager.lastKillTime = -1;
            killStreak.SetActive(false);
        }
        else if (GameManager.enemyKilled)
        {
            killStreakText.text = GameManager.currentKillStreak.ToString();
            killStreak.SetActive(true);
            iTween.PunchScale(killStreakText.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.5f);
            GameManager.enemyKilled = false;
        }
    }

    public void InitializeUI()
    {
        // Arrangers are collected once in Awake from this object's children.
        foreach (UIArranger uiArranger in uiArrangers)
        {
            uiArranger.ArrangeUI();
        }
    }

    public void Reset()
    {
        // Restart quest based values.
        nextTick = Time.time + tickInterval;
        lastCompletedObjectives = 0;
        // Seeded with the current totals, so no coin or diamond animation plays on the first
        // frame.
        lastCollectedCoins = GameManager.coins;
        lastCollectedDiamonds = GameManager.diamonds;

        // Restart persistent values.
        healthBar.Value = 1;
        healthText.text = ((int)(100 * knightController.GetHealthPercentage())).ToString();
        coinsText.text = GameManager.coins.ToString("C0", CultureInfo.InvariantCulture);
        diamondsText.text = GameManager.diamonds.ToString("C0", CultureInfo.InvariantCulture);

        // Disable optional sections.
        killStreak.SetActive(false);
        consumable.SetActive(false);
        objective.SetActive(false);
        time.SetActive(false);

        // A survive primary quest uses the countdown section; any other type uses the objective
        // counter.
        if (GameManager.primaryQuest.IsTypeOf(QuestType.Survive))
        {
            timeText.text = GameHelper.FormatTime(GameManager.primaryQuest.requiredObjectives - GameManager.primaryQuest.completedObjectives);
            timeSprite.SetSprite(GameManager.primaryQuest.spriteName);
            time.SetActive(true);
        }
        else
        {
            objectiveCurrentText.text = GameManager.primaryQuest.completedObjectives.ToString();
            objectiveRequiredText.text = GameManager.primaryQuest.requiredObjectives.ToString();
            objectiveSprite.SetSprite(GameManager.primaryQuest.spriteName);
            objective.SetActive(true);
        }

        uiQuest.Restart();

        // Touch controls are optional and are shown only when the saved setting is 1.
        if (touchControls != null)
        {
            touchControls.SetActive(GameManager.showTouchControls == 1);
        }
    }

    public void UseConsumable()
    {
        // Costs one diamond, saves, and restores full health; with no diamonds, nothing happens.
        if (GameManager.diamonds > 0)
        {
            GameManager.AddDiamonds(-1);
            GameManager.Save();
            knightController.currentHealth = knightController.maxHealth;
            GA.API.Design.NewEvent("UI:Click:UseConsumable");
        }
    }
}
