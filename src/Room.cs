/*
 * Marks a room as cleared once no zombies are active and its spawn zone reports completion, then
 * sets its trigger objective, doing so only once.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
    #region Public Properties

    public SpawnZone spawnZone;
    public ObjectiveTrigger objective;

    #endregion Public Properties

    #region Private Properties

    private bool cleared;

    #endregion Private Properties

    #region Init/Update

    private void Awake()
    {
        cleared = false;
    }

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing)
        {
            return;
        }
        if (cleared)
        {
            return;
        }
        // The zombie count is taken with no room or zone argument, so any active zombie it counts
        // keeps this room from clearing.
        if (SpawnManager.GetActiveZombies() > 0)
        {
            return;
        }
        if (spawnZone.IsCompleted() == false)
        {
            return;
        }

        // cleared stops later frames from setting the trigger again.
        cleared = true;
        objective.trigger = true;
    }

    #endregion Init/Update
}
