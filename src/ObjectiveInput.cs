/*
 * Completes the first time the player either presses the named input button or clicks the linked
 * tk2d UI button. Initialize places the highlight over that button and subscribes to its click;
 * either path removes the click handler so it fires once.
 */
using UnityEngine;

public class ObjectiveInput : Objective
{
    #region Public Properties

    public Transform uiSkillButtonTransform;
    public GameObject uiHighlight;
    public string inputName;
    public bool inputUsed;

    #endregion Public Properties

    #region Private Properties

    tk2dUIItem uiItem;

    #endregion Private Properties

    #region Init/Update

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing)
        {
            return;
        }
        if (inputUsed == true)
        {
            return;
        }
        // The button-press path only counts while the objective is Active and the game is Playing,
        // while a click counts in any state once subscribed.
        if (state == ObjectiveState.Active && Input.GetButtonDown(inputName))
        {
            inputUsed = true;
            uiItem.OnClick -= uiItem_OnClick;
        }
    }

    #endregion Init/Update

    #region Protected Methods

    protected override void Initialize()
    {
        type = ObjectiveType.Input;
        inputUsed = false;

        uiItem = uiSkillButtonTransform.GetComponent<tk2dUIItem>();
        uiItem.OnClick += uiItem_OnClick;

        uiHighlight.transform.position = uiSkillButtonTransform.position;
        uiHighlight.SetActive(true);
    }

    private void uiItem_OnClick()
    {
        inputUsed = true;
        uiItem.OnClick -= uiItem_OnClick;
    }

    public override string GetDescription()
    {
        return description;
    }

    public override bool IsCompleted()
    {
        return inputUsed;
    }

    #endregion Protected Methods
}
