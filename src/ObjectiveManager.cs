/*
 * Drives a chapter's objectives in array order: Awake points at the first one and subscribes to
 * every OnCompleted, and Update activates the current objective, then on later frames tries to
 * complete it and moves on. Completing the last one sets GameManager.chapterCompleted, which the
 * chapter UI watches. Subclasses add scene-specific setup and reactions through the abstract
 * hooks.
 */
using UnityEngine;

public abstract class ObjectiveManager : MonoBehaviour
{
    #region Public Properties

    public TopDownCamera topDownCamera;
    public KnightController knightController;
    public Objective[] objectives;
    public Objective currentObjective;

    #endregion Public Properties

    #region Private Properties

    protected int index;

    #endregion Private Properties

    #region Init/Update

    private void Awake()
    {
        index = 0;
        if (objectives.Length > 0)
        {
            currentObjective = objectives[index];
        }

        foreach (Objective objective in objectives)
        {
            // HandleObjectiveCompleted runs inside TryComplete, before index advances, so it still
            // sees the finished objective as current.
            objective.OnCompleted += new ObjectiveEventHandler(HandleObjectiveCompleted);
        }

        InitAwake();
    }

    private void Start()
    {
        topDownCamera.OnAnimationEvent += new AnimationEventHandler(HandleAnimationEvent);
        InitStart();
    }

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing)
        {
            return;
        }
        if (currentObjective == null)
        {
            return;
        }

        if (currentObjective.IsReady())
        {
            currentObjective.Activate();
        }
        else if (currentObjective.IsActive() && currentObjective.TryComplete())
        {
            if (!AreObjectivesCompleted())
            {
                // With 3 objectives, finishing index 0 gives 0 >= 2 false and moves to 1;
                // finishing index 2 gives 2 >= 2 true and sets chapterCompleted. The last
                // objective stays current in Completed state, so neither branch runs for it again.
                currentObjective = objectives[++index];
            }
            else
            {
                GameManager.chapterCompleted = true;
            }
        }
    }

    #endregion Init/Update

    #region Abstract Methods

    protected abstract void InitAwake();

    protected abstract void InitStart();

    protected abstract void HandleObjectiveCompleted(int order);

    protected abstract void HandleAnimationEvent(string eventId);

    #endregion Abstract Methods

    #region Public Methods

    public bool AreObjectivesCompleted()
    {
        // True once index points at the last objective; an empty array also yields true because 0
        // >= -1.
        return index >= objectives.Length - 1;
    }

    #endregion Public Methods
}
