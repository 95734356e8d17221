/*
 * Counts collected items against a goal that scales with difficulty, and completes once the count
 * reaches that goal.
 */
using UnityEngine;

public class ObjectiveCollect : Objective
{
    #region Public Properties

    public int objectivesCollected;
    public int objectivesMax;
    public int objectivesPerDifficulty = 2;

    #endregion Public Properties

    #region Private Properties

    #endregion Private Properties

    #region Init/Update

    #endregion Init/Update

    #region Protected Methods

    protected override void Initialize()
    {
        type = ObjectiveType.Collect;
        objectivesCollected = 0;
        // With the default 2 per difficulty and difficulty 3 the goal is 6; a difficulty value of
        // 0 gives a goal of 0, which is complete at once.
        objectivesMax = objectivesPerDifficulty * (int)GameManager.gameDifficulty;
    }

    public override string GetDescription()
    {
        // Both counts are wrapped in the same inline colour markup the other objectives use.
        return description + string.Format(": ^c0f0f{0}^cffff/^c0f0f{1}^cffff", objectivesCollected, objectivesMax);
    }

    public override bool IsCompleted()
    {
        return objectivesCollected >= objectivesMax;
    }

    #endregion Protected Methods
}
