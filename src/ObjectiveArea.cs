/*
 * Completes once a collider tagged Player enters this object's trigger collider while the
 * objective is active; entries before activation are ignored, and Initialize clears any earlier
 * flag.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ObjectiveArea : Objective
{
    #region Public Properties

    #endregion Public Properties

    #region Private Properties

    private bool areaReached;
    private readonly string playerTag = "Player";

    #endregion Private Properties

    #region Init/Update

    #endregion Init/Update

    #region Unity Methods

    private void OnTriggerEnter(Collider collider)
    {
        // areaReached stays set, so leaving the area later does not undo completion.
        if (IsActive() && !areaReached && collider.tag == playerTag)
        {
            areaReached = true;
        }
    }

    #endregion Unity Methods

    #region Protected Methods

    protected override void Initialize()
    {
        type = ObjectiveType.Area;
        areaReached = false;
    }

    public override string GetDescription()
    {
        return description;
    }

    public override bool IsCompleted()
    {
        return areaReached;
    }

    #endregion Protected Methods
}
