/*
 * Counts up one unit per tickInterval while active and the game is Playing, and completes when the
 * count reaches a difficulty-scaled limit; the description shows what is left.
 */
using UnityEngine;

public class ObjectiveTime : Objective
{
    #region Public Properties

    public float tickInterval = 1f;
    public int secondsPerDifficulty = 20;
    public int secondsMax;

    #endregion Public Properties

    #region Private Properties

    private float nextTick;
    private int secondsCurrent;

    #endregion Private Properties

    #region Init/Update

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing)
        {
            return;
        }

        var time = Time.time;
        // At most one tick per frame: after a pause Time.time is already past nextTick, so one
        // tick is counted at once and regular ticking resumes, leaving the rest of the paused time
        // uncounted.
        if (!IsCompleted() && state == ObjectiveState.Active && time >= nextTick)
        {
            nextTick = time + tickInterval;
            secondsCurrent++;
        }
    }

    #endregion Init/Update

    #region Protected Methods

    protected override void Initialize()
    {
        type = ObjectiveType.Time;
        secondsCurrent = 0;
        // With the default 20 per difficulty and difficulty 2 the limit is 40 ticks, and the
        // description starts from FormatTime of 40.
        secondsMax = secondsPerDifficulty * (int)GameManager.gameDifficulty;
        nextTick = Time.time + tickInterval;
    }

    public override string GetDescription()
    {
        return description + string.Format(": ^c0f0f{0}^cffff", GameHelper.FormatTime(secondsMax - secondsCurrent));
    }

    public override bool IsCompleted()
    {
        return secondsCurrent >= secondsMax;
    }

    #endregion Protected Methods
}
