/*
 * Completes when other code sets the public trigger flag, as Room does once cleared; Initialize
 * clears the flag, so a value set before activation is discarded.
 */
using UnityEngine;

public class ObjectiveTrigger : Objective
{
    #region Public Properties

    public bool trigger;

    #endregion Public Properties

    #region Private Properties

    #endregion Private Properties

    #region Init/Update

    #endregion Init/Update

    #region Protected Methods

    protected override void Initialize()
    {
        type = ObjectiveType.Trigger;
        trigger = false;
    }

    public override string GetDescription()
    {
        return description;
    }

    public override bool IsCompleted()
    {
        return trigger;
    }

    #endregion Protected Methods
}
