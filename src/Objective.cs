/*
 * Base behaviour for one chapter objective, which moves from Ready through Activating and Active
 * to Completed. Activate runs the subclass's Initialize and plays the objective sound at the
 * player's position; TryComplete asks the subclass's IsCompleted and, on success, raises
 * OnCompleted with order and then marks the objective Completed.
 */
using UnityEngine;

public delegate void ObjectiveEventHandler(int order);

public abstract class Objective : MonoBehaviour
{
    #region Public Properties

    public ObjectiveState state = ObjectiveState.Ready;
    public int order;
    public ObjectiveType type;
    public string description = "Objective description";
    public AudioClip audioClipObjective;
    public event ObjectiveEventHandler OnCompleted;

    #endregion Public Properties

    #region Private Properties

    private Transform playerTransform;
    private readonly string playerTag = "Player";
    private readonly string cappedIdObjective = "Objective";

    #endregion Private Properties

    #region Init/Update

    private void Awake()
    {
        // Awake needs an object tagged Player in the scene; its cached transform gives the sound
        // position.
        playerTransform = GameObject.FindGameObjectWithTag(playerTag).transform;
    }

    #endregion Init/Update

    #region Public Methods

    public bool IsReady()
    {
        return state == ObjectiveState.Ready;
    }

    public bool IsActive()
    {
        return state == ObjectiveState.Active;
    }

    public void Activate()
    {
        // The state is Activating while Initialize runs and becomes Active only after Initialize
        // and the sound.
        state = ObjectiveState.Activating;
        Initialize();
        SoundManager.PlayCappedSFX(this.audioClipObjective, cappedIdObjective, SoundManager.Instance.volumeSFX, 1.5f, this.playerTransform.position);
        state = ObjectiveState.Active;
    }

    public bool TryComplete()
    {
        var result = IsCompleted();
        if (result)
        {
            Deactivate();
        }

        return result;
    }

    #endregion Public Methods

    #region Protected Methods

    protected abstract void Initialize();

    public abstract bool IsCompleted();

    public abstract string GetDescription();

    #endregion Protected Methods

    #region Private Methods

    private void Deactivate()
    {
        // Subscribers run before the state becomes Completed, so during the event IsActive still
        // returns true.
        if (OnCompleted != null)
        {
            OnCompleted(order);
        }

        state = ObjectiveState.Completed;
    }

    #endregion Private Methods
}
