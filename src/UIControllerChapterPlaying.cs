using UnityEngine;

/// <summary>
/// The chapter's playing window: the knight's health and the current objective.
/// </summary>
public class UIControllerChapterPlaying : MonoBehaviour
{
    public tk2dUIProgressBar healthBar;
    public tk2dTextMesh healthText;
    public tk2dTextMesh objectiveText;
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
    }

    public void InitializeUI()
    {
        foreach (UIArranger uiArranger in uiArrangers)
        {
            uiArranger.ArrangeUI();
        }
    }
}
