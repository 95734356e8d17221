using UnityEngine;

/// <summary>
/// The objective manager of a chapter. Both arrays are indexed by objective order: when an
/// objective completes, the spawn zone given for it stops spawning and the camera animation given
/// for it plays as a cutscene, until the camera reports the animation completed or stopped.
/// </summary>
public class ChapterObjectiveManager : ObjectiveManager
{
    public SpawnZoneTrigger[] spawnZoneTriggers;
    public string[] cameraAnimations;

    protected override void InitAwake()
    {
    }

    protected override void InitStart()
    {
    }

    protected override void HandleObjectiveCompleted(int order)
    {
        if (order < spawnZoneTriggers.Length && spawnZoneTriggers[order] != null)
        {
            spawnZoneTriggers[order].trigger = true;
        }

        if (order < cameraAnimations.Length && !string.IsNullOrEmpty(cameraAnimations[order]))
        {
            GameManager.gameState = GameState.Cutscene;
            topDownCamera.PlayAnimation(cameraAnimations[order]);
        }
    }

    protected override void HandleAnimationEvent(string eventId)
    {
        if (GameManager.gameState == GameState.Cutscene && (eventId.Contains("Completed") || eventId.Contains("Stopped")))
        {
            GameManager.gameState = GameState.Playing;
        }
    }
}
