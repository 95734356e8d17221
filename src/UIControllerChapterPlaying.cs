using UnityEngine;

/// <summary>
/// The chapter's playing window: the knight's health, the current objective and the kill streak.
/// </summary>
public class UIControllerChapterPlaying : MonoBehaviour
{
    public tk2dUIProgressBar healthBar;
    public tk2dTextMesh healthText;
    public tk2dTextMesh objectiveText;
    public GameObject killStreak;
    public tk2dTextMesh killStreakText;
    public KnightController knightController;
    public ObjectiveManager objectiveManager;

    private UIArranger[] uiArrangers;

    private void Awake()
    {
        uiArrangers = GetComponentsInChildren<UIArranger>();
    }

    private void Update()
    {
        if (GameManager.gameState == GameState.Paused || GameManager.gameState == GameState.None)
        {
            return;
        }

        float health = knightController.IsAlive() ? knightController.GetHealthPercentage() : 0;
        healthBar.Value = health;
        healthText.text = ((int)(health * 100)).ToString();

        Objective objective = objectiveManager.currentObjective;
        objectiveText.text = objective != null ? objective.GetDescription() : string.Empty;

        // Kill Streak, as in the quest level's playing window: recorded when it ends.
        if (Time.time > GameManager.lastKillTime + GameManager.allowedTimeBetweenKills && killStreak.activeSelf)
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
        foreach (UIArranger uiArranger in uiArrangers)
        {
            uiArranger.ArrangeUI();
        }
    }
}
