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
        UIControllerPlaying.UpdateKillStreak(killStreak, killStreakText, Time.time);
    }

    public void InitializeUI()
    {
        foreach (UIArranger uiArranger in uiArrangers)
        {
            uiArranger.ArrangeUI();
        }
    }
}
