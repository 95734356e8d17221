/*
 * Combines several objectives under one description and one completion check; the group activates
 * its children itself and reads their completion directly, without calling their TryComplete.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Completes only when every child objective is complete. The children are activated with the
/// group.
/// </summary>
public class ObjectiveGroup : Objective
{
    #region Public Properties

    public Objective[] objectives;

    #endregion Public Properties

    #region Private Properties

    #endregion Private Properties

    #region Init/Update

    #endregion Init/Update

    #region Protected Methods

    protected override void Initialize()
    {
        type = ObjectiveType.Group;
        foreach (var objective in objectives)
        {
            objective.Activate();
        }
    }

    public override string GetDescription()
    {
        var sb = new StringBuilder();
        sb.AppendLine(description);
        foreach (var objective in objectives)
        {
            // One line per child, prefixed with a marked COMPLETED tag once that child reports
            // done; a child that is itself a group adds several lines.
            sb.AppendLine(string.Format("{0}{1}", objective.IsCompleted() ? "- ^c0f0fCOMPLETED^cffff " : "- ", objective.GetDescription()));
        }
        return sb.ToString();
    }

    public override bool IsCompleted()
    {
        // An empty objectives array makes the group complete the first time it is checked.
        foreach (var objective in objectives)
        {
            if (!objective.IsCompleted())
            {
                return false;
            }
        }
        return true;
    }

    #endregion Protected Methods
}
